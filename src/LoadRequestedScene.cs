/*
 * Every frame, asks the shared game manager to load the requested scene.
 */
using UnityEngine;

public class LoadRequestedScene : MonoBehaviour {

	void Update () {
		Overtake_GameManager.GetInstance().LoadRequestedScene();
	}
}
