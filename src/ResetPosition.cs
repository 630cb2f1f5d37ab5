/*
 * Remembers an object's world position and rotation in Awake and restores them whenever
 * ResetTransform is called.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class ResetPosition : MonoBehaviour
{
    Vector3 StartPosition;
    Quaternion StartRotation;
    // Use this for initialization
    void Awake()
    {
        StartPosition = transform.position;
        StartRotation = transform.rotation;
    }

    public void ResetTransform()
    {
        transform.position = StartPosition;
        transform.rotation = StartRotation;

    }

}
