using UnityEngine;

public class Splash : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// The next scene in build order loads after 5 scaled seconds.
		Invoke ("Next" , 5);		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void Next () {
		Application.LoadLevel (Application.loadedLevel+1);
	}
}
