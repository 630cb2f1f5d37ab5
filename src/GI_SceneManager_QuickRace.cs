using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Race selection screen with one photo per race, laid out in banks of three along x. The camera
/// slides between banks. A hovered photo moves forward and loads its race on Selection.
/// </summary>
public class GI_SceneManager_QuickRace : MonoBehaviour
{
    #region Public Members

    public GameObject PhotoPrefab = null;
    public int PhotosPerGroup = 3;
    public Vector3 PhotoSpacing = new Vector3(10.0f, 0.0f, 0.0f);
    public Vector3 GroupSpacing = new Vector3(100.0f, 0.0f, 0.0f);

    public Transform CameraTransform = null;
    public TextMesh ShowingRacesText = null;
    public TextMesh SelectARaceText = null;

    public List<Texture2D> PhotoTextures = new List<Texture2D>();
    public GameObject NextButtonObject = null;
    public GameObject PrevButtonObject = null;

    public Material NextButtonMaterial = null;
    public Material PrevButtonMaterial = null;
    public AnimationCurve Curve = null;

    #endregion

    #region Private Members

    private GI_GameManager GameManager = null;
    /// <summary>
    /// Indexed by race number. An entry lines up with its race only while no photo was skipped in
    /// Awake.
    /// </summary>
    List<GameObject> PhotoObjects = new List<GameObject>();

    GameObject SelectedGameObject = null;
    bool CameraMoving = false;
    bool Loading = false;

    Vector3 CameraStartPos = Vector3.zero;
    Vector3 CameraEndPos = Vector3.zero;

    /// <summary>
    /// Zero-based bank index. Bank b covers races b*3 to b*3+2.
    /// </summary>
    int BankBeingViewed = 0;
    int RaceCount = 0;

    #endregion

    #region Unity Hooks

    //------------------------------------------------------------------------
    // Awake ( Called right when the scene is loaded )
    //------------------------------------------------------------------------
    void Awake()
    {
        GameManager = GI_GameManager.Instance;

        // The spawn z of -89 is also the rest depth that MovePhotoBackwards returns to.
        Vector3 PhotoStartPos = new Vector3(57.5f, -10.53758f, -89.0f);
        // Kept as the camera target when wrapping from the last bank back to the first.
        CameraStartPos = Camera.main.transform.position;

        // Set the audio management
        GI_AudioManager AudioManager = GI_AudioManager.Instance;

        if (AudioManager != null)
        {
            AudioManager.SetTrackEnabled(GI_AudioTrack.Scene, false);
            AudioManager.SetTrackEnabled(GI_AudioTrack.Track1, false);
            AudioManager.SetTrackVolume(GI_AudioTrack.Music, 1.0f);
            AudioManager.PlayMusic("Game Music 2", 3.0f, true);
        }

        // Create the photos in this scene
        if (GameManager != null && PhotoPrefab != null)
        {
            int counter = 0;
            // CameraEndPos is the x of the last bank, one -270.88 step per bank. For example, 7
            // races make 3 banks, giving x = -541.76.
            RaceCount = GameManager.GetRaceCount();

            // Calcute the camera end position with the point that is generated
            CameraEndPos = new Vector3((Mathf.CeilToInt(RaceCount / 3.0f) - 1) * -270.88f, 0.0f, 53.7f);

            for (int i = 0; i < RaceCount; ++i)
            {
                // Grab the race data and photo texture name.
                GI_Race race = GameManager.GetRaceData(i);
                string texturePath = GameManager.GetRacePhotoString(i);

                // Create a photo
                GameObject newPhoto = Instantiate(PhotoPrefab, PhotoStartPos, Quaternion.identity) as GameObject;
                // A photo is named with its race index only when the race has a photo string.
                // Update parses that name on hover, so any other photo keeps its clone name and
                // can't be selected.
                if (newPhoto == null)
                {
                    continue;
                }

                // Store the photo
                PhotoObjects.Add(newPhoto);

                // if the photo has a texture, go find the matching texture
                if (texturePath != null)
                {
                    // Store the photo object number in the name
                    newPhoto.name = i.ToString();

                    // search through all the photos for the matching photo
                    foreach (Texture2D photo in PhotoTextures)
                    {
                        // Matched by texture asset name. With no match, the prefab's texture
                        // stays.
                        if (photo.name == texturePath)
                        {
                            // Set the texture
                            newPhoto.GetComponent<Renderer>().material.SetTexture("_MainTex", photo);
                            break;
                        }
                    }

                    // Turn the overlay text on only if the race is locked
                    Transform overlayText = newPhoto.transform.FindChild("Overlay Text");
                    if (overlayText != null)
                    {
                        // This same child later shows "Loading" on the chosen photo.
                        overlayText.gameObject.SetActive(race.Locked);
                    }
                }

                // Move to the next spot on the screen
                ++counter;
                PhotoStartPos += PhotoSpacing;
                // An extra GroupSpacing follows every third photo. With the defaults, photo x
                // steps by +10, +10, then +110.
                if (counter > 2)
                {
                    PhotoStartPos += GroupSpacing;
                    counter = 0;
                }
            }
        }

        // Initialize Bank Text
        if (ShowingRacesText != null)
        {
            // Shows a 1-based range clamped to RaceCount. Bank 1 with 5 races gives "Showing Races
            // 4 - 5 / 5"; with no races both ends read 0.
            ShowingRacesText.text = "Showing Races " + (Mathf.Min((BankBeingViewed * 3) + 1, RaceCount)) +
                                            " - " + (Mathf.Min((BankBeingViewed * 3) + 3, RaceCount)) +
                                            " / " + RaceCount;
        }
    }

