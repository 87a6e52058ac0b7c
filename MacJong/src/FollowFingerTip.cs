/*
 * Copies the assigned tip's world position onto this object every frame, and skips while no tip is
 * assigned.
 */
using UnityEngine;

public class FollowFingerTip : MonoBehaviour
{
    public Transform tipToFollow;

    void Update()
    {
        if (tipToFollow)
        {
            transform.position = tipToFollow.position;
        }
    }
}
