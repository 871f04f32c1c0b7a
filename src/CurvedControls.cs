using UnityEngine;

/// <summary>
/// The world-curving offset the shaders read as _QOffset. During a power shot the vertical curve
/// moves to yOffsetShoot, and eases back to the normal curve afterwards.
/// </summary>
public class CurvedControls : MonoBehaviour {

	public bool yCurvingShoot = false;
	public bool yCurvingNormalShoot = false;

	public Vector4 normalOffset = Vector4.zero;
	public float yOffsetShoot = 0.0f;
	public float curvingSpeed = 2.0f;

	private Vector4 offset;

	public void init() {
		yCurvingShoot = false;
		yCurvingNormalShoot = false;
		offset = normalOffset;
	}

	public Vector4 getOffset() {
		return offset;
	}

	void Update() {
		if (yCurvingShoot) {
			offset.y = Mathf.Lerp(offset.y, normalOffset.y + yOffsetShoot, curvingSpeed * Time.deltaTime);
		} else if (yCurvingNormalShoot) {
			offset.y = Mathf.Lerp(offset.y, normalOffset.y, curvingSpeed * Time.deltaTime);
			if (Mathf.Abs(offset.y - normalOffset.y) < 0.001f) {
				offset.y = normalOffset.y;
				yCurvingNormalShoot = false;
			}
		}
	}
}
