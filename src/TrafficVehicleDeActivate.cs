/*
 * Destroys its game object one second after no camera renders it.
 */
using UnityEngine;

public class TrafficVehicleDeActivate : MonoBehaviour {

    void OnBecameInvisible()
    {
        Destroy(gameObject, 1f);
    }
}
