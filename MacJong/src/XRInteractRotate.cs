/*
 * Lets an index fingertip drag this object round its up axis, turning it by the signed angle the
 * fingertip sweeps about the object's position between frames. Trigger enter starts a drag,
 * trigger exit ends it and Update applies the rotation; all three do nothing while the table is
 * locked or the intro animation runs. Animate plays a single 360° spin once the world is aligned,
 * and its static animating flag also blocks joystick rotation.
 */
using System.Collections;
using UnityEngine;

public class XRInteractRotate : MonoBehaviour
{
    public enum Axis
    {
        X,
        Y,
        Z
    }

    public Axis rotationAxis = Axis.Y; // Default to Y axis

    private Transform fingertip;
    private bool isTouching = false, lastTouching=false;
    private Vector3 rotationCenter;
    
    private Vector3 lastVector = Vector3.zero;
    private Vector3 touchingVector = Vector3.zero;

    public float rotationMultiplier = 1f;
    private bool grabbed = false;

    public static bool animating = false;
    private float myangle = 0f;

    void Start()
    {
        if (UISettings.initialAnimation) {
            StartCoroutine(Animate());
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (UISettings.lockTable) {
            return;
        }

        if (animating == true) {
            return;
        }

        if (other.name.Contains("IndexTip"))
        {
            fingertip = other.transform;
            rotationCenter = transform.position;
            lastVector = Vector3.ProjectOnPlane(fingertip.position - rotationCenter, transform.up);
            // A touch whose offset, flattened onto the plane normal to up, is less than 0.3 units
            // from the centre starts no drag. The fingertip is still recorded, so the exit handler
            // still clears it.
            if (lastVector.magnitude < 0.3f)
                return;
            lastVector = lastVector.normalized;
            isTouching = true;
        }
    }

    void OnTriggerExit(Collider other)
    {
        if (UISettings.lockTable) {
            return;
        }

        if (animating == true) {
            return;
        }

        if (other.transform == fingertip)
        {
            isTouching = false;
            fingertip = null;
            grabbed = false;
        }
    }

    void Update()
    {
        if (UISettings.lockTable) {
            return;
        }

        if (animating == true) {
            return;
        }

        if (!isTouching || fingertip == null)
            return;

        Vector3 currentVector = Vector3.ProjectOnPlane(fingertip.position - rotationCenter, transform.up).normalized;
        if (currentVector == Vector3.zero || lastVector == Vector3.zero)
            return;

        // For example, a fingertip that moves a tenth of a turn round the centre gives 36°, which
        // is then multiplied by rotationMultiplier.
        float angle = Vector3.SignedAngle(lastVector, currentVector, transform.up);

        transform.Rotate(transform.up, angle * rotationMultiplier);

        lastVector = currentVector;
        lastTouching = isTouching;
    }

    public virtual IEnumerator Animate()
    {
        animating = true;
        while (!AlignWorldToPlayer.aligned) {
            yield return null;
        }

        while (animating) {
            // At 40°/s with a multiplier of 1, the spin takes about 9 s. Past 360° the local
            // rotation snaps to zero. Because animating is static, clearing it ends the loop in
            // every instance that is animating.
            float angle = Time.deltaTime * 40 * rotationMultiplier;
            myangle += angle;
            transform.Rotate(transform.up, angle);
            if (myangle > 360f) {
                myangle = 0f;
                transform.localEulerAngles = new Vector3(0f, 0f, 0f);
                animating = false;
            }

            yield return null;
        }
    }
}
