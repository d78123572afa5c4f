/*
 * Shows one page of level buttons at a time, with the arrows paging through LevelPages. It unlocks
 * buttons up to the saved Level, and it stores the chosen index as CLevel before loading gameplay.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelection : MonoBehaviour {
	public GameObject[] LevelPages;
	public GameObject LeftArrow , RightArrow;
	//integer to count the pages
	int counter = 0 ;
	public Button[] LevelButtons ;
	public GameObject[] LockImages ;
	public GameObject LoadingImage;
	public AudioSource tap;
	public AudioSource bgmusic;
	// Use this for initialization
	void Start () {
		// The bound is inclusive: with Level 2, buttons 0, 1 and 2 become playable.
		for (int a = 0; a <= PlayerPrefs.GetInt ("Level"); a++) {
			LevelButtons [a].interactable = true;
			LockImages [a].SetActive (false);
		}
	}

	//code for right arrow interactable
	public void RightArrowMethod () {
		tap.Play();
		LeftArrow.SetActive (true);
		LevelPages [counter].SetActive (false);
		counter++;
		LevelPages [counter].SetActive (true);
		if (counter == LevelPages.Length - 1) {
			RightArrow.SetActive (false);
		}
	}
	//code for left arrow interactable
	public void LeftArrowMethod () {
		tap.Play();
		RightArrow.SetActive (true);
		LevelPages [counter].SetActive (false);
		counter--;
		LevelPages [counter].SetActive (true);
		if (counter == 0) {
			LeftArrow.SetActive (false);
		}
	}
	public void SelectLevel (int x) {
		tap.Play();
		if (LoadingImage) {
			LoadingImage.SetActive (true);
		}
		PlayerPrefs.SetInt ("CLevel", x);
		// Relies on the gameplay scene coming right after this one in the build order, just as
		// BackButton relies on the previous scene.
		Application.LoadLevel (Application.loadedLevel + 1);
		
	}
	public void BackButton () {
		tap.Play();
		Application.LoadLevel (Application.loadedLevel - 1);
	}

}
