/*
 * Every frame, keeps the screen awake and calls ShowMainMenu(false) on the game manager.
 */
using UnityEngine;

public class LoadMainMenu : MonoBehaviour {

    void Update() {
        // prevent device screen sleep
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        Overtake_GameManager.GetInstance().ShowMainMenu(false);
    }
}
