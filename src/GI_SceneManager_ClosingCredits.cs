/*
 * When the closing credits scene loads, this switches the shared game manager into a cinematic
 * mode with no race GUI and the start sequence on. It leaves only the music track audible and
 * starts the credits song.
 */
using UnityEngine;

public class GI_SceneManager_ClosingCredits : MonoBehaviour
{
    private GI_GameManager GameManager = null;
    private GI_AudioManager AudioManager = null;

    //------------------------------------------------------------------------
    // Awake ( Called right when the scene is loaded )
    //------------------------------------------------------------------------
    void Awake()
    {
        GameManager = GI_GameManager.Instance;
        AudioManager = GI_AudioManager.Instance;

        // Each manager is null-checked on its own, so a missing audio manager still leaves the
        // race settings applied, and the reverse.
        if (GameManager != null)
        {
            // UI should not be rendered
            GameManager.RenderRaceGUI = false;
            GameManager.PlayStartSequence = true;
            GameManager.RaceType = GI_GameManager_RaceType.Cinematic;
        }

        if (AudioManager != null)
        {
            AudioManager.SetTrackVolume(GI_AudioTrack.Music, 1.0f);
            AudioManager.SetTrackVolume(GI_AudioTrack.Scene, 0.0f);
            AudioManager.SetTrackVolume(GI_AudioTrack.Track1, 0.0f);
            AudioManager.PlayMusic("GI Racing Song", 3.0f, true);
        }
    }
}
