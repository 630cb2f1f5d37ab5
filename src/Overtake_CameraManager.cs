/*
 * Holds the race cameras, publishes itself through the static Instance when it wakes, aims every
 * camera at the player's car, and cycles which camera object is active. Other scripts reach the
 * active camera through GetSelectedCamera.
 */
using UnityEngine;
using System.Collections.Generic;
public class Overtake_CameraManager : GI_RaceCameraManager 
{
	public List<GI_RaceCamera_Base> Cameras;

	private int selectedCameraIndex = 0;
	
	private int index;
	private GI_RaceCamera_Base tempCam;

	public static Overtake_CameraManager Instance;

	private void Awake()
	{
		Instance = this;
	}

	public void SetTarget(GameObject carObject)
	{
		for(index =0; index < Cameras.Count;index++)
		{
			tempCam = Cameras[index];
			
			if(tempCam == null)
				continue;
			tempCam.SetCameraManager(this);
			// A camera whose name contains "Camera Mount" follows the car's child transform of the
			// same name; every other camera follows the car's root.
			if(tempCam.name.Contains("Camera Mount"))
			{
				tempCam.Target = carObject.transform.Find(tempCam.name);
			}
			else
			{
				tempCam.Target = carObject.transform;
			}
		}
	}

	/// <summary>
	/// Changes the camera.
	/// </summary>
	public void ChangeCamera()
	{
		if(Cameras.Count == 0)
			return;
		Cameras[selectedCameraIndex].gameObject.SetActive(false);
		selectedCameraIndex ++;
		// Wraps around: with 3 cameras, moving on from index 2 returns to 0.
		if(selectedCameraIndex >= Cameras.Count)
		{
			selectedCameraIndex = 0;
		}
		Cameras[selectedCameraIndex].gameObject.SetActive(true);
	}

	public override void NextCamera()
	{
		ChangeCamera();
	}

	public GI_RaceCamera_Base GetSelectedCamera()
	{
		return Cameras[selectedCameraIndex];
	}
}