    //------------------------------------------------------------------------
    // Update ( Called once per frame )
    //------------------------------------------------------------------------
    void Update()
    {
        // Once a load or the main menu has been requested, all later input is ignored.
        if (Loading) { return; }

        // Check for main menu input
        if (Input.GetButton("Menu"))
        {
            Loading = true;
            if (GameManager != null)
            {
                GameManager.ShowMainMenu();
            }
        }

        // Reset colors
        NextButtonMaterial.SetColor("_Color", Color.white);
        // Both buttons return to white every frame and turn green only while the ray is on them.
        PrevButtonMaterial.SetColor("_Color", Color.white);

        // HACK - Allow user to select the race when hovering.
        RaycastHit hitInfo;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Check out the results from the ray cast
        if (Physics.Raycast(ray, out hitInfo))
        {
            switch (hitInfo.transform.name)
            {
                // Next Button was hovered over
                case "Next Button":
                    {
                        NextButtonMaterial.SetColor("_Color", Color.green);

                        // HACK: we can't select a race group if they are moving
                        if (SelectedGameObject != null)
                        {
                            // These calls use the string form because StopCoroutine by name only
                            // stops coroutines that were started by name. Moving onto a button
                            // drops the selected photo back.
                            StopCoroutine("MovePhotoForward");
                            StartCoroutine("MovePhotoBackwards", SelectedGameObject);
                            SelectedGameObject = null;
                        }

                        // CameraMoving blocks a second bank move until NextBank ends. On the last
                        // bank, moving by -BankBeingViewed lands on bank 0 at CameraStartPos.
                        if (Input.GetButtonDown("Selection") && !CameraMoving)
                        {
                            // HACK - Wrap to the end or move forward 1 bank
                            if (BankBeingViewed == Mathf.CeilToInt(RaceCount / 3.0f) - 1)
                            {
                                // reset back to the start
                                StartCoroutine(NextBank(-BankBeingViewed, CameraStartPos, 3.0f));
                            }
                            else
                            {
                                // Forward 1 bank
                                StartCoroutine(NextBank(1, Vector3.zero, 1.5f));
                            }
                        }
                    }
                    break;

                // Prev button was hovered over
                case "Prev Button":
                    {
                        PrevButtonMaterial.SetColor("_Color", Color.green);

                        // HACK: We cant select a race group if they are moving
                        if (SelectedGameObject != null)
                        {
                            StopCoroutine("MovePhotoForward");
                            StartCoroutine("MovePhotoBackwards", SelectedGameObject);
                            SelectedGameObject = null;
                        }

                        // From bank 0 the move jumps by the last bank index and ends at
                        // CameraEndPos.
                        if (Input.GetButtonDown("Selection") && !CameraMoving)
                        {
                            // HACK - Wrap to the end or move backwards 1 bank
                            if (BankBeingViewed == 0)
                            {
                                // wrap around to the end
                                StartCoroutine(NextBank(Mathf.CeilToInt(RaceCount / 3.0f) - 1, CameraEndPos, 3.0f));
                            }
                            else
                            {
                                // backwards 1 bank
                                StartCoroutine(NextBank(-1, Vector3.zero, 1.5f));
                            }
                        }
                    }
                    break;

                    // photo race was hovered over
                default:
                    {
                        // Get the photo object number
                        int selectedRaceNumber = 0;
                        // Only photos named with their race index parse. Anything else the ray
                        // hits is ignored, and locked races or out-of-range indices are not
                        // selectable.
                        if (!int.TryParse(hitInfo.transform.name, out selectedRaceNumber))
                        {
                            break;
                        }

                        // get the data
                        GI_Race RaceData = GameManager.GetRaceData(selectedRaceNumber);

                        // Make sure we have a valid photo object number
                        if (selectedRaceNumber >= 0 && selectedRaceNumber < PhotoObjects.Count && PhotoObjects[selectedRaceNumber] != null &&
                            RaceData != null && !RaceData.Locked)
                        {
                            // see if it's a new object
                            if (PhotoObjects[selectedRaceNumber] != SelectedGameObject)
                            {
                                // pull the last selected object back into position.
                                if (SelectedGameObject != null)
                                {
                                    StopCoroutine("MovePhotoForward");
                                    StartCoroutine("MovePhotoBackwards", SelectedGameObject);
                                }

                                // set the new object and move it forward to the top
                                SelectedGameObject = PhotoObjects[selectedRaceNumber];
                                // A new hover only brings the photo forward. A load needs a
                                // Selection press while that same photo is still selected, after
                                // any running photo moves are stopped.
                                StartCoroutine("MovePhotoForward", SelectedGameObject);
                            }
                            // It's the same game object hovered over, see if we should load it
                            else if (Input.GetButtonDown("Selection"))
                            {
                                // Cut off all animations
                                StopCoroutine("MovePhotoForward");
                                StopCoroutine("MovePhotoBackwards");

                                // Load the other scene
                                StartCoroutine(LoadQuickRace(SelectedGameObject));
                            }
                        }
                    }
                    break;
            }
        }
    }

