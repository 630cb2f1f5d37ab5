using UnityEngine;

/// <summary>
/// Previews the coming track as a Preview race with no start sequence or UI. The track scene loads
/// additively alongside this one.
/// </summary>
public class GI_SceneManager_NextStage : MonoBehaviour
{
    //------------------------------------------------------------------------
    // Awake ( Called right when the scene is loaded )
    //------------------------------------------------------------------------
    void Awake()
    {
        GI_GameManager GameManager = GI_GameManager.Instance;
        GI_AudioManager AudioManager = GI_AudioManager.Instance;

        if (GameManager != null)
        {
            // UI and start sequence should not be rendered
            GameManager.RenderRaceGUI = false;
            GameManager.PlayStartSequence = false;
            GameManager.RaceType = GI_GameManager_RaceType.Preview;
        }

        // Scene and Track1 are disabled rather than muted. Only Music gets a volume here.
        if (AudioManager != null)
        {
            // Don't need the next track to play audio yet.
            AudioManager.SetTrackEnabled(GI_AudioTrack.Scene, false);
            AudioManager.SetTrackEnabled(GI_AudioTrack.Track1, false);

            // Playing Music from the boot scen
            AudioManager.SetTrackVolume(GI_AudioTrack.Music, 1.0f);
            AudioManager.PlayMusic("Game Music 2", 3.0f, true);
        }

        // Only the editor can load level additively.  The build process loads levels additively.
        if (Application.isPlaying && GameManager != null)
        {
            // Loads whichever scene the game manager reports as the current track, while this
            // scene stays loaded.
            Application.LoadLevelAdditiveAsync(GameManager.GetCurrentTrackInfo().SceneName);
        }
    }

    void Update()
    {
        // Menu leaves for the main menu at any point during the preview.
        if (Input.GetButton("Menu") && GI_GameManager.Instance != null)
        {
            GI_GameManager.Instance.ShowMainMenu();
        }
    }
}
