/*
 * Wraps a Unity AudioSource component added to a given GameObject. It keeps its own volume, which
 * is multiplied by the manager's track volume and track volume scale to give the component's
 * actual volume. Construction copies the loop, distance and clip settings from the sound data, and
 * Play, Stop and IsPlaying do nothing or return false when there is no clip. That product is
 * recomputed only in Populate, SetVolume, SetTrack and OnTrackVolumeChanged, so
 * OnTrackVolumeChanged must be called after a track's volume changes.
 */
using UnityEngine;

public class GI_AudioSource 
{
	private GameObject Parent=null;
	
	private GI_SoundData SoundData=null;
	private AudioSource Source=null;
	private GI_AudioManager Manager=null;

	private GI_AudioTrack Track=GI_AudioTrack.Scene;

	private float Volume=1.0f;
	private	float InitialVolume=1.0f;
	
	public GI_AudioSource(GI_SoundData soundData,GI_AudioTrack track,GameObject parent,GI_AudioManager manager)
	{
		// With no sound data the volume starts at zero, so the source stays silent until a volume
		// is set without local scaling.
		float volume=0.0f;
		if(soundData!=null)
		{
			volume=soundData.Volume;
		}
		Populate(soundData,track,volume,parent,manager);
	}
	
	public GI_AudioSource(GI_SoundData soundData,GI_AudioTrack track,float volume,GameObject parent,GI_AudioManager manager)
	{
		Populate(soundData,track,volume,parent,manager);
	}
	
	private void Populate(GI_SoundData soundData,GI_AudioTrack track,float volume,GameObject parent,GI_AudioManager manager)
	{
		Parent=parent;
		Manager=manager;
		SoundData=soundData;
		Track=track;
		Volume=volume;
		InitialVolume = volume;
		if(Parent!=null)
		{
			Source=Parent.AddComponent<AudioSource>();
		}
		if(Manager!=null && Source!=null)
		{
			// The effective volume is the local volume times the track volume times the track
			// scale; for example 0.5 × 0.8 × 1.0 gives 0.4.
			Source.volume=Volume*Manager.GetTrackVolume(Track)*Manager.GetTrackVolumeScale(track);
			if(SoundData!=null)
			{
				Source.loop=SoundData.Loop;
				Source.maxDistance=SoundData.Distance;
				Source.clip=SoundData.Audio;
			}
			Source.playOnAwake=false;
		}
	}
	
	public void Destroy()
	{
		if(Source)
		{
			GameObject.Destroy(Source);
		}
	}		

	public float GetVolume()		{return Volume;}
	/// <summary>
	/// With localScale true, the given volume is multiplied by the sound data's base volume, so 0.5
	/// with a base of 0.8 stores 0.4; with no sound data the stored volume is left unchanged. With
	/// false, the value is stored as given. Nothing changes when the manager or component is
	/// missing.
	/// </summary>
	public void SetVolume(float volume,bool localScale=true)
	{		
		if(Manager!=null && Source!=null)
		{
			if(localScale==false)
			{
				Volume=volume;
			}
			else
			{
				if(SoundData!=null)
				{
					Volume = volume * SoundData.Volume;
				}
			}			
			Source.volume=Volume*Manager.GetTrackVolume(Track)*Manager.GetTrackVolumeScale(Track);
		}
	}		
	
	public void SetAttenuation(AudioRolloffMode mode)
	{
		if(Source!=null)
		{
			Source.rolloffMode = mode;
		}		
	}
	
	public AudioRolloffMode GetAttenuation()
	{
		if(Source!=null)
		{	
			return Source.rolloffMode;
		}
		return AudioRolloffMode.Custom;
	}	
	
	public void SetPitch(float pitch)
	{
		if(Source!=null)
		{
			Source.pitch = pitch;
		}
	}
	
	public float GetPitch()
	{
		if(Source!=null)
		{	
			return Source.pitch;
		}
		return float.PositiveInfinity;
	}		

	public void ResetVolume()
	{
		// Passes false so the stored initial volume is not scaled by the sound data's base volume
		// a second time.
		SetVolume(InitialVolume,false);
	}		
	
	public bool IsPlaying()
	{
		if(Source==null || Source.clip==null)
		{
			return false;
		}
		return Source.isPlaying;
	}
	
	public void Play()
	{
		if(Source==null || Source.clip==null)
		{
			return;
		}
		Source.Play();
	}
	
	public void Stop()
	{
		if(Source==null || Source.clip==null)
		{
			return;
		}		
		Source.Stop();
	}
	
	public GI_AudioTrack GetTrack()
	{
		return Track;
	}		

	public void SetTrack(GI_AudioTrack track)
	{
		// Without a manager the track is left unchanged, not just the volume.
		if(Manager!=null)
		{
			Track=track;
			if(Source!=null)
			{	
				Source.volume=Volume*Manager.GetTrackVolume(Track)*Manager.GetTrackVolumeScale(Track);
			}
		}
	}
	
	public void OnTrackVolumeChanged()
	{
		if(Manager!=null)
		{
			if(Source!=null)
			{	
				Source.volume=Volume*Manager.GetTrackVolume(Track)*Manager.GetTrackVolumeScale(Track);
			}
		}
	}
}
