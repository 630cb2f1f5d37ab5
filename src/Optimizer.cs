/*
 * Counts frames in windows of one second of scaled time, and after 30 windows averages them. If
 * the average is below AcceptableFPS, it freezes time, pauses audio and shows a panel. The panel's
 * two buttons resume play, and one of them also drops to quality level 0.
 */
using UnityEngine;
using UnityEngine.UI;
public class Optimizer : MonoBehaviour 
{
	public int AcceptableFPS = 60;

	private int totalFPSCount = 0;

	private float avgFPS;
	
	private int fpsCounter = 0;

	private float interVal = 0;

	private float maxInterval = 1;

	private int sampleCount = 0;
	private int sampleRate = 30;

	public Text FPSCounterText;

	public GameObject OptimizationPanel;

	private void Awake()
	{
		System.GC.Collect();
	}

	void Start ()
	{
		FPSCounterText.text = string.Empty;
	}

	void Update ()
	{
		interVal += Time.deltaTime;
		fpsCounter ++;
		// Time.deltaTime is scaled, so while timeScale is 0 the window never closes and no samples
		// are taken while the panel is up.
		if(interVal >= maxInterval)
		{
			totalFPSCount = totalFPSCount + fpsCounter;
			interVal = 0;
			fpsCounter = 0;
			sampleCount = sampleCount + 1;
			System.GC.Collect();
		}

		if(sampleCount >= sampleRate)
		{
			// Integer division: 1650 frames over 30 samples gives 55, which is below 60, so the
			// panel opens.
			avgFPS = totalFPSCount/sampleCount;
			sampleCount = 0;
			totalFPSCount = 0;

			if(avgFPS < AcceptableFPS)
			{
				Time.timeScale = 0;
				AudioListener.pause = true;
				OptimizationPanel.SetActive(true);
			}
		}
			
	}

	public void OptimizedOK()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
		Overtake_GameManager.GetInstance().SaveLowQualitySettingsForSelectedTrack();
		QualitySettings.SetQualityLevel(0);
		OptimizationPanel.SetActive(false);
	}

	public void OptimizedNO()
	{
		Time.timeScale = 1;
		AudioListener.pause = false;
		OptimizationPanel.SetActive(false);
	}
}
