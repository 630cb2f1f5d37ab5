/*
 * Each ShowCR call spawns a CRTextPrefab instance under this object, destroys it after 1.1 seconds
 * and plays SoundEffect; Start must run first to create the AudioSource.
 */
using UnityEngine;

public class CloseOvertakeShowCR : MonoBehaviour 
{
    public GameObject CRTextPrefab;

    public AudioClip SoundEffect;
    private AudioSource audioSource;
    // Use this for initialization
    void Start()
    {
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.clip = SoundEffect;
        audioSource.volume = 1.0f;
        // A spatial blend of zero plays the clip as 2D, so volume does not depend on listener
        // distance.
        audioSource.spatialBlend = 0;
    }

    public void ShowCR()
    {
        GameObject obj = (GameObject)Instantiate(CRTextPrefab);
        obj.transform.SetParent(this.gameObject.transform, false);
        Destroy(obj, 1.1f);

        audioSource.Play();
    }
}
