// Stand-in for Unity's XR and Input System packages: the devices and input actions the game's scripts read; the host connects devices and sets their state.
using System;
using System.Collections.Generic;

namespace UnityEngine.XR
{
    public static class XRSettings
    {
        public static bool enabled;
    }

    [Flags]
    public enum InputDeviceCharacteristics { HeldInHand = 4, Left = 256, Right = 512 }

    public struct InputFeatureUsage<T>
    {
        public string name;
    }

    public static class CommonUsages
    {
        public static InputFeatureUsage<bool> isTracked = new InputFeatureUsage<bool> { name = "IsTracked" };
    }

    public struct InputDevice
    {
        internal Hardware hardware;

        public bool isValid => hardware != null && hardware.connected;
        public InputDeviceCharacteristics characteristics => hardware.characteristics;

        public bool TryGetFeatureValue(InputFeatureUsage<bool> usage, out bool value)
        {
            // Only IsTracked gives a value here; other usages read false.
            value = usage.name == "IsTracked" && hardware.tracked;
            return isValid;
        }

        internal class Hardware
        {
            public InputDeviceCharacteristics characteristics;
            public bool connected = true;
            public bool tracked;
        }
    }

    public static class InputDevices
    {
        static readonly List<InputDevice> devices = new List<InputDevice>();

        public static event Action<InputDevice> deviceConnected;

        public static void GetDevicesWithCharacteristics(InputDeviceCharacteristics desiredCharacteristics, List<InputDevice> inputDevices)
        {
            inputDevices.Clear();
            foreach (InputDevice device in devices)
                if (device.isValid && (device.characteristics & desiredCharacteristics) == desiredCharacteristics)
                    inputDevices.Add(device);
        }

        // The host's side: a device is plugged in, its tracking changes, it is unplugged.
        public static InputDevice Connect(InputDeviceCharacteristics characteristics, bool tracked)
        {
            InputDevice device = new InputDevice { hardware = new InputDevice.Hardware { characteristics = characteristics, tracked = tracked } };
            devices.Add(device);
            deviceConnected?.Invoke(device);
            return device;
        }

        public static void SetTracked(InputDevice device, bool tracked) => device.hardware.tracked = tracked;

        public static void Disconnect(InputDevice device)
        {
            device.hardware.connected = false;
            devices.Remove(device);
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputAction
    {
        public object value;

        /// <summary>
        /// Gives default(T) when value is unset or of another type, whereas Unity's ReadValue
        /// throws when T does not match the control.
        /// </summary>
        public T ReadValue<T>() where T : struct => value is T read ? read : default;
    }

    public class InputActionReference : Object
    {
        public InputAction action { get; } = new InputAction();
    }
}
