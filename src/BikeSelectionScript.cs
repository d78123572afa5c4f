/*
 * Runs a vehicle picker: one entry of Cars is shown and spun at a time, and the arrow buttons step
 * an index through Cars. Each step refreshes the price label and the lock, buy and next controls
 * from a saved flag for that car. Buying deducts UnlockPrice from a cached copy of the saved coin
 * balance and writes both values back. Selecting saves the index under "Car", and the gameplay
 * scene activates the car at that index.
 */
using UnityEngine;
using UnityEngine.UI;

public class BikeSelectionScript : MonoBehaviour {
	public string BackSceenName;
	public string NextSceenName;
	public GameObject[] Cars;
	public float[] UnlockPrice;
	public GameObject LockImg;
	public Text LockInfo ;
	public GameObject NextBtn ;
	public GameObject BuyBtn ;
	public GameObject LeftButton , RightButton ;
	public GameObject ConDia , NotEDia ;
	public Text CoinText ;
	float TempFloat ;
	bool WalkNow;
	int counter = 0 ;
	float distance ;
	int limit = 500;
	public AudioSource Music;
	// Use this for initialization
	void Start () {
		Time.timeScale = 1;
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		ConDia.SetActive (false);
		NotEDia.SetActive (false);
		// TempFloat caches the saved balance, and Buy both checks and spends from it, so it must
		// be read here before any purchase.
		TempFloat = PlayerPrefs.GetFloat ("Coin");
		// Unlock flags are keyed by each car's object name, and a missing key reads as 0 (locked),
		// so the first car is forced to unlocked here.
		PlayerPrefs.SetInt (Cars[0].name , 1);
		CoinText.text = TempFloat.ToString ();

	}
	
	// Update is called once per frame
	void Update () {

		Cars [counter].transform.Rotate (Vector3.up * 0.5f);
	}
	public void RightClickMethod () {
		Cars [counter].SetActive (false);
		counter++;
		Cars [counter].SetActive (true);
		LockInfo.text = UnlockPrice [counter].ToString ();
		if (PlayerPrefs.GetInt (Cars[counter].name) == 0) {
			LockImg.SetActive (true);
			BuyBtn.SetActive (true);
			NextBtn.SetActive (false);
		} else {
			LockImg.SetActive (false);
			NextBtn.SetActive (true);
			BuyBtn.SetActive (false);
		}
		LeftButton.SetActive (true);
		// Hiding the arrow at the end keeps counter inside Cars; with 3 cars, reaching index 2
		// hides the right arrow.
		if (counter == Cars.Length - 1) {
			RightButton.SetActive (false);
		}
	}
	public void LeftClickMethod () {
		Cars [counter].SetActive (false);
		counter--;
		Cars [counter].SetActive (true);
		LockInfo.text = UnlockPrice [counter].ToString ();
		if (PlayerPrefs.GetInt (Cars[counter].name) == 0) {
			LockImg.SetActive (true);
			BuyBtn.SetActive (true);
			NextBtn.SetActive (false);
		} else {
			LockImg.SetActive (false);
			NextBtn.SetActive (true);
			BuyBtn.SetActive (false);
		}
		RightButton.SetActive (true);
		if (counter == 0) {
			LeftButton.SetActive (false);
		}
	}
	public void SelectButton(){
		PlayerPrefs.SetInt ("Car" , counter);
		Application.LoadLevel (NextSceenName);
	}
	public void BackBtn(){
		Application.LoadLevel (BackSceenName);
	}
	public void Buy () {
		if (TempFloat < UnlockPrice [counter]) {
			NotEDia.SetActive (true);
		} else {
			ConDia.SetActive (true);
			TempFloat -= UnlockPrice [counter];
			PlayerPrefs.SetInt (Cars [counter].name, 1);
			PlayerPrefs.SetFloat ("Coin", TempFloat);
			CoinText.text = TempFloat.ToString ();
			LockImg.SetActive (false);
			NextBtn.SetActive (true);
			BuyBtn.SetActive (false);
			// Fade hides the confirmation dialog 4 seconds later.
			Invoke ("Fade", 4);
		}
		
	}
	void Fade () {
		ConDia.SetActive (false);
	}
	public void Ok (GameObject D){
		D.SetActive (false);
	}
}
