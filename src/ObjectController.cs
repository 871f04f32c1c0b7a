/*
 * Holds shared motion state for objects that move from a remembered starting point, exposed as
 * protected fields and virtual methods for derived classes. Awake records the local position.
 * initialize moves the object back there and clears speed, destination and flags. setSpeed also
 * marks the trigger as activated.
 */
using UnityEngine;

public class ObjectController : MonoBehaviour {
	protected bool running;
	protected float waitTime;
	protected bool wait;
	protected Vector3 vSpeed;
	protected bool triggerActivated;
	protected Vector3 originalLocalPos;
	protected bool haveDestiny;
	protected Vector3 destiny;
	protected float secondsUntilStop;

	public virtual void Awake()
	{
		originalLocalPos = transform.localPosition;
		wait = false;
		haveDestiny = false;
		destiny = Vector3.zero;
		triggerActivated = false;
		running = false;
	}

	public virtual void initialize()
	{
		haveDestiny = false;
		destiny = Vector3.zero;
		vSpeed = Vector3.zero;
		transform.localPosition = originalLocalPos;
		wait = false;
		triggerActivated = false;
		running = false;
	}

	public virtual void setSecondsUntilStop(float value)
	{
		secondsUntilStop = value;
	}

	public virtual void setSpeed(Vector3 newSpeed)
	{
		vSpeed = newSpeed;
		triggerActivated = true;
	}

	public virtual void startRun()
	{
		running = true;
		wait = false;
	}

	public virtual void setDestiny(Vector3 dest)
	{
		destiny = dest;
		haveDestiny = true;
	}
}
