/*
 * Starts the "Game Music 2" song when the profile scene loads, and does nothing if no audio
 * manager exists.
 */
using UnityEngine;

public class GI_SceneManager_Profile : MonoBehaviour
{
    //------------------------------------------------------------------------
    // Awake ( Called right when the scene is loaded )
    //------------------------------------------------------------------------
    void Awake()
    {
        GI_AudioManager AudioManager = GI_AudioManager.Instance;

        if (AudioManager != null)
        {
            AudioManager.PlayMusic("Game Music 2", 3.0f, true);
        }
    }
}
