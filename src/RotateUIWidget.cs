using UnityEngine;

public class RotateUIWidget : MonoBehaviour 
{
	public float speed=-120f;



	// Update is called once per frame
	void Update () 
	{
		// Degrees per second around local z. The default turns 120 degrees a second in the
		// negative direction.
		transform.Rotate (0f, 0f, Time.deltaTime*speed, Space.Self);
	}
}
