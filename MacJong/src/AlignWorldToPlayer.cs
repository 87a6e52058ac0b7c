/*
 * Tilts the world about the headset once at scene start when auto orientation is on. It reports
 * completion through the static aligned flag, which XRInteractRotate.Animate polls before spinning
 * the table.
 */
using System.Collections;
using UnityEngine;

public class AlignWorldToPlayer : MonoBehaviour
{
    Transform xrCamera;
    public static bool aligned = false;

    void Start()
    {
        // Reset on every Start because a static keeps its value across scene loads. Without auto
        // orientation it is set at once, so nothing waiting on it blocks.
        aligned = false;
        xrCamera = Camera.main.transform;
        if (UISettings.autoOrientation) {
            StartCoroutine(AlignWorldToHeadset());
        }
        else {
            aligned = true;
        }
    }

    IEnumerator AlignWorldToHeadset()
    {
        Debug.Log("AlignWorldToHeadset");
        yield return new WaitForSeconds(0.1f);

        Vector3 headsetPosition = xrCamera.position;
        Vector3 headsetForward = xrCamera.forward;
        Vector3 headsetRight = xrCamera.right;

        headsetForward.Normalize();
        headsetRight.Normalize();

        Vector3 wf = Vector3.forward;

        Vector3 v1 = xrCamera.forward;
        Vector3 v2 = this.transform.forward;
        v2.x = 0;
        v2.Normalize();

        // The rotation about the headset's right axis is -70 minus this signed angle. For example,
        // a camera facing world forward gives 0, so the world turns by -70°.
        float angle1 = Vector3.SignedAngle(v1, wf, headsetRight);
        angle1 = -70f - angle1;
        transform.RotateAround(headsetPosition, headsetRight, angle1);

        aligned = true;
    }
}
