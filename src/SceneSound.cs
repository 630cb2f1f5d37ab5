/*
 * Plays a named sound from this GameObject through the audio manager as soon as the object wakes,
 * on the chosen audio track and with the chosen rolloff mode.
 */
using UnityEngine;

public class SceneSound : MonoBehaviour {
    public string       SoundName;
    
    public AudioRolloffMode Attenuation;
    
    private GI_AudioManager AudioManager;
    
    public GI_AudioTrack AudioTrack = GI_AudioTrack.Scene;
	// ===============================================================================
    //	Core
    // ===============================================================================
	//--------------------------------------------------------------------------------------------------
    //
    void Awake()
    {
        if (SoundName == null)
        {
            return;
        }
        
        AudioManager    = GI_AudioManager.Instance;
        if (AudioManager == null)
        {
            return;
        }
        
        int SoundIndex  = AudioManager.CreateAudioSource(this.gameObject, SoundName, AudioTrack );
        // -1 means the audio manager created no source, so nothing is configured or played.
        if (SoundIndex == -1)
        {
            return;
        }
        
        AudioManager.SetAudioSourceAttenuation(SoundIndex, Attenuation);
        AudioManager.PlayAudioSource(SoundIndex);
    }
}
