// Stand-in for the vehicle controller package (RCC_*), which is not here: the car's engine switch
// and the steering settings that the game sets.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour {
	public bool engineRunning;
	public void KillOrStartEngine () {
		engineRunning = !engineRunning;
	}
}

public class RCC_Settings {
	public static RCC_Settings instance = new RCC_Settings ();
	public bool useAccelerometerForSteering, useSteeringWheelForSteering;
}
