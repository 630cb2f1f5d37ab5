/*
 * Shared base holding the threat region a car trigger reports.
 */
using UnityEngine;

public class CarTriggerBase : MonoBehaviour {
	public ThreatRegion ColliderRegion;
}
