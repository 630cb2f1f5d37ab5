/*
 * Shows a wrong-way image and sets IsHeadingWrongWay when the object faces away from the player's
 * current tile direction.
 */
using UnityEngine;

public class WrongWayIndicator : MonoBehaviour {

    [HideInInspector]
    public GameObject WrongWayImage;
    [HideInInspector]
    public TrackBuilder trackBulderRef;
    [HideInInspector]
    public bool IsHeadingWrongWay;
	// Use this for initialization
	void Start () {
        WrongWayImage.SetActive(false);

    }
	
	// Update is called once per frame
	void Update () {
        // With no tile, or a tile with no lines, the previous indicator state is left as it was.
        if (trackBulderRef.PlayerTrackTileSettings == null)
            return;
        if (trackBulderRef.PlayerTrackTileSettings.Lines.Count == 0)
            return;


        // The tile direction is the forward of the first position on its first line. Over 90
        // degrees counts as wrong way: 120 shows the image, 60 hides it.
        float angleBetweenTwoObjects = Vector3.Angle(transform.forward, trackBulderRef.PlayerTrackTileSettings.Lines[0].Positions[0].forward);

        if (angleBetweenTwoObjects > 90)
        {
            WrongWayImage.SetActive(true);
            IsHeadingWrongWay = true;
        }
        else
        {
            WrongWayImage.SetActive(false);
            IsHeadingWrongWay = false;
        }
    }
}
