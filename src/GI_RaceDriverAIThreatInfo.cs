/*
 * Holds data about one object: its game object, colliders, contact point, distance, and the
 * closest object ahead with its local Z.
 */
using UnityEngine;

public class GI_RaceDriverAIThreatInfo {
	public GameObject tiGameObject;
	public Collider tiCollider;
	public Vector3 tiContact;
	public float tiDistance;
	public Collider tiTrigger;
	public GameObject tiClosestFrontSpaceObject;
	public float tiClosestFrontSpaceObjectLocalZ;

	public GI_RaceDriverAIThreatInfo() {
	}
}
