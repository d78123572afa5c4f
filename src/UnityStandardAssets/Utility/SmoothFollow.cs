using UnityEngine;

namespace UnityStandardAssets.Utility
{
	/// <summary>
	/// Keeps the camera a fixed distance behind and above the target, easing toward the target's
	/// heading and height rather than snapping to them.
	/// </summary>
	public class SmoothFollow : MonoBehaviour
	{
		[SerializeField] private Transform target;
		/// <summary>
		/// Each damping value times Time.deltaTime is the lerp factor, so 0 never moves the camera
		/// that way and larger values catch up faster.
		/// </summary>
		[SerializeField] private float rotationDamping ;
		[SerializeField] private float heightDamping ;
		[SerializeField] private float distance = 10.0f;
		[SerializeField] private float height = 5.0f;

		// Use this for initialization
		private void Start()
		{
		}

		// Update is called once per frame
		private void LateUpdate()
		{
			// Early out if we don't have a target
			if (!target)
				return;

			// Calculate the current rotation angles
			var wantedRotationAngle = target.eulerAngles.y;
			var wantedHeight = target.position.y + height;

			var currentRotationAngle = transform.eulerAngles.y;
			var currentHeight = transform.position.y;

			// Damp the rotation around the y-axis
			currentRotationAngle = Mathf.LerpAngle (currentRotationAngle, wantedRotationAngle, rotationDamping*Time.deltaTime);

			// Damp the height
			currentHeight = Mathf.Lerp (currentHeight, wantedHeight, heightDamping*Time.deltaTime);

			// Convert the angle into a rotation
			var currentRotation = Quaternion.Euler (0, currentRotationAngle, 0);

			// Set the position of the camera on the x-z plane to:
			// distance meters behind the target
			transform.position = target.position;
			// Only the damped yaw sets the offset, so the target's pitch and roll never tilt the
			// camera. With distance 10, the camera sits 10 m behind along that heading.
			transform.position -= currentRotation * Vector3.forward * distance;

			// Set the height of the camera
			transform.position = new Vector3(transform.position.x,currentHeight,transform.position.z);

			// Always look at the target
			transform.LookAt (target);
		}
	}
}
