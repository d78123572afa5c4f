/*
 * Reports the car's physics contacts to the shared GamePlayScript instance. Each collision with an
 * object tagged "H" adds one hit, and staying inside a "Parking" trigger fills the progress image
 * until it marks the level complete.
 */
using UnityEngine;

public class CarScript : MonoBehaviour {

	// Use this for initialization
	public bool isStart ;
	void Start () {
		transform.GetComponent<RCC_CarControllerV3> ().KillOrStartEngine ();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	void OnCollisionEnter (Collision collision) {
		if (collision.gameObject.tag == "H") {
			GamePlayScript.Instence.Hits ++;
		}
	}
	void OnTriggerEnter (Collider other) {
		if (other.tag == "Parking") {
			GamePlayScript.Instence.FillBG.SetActive (true);
			GamePlayScript.Instence.isFill = true;
		}
	}
	void OnTriggerStay (Collider other) {
		if (other.tag == "Parking") {
			if (GamePlayScript.Instence.FillImg.fillAmount < 1) {
				// The bar grows by 0.005 per physics step while the car stays inside, so an empty
				// bar needs 200 steps to reach 1.
				GamePlayScript.Instence.FillImg.fillAmount += 0.005f;
			} else {
				GamePlayScript.Instence.isComplete = true;
				GamePlayScript.Instence.FillBG.SetActive (false);
				GamePlayScript.Instence.FillImg.fillAmount = 0f;
			}
		}
	}
	void OnTriggerExit (Collider other) {
		if (other.tag == "Parking") {
			GamePlayScript.Instence.isFill = false;
		}
	}
}