    #endregion

    #region Coroutines

    //------------------------------------------------------------------------
    // LoadQuickRace ( Kicks off the animations to start loading the race )
    //------------------------------------------------------------------------
    IEnumerator LoadQuickRace(GameObject targetObject)
    {
        // Set first so Update stops handling input for the rest of the scene.
        Loading = true;

        // Animate the object dragging itself to the center of the screen
        float period = 1.0f;
        float timer = 0.0f;
        Transform t = targetObject.transform;

        // These lists are to pull all the objects back to the right
        List<Transform> otherTransforms = new List<Transform>();
        List<Vector3> otherSrcPos = new List<Vector3>();

        Vector3 srcPos = t.position;
        Vector3 dstPos = CameraTransform.InverseTransformPoint(new Vector3(0.0f, -7.0f, 90.0f));
        Vector3 otherDstPos = CameraTransform.InverseTransformPoint(new Vector3(0.0f, 0.0f, 190.0f));

        // Grab the object's name to get the race index
        int photoNumber = 0;
        // The race index comes from the name given in Awake. A failed parse leaves 0.
        int.TryParse(targetObject.name, out photoNumber);

        int currentBankStart = (BankBeingViewed * 3);
        // Only photos in the bank being viewed are moved. The last bank may hold fewer than three.
        int currentBankEnd = Mathf.Min(currentBankStart + 3, RaceCount);

        // Building up lists for animation purposes
        for (int i = currentBankStart; i < currentBankEnd; ++i)
        {
            if (PhotoObjects[i] != null && PhotoObjects[i] != targetObject)
            {
                otherTransforms.Add(PhotoObjects[i].transform);
                otherSrcPos.Add(PhotoObjects[i].transform.position);
            }
        }

        // Turn off the top text
        if (ShowingRacesText)
        {
            ShowingRacesText.gameObject.SetActive(false);
        }

        if (SelectARaceText)
        {
            SelectARaceText.gameObject.SetActive(false);
        }

        // Pull the other objects away
        while (timer < period)
        {
            timer += Time.deltaTime;
            t.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));

