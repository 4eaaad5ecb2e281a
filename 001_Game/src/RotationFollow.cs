/*
 * Each frame, takes the target's local rotation change since the previous frame and applies 90
 * percent of it to this object's local rotation. Awake records the first baseline.
 */
using UnityEngine;

public class RotationFollow : MonoBehaviour
{

	public GameObject RotationTarget;
	private Quaternion lastRotation;


	void Awake () {
		lastRotation = RotationTarget.transform.localRotation;
	}

	void Update () {
		var change = Quaternion.Inverse(lastRotation) * RotationTarget.transform.localRotation;
		lastRotation = RotationTarget.transform.localRotation;
		transform.localRotation = Quaternion.Lerp(transform.localRotation, transform.localRotation * change, 0.9f);
	}
}
