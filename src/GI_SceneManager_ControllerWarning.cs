using UnityEngine;
using System.Collections;

/// <summary>
/// Fades in, shows the controller warning, fades out, then opens the main menu. The whole sequence
/// takes at most about 9 seconds (2 + 5 + 2).
/// </summary>
public class GI_SceneManager_ControllerWarning : MonoBehaviour
{
    public Material FadeOutMaterial = null;

    //------------------------------------------------------------------------
    // Start ( Called when the scene is loaded )
    //------------------------------------------------------------------------
    void Start()
    {
        // Starts opaque black so none of the scene shows before the fade-in runs.
        if (FadeOutMaterial != null)
        {
            FadeOutMaterial.SetColor("_Color", new Color(0, 0, 0, 1));
        }

        StartCoroutine(ShowMessage());
    }

    //------------------------------------------------------------------------
    // ShowMessage ( The main state machine for the controller warning scene )
    //      Fade in to -> Show Controller Text -> Wait for input -> Fade Out To
    //------------------------------------------------------------------------
    IEnumerator ShowMessage()
    {
        float fadeTime = 2.0f;
        float displayTime = 5.0f;
        float timer = 0.0f;

        // Fade in from black
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            // Alpha falls from 1 to 0 over fadeTime. At timer 1.0 it is 0.5.
            FadeOutMaterial.SetColor("_Color", new Color(0, 0, 0, 1.0f - Mathf.Clamp01(timer / fadeTime)));
            yield return null;
        }

        // Show message for 5 seconds or until a key is pressed
        timer = 0.0f;
        while (timer < displayTime)
        {
            // The key check comes before the timer advances, so a press cuts the display time
            // short but never skips the fade-out.
            if (Input.anyKeyDown) { break; }
            timer += Time.deltaTime;
            yield return null;
        }

        // Fade Out
        timer = 0.0f;
        while (timer < fadeTime)
        {
            timer += Time.deltaTime;
            FadeOutMaterial.SetColor("_Color", new Color(0, 0, 0, Mathf.Clamp01(timer / fadeTime)));
            yield return null;
        }

        // Show main menu
        if (GI_GameManager.Instance != null)
        {
            GI_GameManager.Instance.ShowMainMenu();
        }
    }
}