            // Pull all the other objects off the screen
            for (int i = 0; i < otherTransforms.Count; ++i)
            {
                // Each further photo gets another -10 on z, so the pulled-away photos end at
                // different depths.
                otherTransforms[i].position = Vector3.Lerp(otherSrcPos[i],
                                                            otherDstPos + new Vector3(0.0f, 0.0f, (i * -10.0f)),
                                                            Curve.Evaluate(Mathf.Clamp01(timer / period)));
            }

            yield return null;
        }

        // Set the Text and object
        t = targetObject.transform.FindChild("Overlay Text");
        // Reuses the lock overlay child to show "Loading" once the move has finished.
        if (t != null)
        {
            TextMesh textMesh = t.GetComponent<TextMesh>();

            if (textMesh)
            {
                textMesh.text = "Loading";
                t.gameObject.SetActive(true);
            }
        }

        // YAY! Start the quick race
        GameManager.RenderRaceGUI = true;
        // Race UI is switched back on before the race starts, since the scene managers turn it
        // off.
        GameManager.StartQuickRace(photoNumber);
    }

    //------------------------------------------------------------------------
    // MovePhotoForward ( Animation to move a photo forward )
    //------------------------------------------------------------------------
    IEnumerator MovePhotoForward(GameObject targetObject)
    {
        // Animate the object dragging itself to the center of the screen
        float period = 0.5f;
        float timer = 0.0f;
        Transform t = targetObject.transform;

        Vector3 srcPos = t.position;
        // Only z changes, ending 9 units off the rest depth of -89.
        Vector3 dstPos = new Vector3(srcPos.x, srcPos.y, -80);

        // Animate the object forward
        while (timer < period)
        {
            timer += Time.deltaTime;
            t.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));
            yield return null;
        }
    }

    //------------------------------------------------------------------------
    // MovePhotoBackwards ( Animation to move a photo backward )
    //------------------------------------------------------------------------
    IEnumerator MovePhotoBackwards(GameObject targetObject)
    {
        // Animate the object dragging itself to the center of the screen
        float period = 0.5f;
        float timer = 0.0f;
        Transform t = targetObject.transform;

        Vector3 srcPos = t.position;
        // -89 matches the spawn depth from Awake, so the photo returns to its rest position.
        Vector3 dstPos = new Vector3(srcPos.x, srcPos.y, -89);

        // Animate the object back
        while (timer < period)
        {
            timer += Time.deltaTime;
            t.position = Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period)));
            yield return null;
        }
    }

    //------------------------------------------------------------------------
    // NextBank ( Move to the next group of photos numbers )
    //------------------------------------------------------------------------
    IEnumerator NextBank(int direction, Vector3 posOverride, float period = 1.5f)
    {
        // Animate the camera to the next set of race groups
        CameraMoving = true;
        float timer = 0.0f;

        Vector3 srcPos = CameraTransform.position;
        Vector3 dstPos;

        // override the final spot if requested
        if (posOverride == Vector3.zero)
        {
            // Vector3.zero means no override, so a target at the origin can't be requested. Only
            // the sign of direction sets the camera step, while BankBeingViewed moves by the full
            // direction.
            dstPos = srcPos + CameraTransform.right * 270.88f * Mathf.Sign(direction);
        }
        else
        {
            dstPos = posOverride;
        }

        // WHOOSH!
        while (timer < period)
        {
            timer += Time.deltaTime;

            CameraTransform.position = (Vector3.Lerp(srcPos, dstPos, Curve.Evaluate(Mathf.Clamp01(timer / period))));
            yield return null;
        }

        CameraMoving = false;
        // Updated only after the move ends. CameraMoving stops new presses from acting on a stale
        // bank index.
        BankBeingViewed += direction;

        // update Bank Text
        if (ShowingRacesText != null)
        {
            ShowingRacesText.text = "Showing Races " + (Mathf.Min((BankBeingViewed * 3) + 1, RaceCount)) +
                                                " - " + (Mathf.Min((BankBeingViewed * 3) + 3, RaceCount)) +
                                                " / " + RaceCount;
        }
    }

    #endregion
}
