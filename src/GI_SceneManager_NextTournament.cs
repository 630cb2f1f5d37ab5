/*
 * Shows the tournament transition screen. On load it starts trophy music, fills in the current
 * tournament name and moves both text objects out by their offsets. Each frame the texts slide
 * back along their curves, and once neither slide is running, a press-any-key object blinks. A key
 * press at any time hands control to the game manager's next stage.
 */
using UnityEngine;

public class GI_SceneManager_NextTournament : MonoBehaviour
{
    public Transform NextTournamentText = null;
    public float NextTournamentAnimSpeed = 0.1f;
    public Vector3 NextTournamentOffset = new Vector3(-10.0f, 0.0f, 0.0f);
    public AnimationCurve NextTournamentAnimCurve = null;

    public Transform TournamentNameText = null;
    public float TournamentNameAnimSpeed = 0.1f;
    public Vector3 TournamentNameOffset = new Vector3(10.0f, 0.0f, 0.0f);
    public AnimationCurve TournamentNameAnimCurve = null;

    public GameObject PressAnyKeyObject = null;
    /// <summary>
    /// Seconds accumulated since the last blink toggle, reset to zero at each toggle.
    /// </summary>
    public float BlinkTimer = 0.0f; // timer
    /// <summary>
    /// Seconds between toggles, so the default 0.5 gives one full on-off cycle about every second.
    /// </summary>
    public float BlinkRate = 0.5f; // rate

    private Vector3 NextTournamentTargetPos = Vector3.zero;
    private Vector3 NextTournamentSourcePos = Vector3.zero;
    /// <summary>
    /// Progress of the tournament name slide, fed to its curve. With a speed of 0.1, it passes 1
    /// after about ten seconds and the slide stops.
    /// </summary>
    private float TournamentNameInterpolator = 0.0f;

    private Vector3 TournamentNameTargetPos = Vector3.zero;
    private Vector3 TournamentNameSourcePos = Vector3.zero;
    private float NextTournamentInterpolator = 0.0f;

    private GI_GameManager GameManager = null;
    private GI_AudioManager AudioManager = null;

    //------------------------------------------------------------------------
    // Awake ( Called right when the scene is loaded )
    //------------------------------------------------------------------------
    void Awake()
    {
        Transform startTransform = null;

        GameManager = GI_GameManager.Instance;
        AudioManager = GI_AudioManager.Instance;

        // Play audio.
        if (AudioManager != null)
        {
            AudioManager.PlayMusic("Trophy Music", 4.0f, false);
        }

        // Prime the text with the correct tournament name
        if (GameManager != null && TournamentNameText != null)
        {
            TextMesh textMesh = TournamentNameText.GetComponent<TextMesh>();
            if (textMesh)
            {
                textMesh.text = GameManager.GetCurrentTournamentName();
            }
        }

        // Cache the start and end positions
        if (NextTournamentText != null)
        {
            startTransform = NextTournamentText;
            NextTournamentTargetPos = startTransform.position;
            // The text starts displaced by its offset and slides back to where it was placed in
            // the scene. For example, an x of 5 with an offset of -10 starts at -5.
            NextTournamentSourcePos = NextTournamentTargetPos + NextTournamentOffset;
            NextTournamentText.position = NextTournamentSourcePos;
        }

        if (TournamentNameText != null)
        {
            startTransform = TournamentNameText;
            TournamentNameTargetPos = startTransform.position;
            TournamentNameSourcePos = TournamentNameTargetPos + TournamentNameOffset;
            TournamentNameText.position = TournamentNameSourcePos;

        }

        if (PressAnyKeyObject)
        {
            // Hidden until both slides finish, after which Update starts blinking it.
            PressAnyKeyObject.SetActive(false);
        }
    }

    //------------------------------------------------------------------------
    // Update ( Called once per frame )
    //------------------------------------------------------------------------
    void Update()
    {
        // Stays true only on frames where neither slide advanced, which includes the case where
        // both texts are unassigned.
        bool bTextDone = true;

        // Animate the names into view
        if (TournamentNameText != null && TournamentNameInterpolator <= 1.0f)
        {
            // The slide keeps running while the value is at most 1, so its last frame evaluates
            // the curve just past 1.
            TournamentNameInterpolator += TournamentNameAnimSpeed * Time.deltaTime;
            TournamentNameText.position = Vector3.Lerp(TournamentNameSourcePos, TournamentNameTargetPos, TournamentNameAnimCurve.Evaluate(TournamentNameInterpolator));
            bTextDone = false;
        }

        if (NextTournamentText != null && NextTournamentInterpolator <= 1.0f)
        {
            NextTournamentInterpolator += NextTournamentAnimSpeed * Time.deltaTime;
            NextTournamentText.position = Vector3.Lerp(NextTournamentSourcePos, NextTournamentTargetPos, NextTournamentAnimCurve.Evaluate(NextTournamentInterpolator));
            bTextDone = false;
        }

        // If the text is done animating, flash the "Press any key" object
        if (bTextDone && PressAnyKeyObject != null)
        {
            BlinkTimer += Time.deltaTime;
            if (BlinkTimer > BlinkRate)
            {
                BlinkTimer = 0;
                PressAnyKeyObject.SetActive(!PressAnyKeyObject.activeSelf);
            }
        }

        // Wait for player intput to exit
        if (Input.anyKeyDown && GameManager != null)
        {
            // Not gated on the slides finishing, so a key press skips straight to the next stage.
            GameManager.ShowNextStage();
        }
    }
}
