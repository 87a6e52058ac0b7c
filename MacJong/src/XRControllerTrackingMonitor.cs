/*
 * On Android, turns each hand's ray interactor on only while the matching held-in-hand XR
 * controller is valid and reports itself as tracked, and turns it off otherwise. On other
 * platforms the component disables itself. The controllers are found once in Start and replaced
 * whenever a matching device connects.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.XR;

public class XRControllerTrackingMonitor : MonoBehaviour
{
    [Header("Ray Interactors to Control")]
    public GameObject leftRayInteractorObject;
    public GameObject rightRayInteractorObject;

    private InputDevice leftController;
    private InputDevice rightController;

    void Start()
    {
        if (Application.platform == RuntimePlatform.Android) {
            InitializeDevices();
            InputDevices.deviceConnected += OnDeviceConnected;
        }
        else {
            // Disabling the component stops Update, so the interactors stay as they are in the
            // scene.
            enabled = false;
        }
    }

    void OnDestroy()
    {
        // Removing a handler that was never added has no effect, so this line is harmless on
        // platforms where Start did not subscribe.
        InputDevices.deviceConnected -= OnDeviceConnected;
    }

    void InitializeDevices()
    {
        var leftHandDevices = new List<InputDevice>();
        var rightHandDevices = new List<InputDevice>();

        InputDevices.GetDevicesWithCharacteristics(InputDeviceCharacteristics.Left | InputDeviceCharacteristics.HeldInHand, leftHandDevices);
        InputDevices.GetDevicesWithCharacteristics(InputDeviceCharacteristics.Right | InputDeviceCharacteristics.HeldInHand, rightHandDevices);

        // Only the first match for each hand is kept. With no match, the field stays a default
        // InputDevice, whose isValid is false, so its interactor is turned off.
        if (leftHandDevices.Count > 0) leftController = leftHandDevices[0];
        if (rightHandDevices.Count > 0) rightController = rightHandDevices[0];
    }

    void OnDeviceConnected(InputDevice device)
    {
        if (device.characteristics.HasFlag(InputDeviceCharacteristics.Left) &&
            device.characteristics.HasFlag(InputDeviceCharacteristics.HeldInHand))
        {
            leftController = device;
        }
        
        // This check is independent of the left case, so a device flagged both ways would be
        // stored for both hands.
        if (device.characteristics.HasFlag(InputDeviceCharacteristics.Right) &&
                 device.characteristics.HasFlag(InputDeviceCharacteristics.HeldInHand))
        {
            rightController = device;
        }
    }

    void Update()
    {
        if (Application.platform == RuntimePlatform.Android) {
            UpdateInteractorState(leftController, leftRayInteractorObject);
            UpdateInteractorState(rightController, rightRayInteractorObject);
        }
    }

    private void UpdateInteractorState(InputDevice device, GameObject interactorObject)
    {
        if (!device.isValid)
        {
            interactorObject?.SetActive(false);
            return;
        }

        // A device that cannot report isTracked is treated as untracked.
        if (device.TryGetFeatureValue(CommonUsages.isTracked, out bool isTracked))
        {
            interactorObject?.SetActive(isTracked);
        }
        else
        {
            interactorObject?.SetActive(false);
        }
    }
}
