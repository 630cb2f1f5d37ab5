/*
 * While IsNitroEnabled is set, each physics step pushes the rigidbody forward and each frame
 * drains a point pool, shows both effect objects, plays the boost clip once and flags the selected
 * race camera. When the pool hits zero, all of that is switched off and the flag is cleared. While
 * the flag is off, the pool refills toward MaxNitroPoints, and NitroBar's fill always shows the
 * pool's fraction. Code outside this class turns the flag on; Update only ever clears it.
 */
using UnityEngine;
using UnityEngine.UI;
public class Nitro : MonoBehaviour
{
	public float NitroPower = 1000f;

	public float MaxNitroPoints = 100.0f;
	public float NitroFillRate = 0.001f;
	public float NitroUseRate = 30.0f;

	public bool IsNitroEnabled;

	[HideInInspector]
	public Image NitroBar;

	/// <summary>
	/// Nitro pool, kept in 0..MaxNitroPoints and filled to the maximum in Start.
	/// </summary>
	private float NitroCurrentPoints;

	public float CameraShakeXFactor = 0.1f;
	public float CameraShakeYFactor = 0.1f;

	public AudioClip NitroSoundClip;

	public AudioClip NitroSpraySoundClip;

	public GameObject LeftNitroEffect, RightNitroEffect;

	private AudioSource nitroSound;
	private bool isNitroSoundPlayed = false;

	private float currentNitroPoints;

	private Rigidbody rigidBody;

	public Texture2D FadeOutTexture;
	public float FadeOutSpeed = 0.3f;
	private int drawDepth = -1000;
	private float alpha = 1.0f;
	private int fadDirection = -1;

	void Start()
	{
		rigidBody = GetComponent<Rigidbody>();

		if (LeftNitroEffect)
			LeftNitroEffect.SetActive(false);
		
		if(RightNitroEffect)
			RightNitroEffect.SetActive(false);

		NitroCurrentPoints = MaxNitroPoints;

		// The AudioSource is added at runtime, and spatialBlend 0 makes it 2D, so volume does not
		// depend on distance from the listener.
		nitroSound = gameObject.AddComponent<AudioSource>();
		nitroSound.clip = NitroSoundClip;
		nitroSound.volume = 1;
		nitroSound.spatialBlend = 0;

	}

	void Update()
	{
		if (IsNitroEnabled)
		{
			// Drains NitroUseRate points per second. At 30 per second and 60 fps, each frame
			// removes 0.5, so a full pool of 100 lasts about 3.3 seconds; the clamp keeps it from
			// going below 0.
			NitroCurrentPoints = Mathf.Clamp(NitroCurrentPoints - (NitroUseRate * Time.deltaTime), 0, MaxNitroPoints);
			Overtake_CameraManager.Instance.GetSelectedCamera().IsNitroEnabled = true;

			if (LeftNitroEffect)
				LeftNitroEffect.SetActive(true);
			if(RightNitroEffect)
				RightNitroEffect.SetActive(true);
		

		// isNitroSoundPlayed keeps the clip from restarting every frame after it ends; it is reset
		// only when the pool empties.
		if(!nitroSound.isPlaying && !isNitroSoundPlayed)
		{
				nitroSound.PlayOneShot(NitroSoundClip);
				isNitroSoundPlayed = true;
		}

		if (NitroCurrentPoints <= 0)
		{
				IsNitroEnabled = false;
				isNitroSoundPlayed = false;
				Overtake_CameraManager.Instance.GetSelectedCamera().IsNitroEnabled = false;

				if (LeftNitroEffect)
					LeftNitroEffect.SetActive(false);
				if(RightNitroEffect)
					RightNitroEffect.SetActive(false);

				nitroSound.Stop();

			if (!Overtake_GameManager.GetInstance().Profile.IsNitroAvailable())
			{
				TrackBuilder.Instance.DisableNitro();
			}
		}
	}
	else
	{
		// The refill is not scaled by time for the NitroFillRate term. With rate 0.001 and a frame
		// of about 0.0167 s, the divisor is about 1.0000167, so each frame adds about 0.051
		// points, roughly 3 points per second at 60 fps.
		if (NitroCurrentPoints < MaxNitroPoints)
			NitroCurrentPoints = Mathf.Min(NitroCurrentPoints + NitroFillRate + (0.05f / Mathf.Clamp(1 + NitroFillRate * Time.deltaTime, 0, MaxNitroPoints)), MaxNitroPoints);
		}

		// fillAmount expects 0..1, so the pool is divided by its maximum; 50 of 100 gives 0.5.
		if (NitroBar != null)
			NitroBar.fillAmount = NitroCurrentPoints / MaxNitroPoints;
	}

	void FixedUpdate()
	{
		// AddForce uses the default continuous force mode, so the push is applied once per fixed
		// step for as long as the flag stays on.
		if (IsNitroEnabled)
		{
			rigidBody.AddForce(transform.forward * NitroPower);
		}
	}
}
