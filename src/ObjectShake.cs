/*
 * Shakes an object briefly around the pose it had when Shake was called, with the offset shrinking
 * each frame until it stops.
 */
using UnityEngine;

public class ObjectShake : MonoBehaviour
{
	private Vector3 originPosition;
	private Quaternion originRotation;
	public float shake_decay;
	public float shake_intensity;

	void Update () {
		if (shake_intensity > 0){
			// Each frame the position moves up to intensity units from the origin, and each
			// rotation component moves by up to a fifth of it. Decay is applied per frame, not per
			// second, so a decay of 0.005 ends a shake that started at 0.025 after about five
			// frames.
			transform.position = originPosition + Random.insideUnitSphere * shake_intensity;
			transform.rotation = new Quaternion(	originRotation.x + Random.Range (-shake_intensity, shake_intensity) * .2f,
			                                    originRotation.y + Random.Range (-shake_intensity, shake_intensity) * .2f,
			                                    originRotation.z + Random.Range (-shake_intensity, shake_intensity) * .2f,
			                                    originRotation.w + Random.Range (-shake_intensity, shake_intensity) * .2f);
			// The shake stops once intensity drops to zero or below, back at the captured pose.
			// If shake_decay is 0, it never stops.
			shake_intensity -= shake_decay;
			if (shake_intensity <= 0){
				transform.position = originPosition;
				transform.rotation = originRotation;
			}
		}
	}

	/// <summary>
	/// Calling this mid-shake captures the current, already jittered pose as the new origin.
	/// </summary>
	public void Shake(){
		originPosition = transform.position;
		originRotation = transform.rotation;
		shake_intensity = .025f;
	}
}
