/*
 * Holds a BodyMaterial reference assigned in the Inspector.
 */
using UnityEngine;

public class SetupCarReflectionCube : MonoBehaviour 
{
    
    public Material BodyMaterial;

    void Start() 
    {
        
    }
}
