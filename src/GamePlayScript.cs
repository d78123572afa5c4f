/*
 * Drives one level. Awake registers the shared Instence that the car script writes hits and
 * parking progress into, and Start activates the saved level and car and applies the saved
 * steering mode. Update then turns those values into the fail and complete dialogs. Level choice,
 * car choice, unlocked level, coins and control mode persist through PlayerPrefs keys shared with
 * the selection scenes. The dialogs slow time to near zero rather than stopping it, and the
 * navigation methods set it back to 1 before loading.
 */
using UnityEngine;
using UnityEngine.UI;

public class GamePlayScript : MonoBehaviour {
	public static GamePlayScript Instence;
	public bool isPause;
	public bool isSetting ;
	public Text HitText;
	public int[] LevelsHit;
	public GameObject[] Levels;
	public GameObject[] Cars;
	public GameObject PauseDia , SettingDia  , FailDia , CompleteDia;
	public Image FillImg;
	public GameObject FillBG;
	public bool isFill ;
	public bool isComplete ;
	[HideInInspector]
	public int TotalHits ;
	[HideInInspector]
	public int Hits ;
	float TotalTime ;
	bool isFail ;
	// Use this for initialization
	void Awake () {
		// Only the first instance is kept, so any later copy leaves the static reference pointing
		// at the first one.
		if (Instence == null) {
			Instence = this;
		}
	}
	void Start () {
		Time.timeScale = 1;
		AdManager.instence.InitialAds();
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		// CLevel indexes both Levels and LevelsHit, so the two arrays must line up; the allowed
		// hit count comes from the entry for the same level.
		Levels [PlayerPrefs.GetInt ("CLevel")].SetActive (true);
		Cars [PlayerPrefs.GetInt ("Car")].SetActive (true);
		TotalHits = LevelsHit [PlayerPrefs.GetInt ("CLevel")];
		// Mode 0 uses neither the accelerometer nor the steering wheel, 1 uses the accelerometer
		// and 2 the steering wheel; any other saved value leaves the settings unchanged.
		switch(PlayerPrefs.GetInt ("Countrols"))
		{
		case 0:
			RCC_Settings.instance.useAccelerometerForSteering = false;
			RCC_Settings.instance.useSteeringWheelForSteering = false;
			break;
		case 1:
			RCC_Settings.instance.useAccelerometerForSteering = true;
			RCC_Settings.instance.useSteeringWheelForSteering = false;
			break;
		case 2:
			RCC_Settings.instance.useAccelerometerForSteering = false;
			RCC_Settings.instance.useSteeringWheelForSteering = true;
			break;
		}
		FillBG.SetActive (false);
		FillImg.fillAmount = 0;
	}


	void Update () {
		HitText.text = Hits.ToString() + " / " + TotalHits.ToString() ;
		// Failing needs Hits to reach TotalHits, once while the fail dialog is hidden. The toggled
		// isFail is handled by the block below in the same frame.
		if (Hits >= TotalHits && !FailDia.activeSelf) {
			isPause = !isPause;
			isFail = !isFail;
		}
		if (isFail) {
			isFail = !isFail;
			FailDia.SetActive (true);
			AdManager.instence.ShowInterstitial ();
			Time.timeScale = 0.0008f;
		}
		if (isComplete) {
			// The flag is cleared at once so the reward and unlock below run only on the frame it
			// is first seen.
			isComplete = !isComplete;
			AdManager.instence.ShowInterstitial ();
			CompleteDia.SetActive (true);

			// Unlocks the next level only when the furthest unlocked one is finished, and never
			// past 14.
			if (PlayerPrefs.GetInt ("CLevel") == PlayerPrefs.GetInt ("Level") && PlayerPrefs.GetInt ("Level") < 14) {
				PlayerPrefs.SetInt ("Level", PlayerPrefs.GetInt ("Level") + 1);
			} else if (PlayerPrefs.GetInt ("CLevel") < PlayerPrefs.GetInt ("Level")) {

			}
			// The reward is 100 coins for level 0 and CLevel times 100 otherwise; for example,
			// level 3 adds 300.
			if (PlayerPrefs.GetInt ("CLevel") == 0) {
				PlayerPrefs.SetFloat ("Coin", PlayerPrefs.GetFloat ("Coin") + 100);
			} else {
				PlayerPrefs.SetFloat ("Coin", PlayerPrefs.GetFloat ("Coin") + PlayerPrefs.GetInt ("CLevel") * 100);
			}
			Time.timeScale = 0.0008f;
		}
		// Outside the parking trigger the bar drains by 0.01 per frame, twice the fill step, and
		// the background hides once the bar is empty.
		if (!isFill) {
			if (FillImg.fillAmount > 0) {
				FillImg.fillAmount -= 0.01f;
			}else{
				FillBG.SetActive (false);
				FillImg.fillAmount = 0;
			}
		}
	}
	public void Pause () {
		isPause = !isPause;
		PauseDia.SetActive (true);
		Time.timeScale = 0.0008f;
	}
	public void Resume () {
		isPause = !isPause;
		PauseDia.SetActive (false);
		Time.timeScale = 1f;
	}
	public void Setting () {
		isSetting = !isSetting;
		SettingDia.SetActive (true);
		Time.timeScale = 0.0008f;
	}
	public void Control (int mod) {
		switch(mod)
		{
		case 0:
			RCC_Settings.instance.useAccelerometerForSteering = false;
			RCC_Settings.instance.useSteeringWheelForSteering = false;
			PlayerPrefs.SetInt ("Countrols",mod);
			break;
		case 1:
			RCC_Settings.instance.useAccelerometerForSteering = true;
			RCC_Settings.instance.useSteeringWheelForSteering = false;
			PlayerPrefs.SetInt ("Countrols",mod);
			break;
		case 2:
			RCC_Settings.instance.useAccelerometerForSteering = false;
			RCC_Settings.instance.useSteeringWheelForSteering = true;
			PlayerPrefs.SetInt ("Countrols",mod);
			break;
		}
		isSetting = !isSetting;
		SettingDia.SetActive (false);
		Time.timeScale = 1f;
	}
	public void Restart () {
		Time.timeScale = 1;
		AdManager.instence.ShowInterstitial();
		Application.LoadLevel (Application.loadedLevel);
	}
	public void Next () {
		Time.timeScale = 1;
		AdManager.instence.ShowInterstitial();
		// Advances CLevel only up to the unlocked Level; at level 14 with Level 14, neither branch
		// applies and the same level reloads.
		if (PlayerPrefs.GetInt ("CLevel") == PlayerPrefs.GetInt ("Level") && PlayerPrefs.GetInt ("Level") < 14) {
			PlayerPrefs.SetInt ("CLevel", PlayerPrefs.GetInt ("CLevel") + 1);
		} else if (PlayerPrefs.GetInt ("CLevel") < PlayerPrefs.GetInt ("Level")) {
			PlayerPrefs.SetInt ("CLevel", PlayerPrefs.GetInt ("CLevel") + 1);
		}

		Application.LoadLevel (Application.loadedLevel);
	}
	public void Home () {
		AdManager.instence.ShowUnityAd();
		Time.timeScale = 1;
		Application.LoadLevel (1);
	}
}
