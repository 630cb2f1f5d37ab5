using UnityEngine;

public class Overtake_CameraShake : MonoBehaviour {

    public bool IsShaking;
    public Vector3 ShakeRange = new Vector3(0.01f, 0, 0.01f);
    public float Speed;
	
    public void Shake()
    {
        if (IsShaking)
        {
            transform.position += Vector3.Scale (SmoothRandom.GetVector3(Speed / 2f), ShakeRange / 3f);
				ShakeRange.x *= -1;
				ShakeRange.z *= -1;
        }
    }
}
