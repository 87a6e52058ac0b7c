/*
 * Spins this object about its local up axis from both controllers' thumbsticks. It does nothing
 * while the table is locked or while XRInteractRotate's intro animation is running.
 */
using UnityEngine;
using UnityEngine.InputSystem;

public class RotateWithJoystickInputSystem : MonoBehaviour
{
    [Header("Input Action")]
    public InputActionReference thumbstickInput;
	public InputActionReference thumbstickInputLeft;
    public float rotationSpeed = 50f; // Speed of rotation

    void Update()
    {
        if (UISettings.lockTable) {
            return;
        }

        if (thumbstickInput == null) return;

        if (XRInteractRotate.animating == true) {
            return;
        }

        Vector2 primaryStickValue = thumbstickInput.action.ReadValue<Vector2>();
        Vector2 secondaryStickValue = thumbstickInputLeft.action.ReadValue<Vector2>();
        // All four stick axes are summed, so diagonals spin faster and opposing axes cancel. At
        // the default speed, (1,0) gives 50°/s, (0.7,0.7) gives 70°/s and (1,-1) gives none.
        if (primaryStickValue != Vector2.zero || secondaryStickValue != Vector2.zero)
        {
            transform.Rotate(Vector3.up, (primaryStickValue.x + primaryStickValue.y + secondaryStickValue.x + secondaryStickValue.y) * rotationSpeed * Time.deltaTime);
        }
    }
}
