/*
 * Copies the world rotation reported by a WheelCollider on the same object onto this transform
 * every frame, leaving position untouched. Without a collider it does nothing.
 */
using UnityEngine;

public class RotateWheel : MonoBehaviour
{
    WheelCollider wheelCollider;
    Vector3 position;
    Quaternion quaternion;
    void Start()
    {
        wheelCollider = this.GetComponent<WheelCollider>();
    }

    void Update()
    {
        if (wheelCollider != null)
        {
            wheelCollider.GetWorldPose(out position, out quaternion);
            transform.rotation = quaternion;
        }

    }
}
