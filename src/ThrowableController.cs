/*
 * Drives one piece of a throwable pile. Until it is hit, the piece stays kinematic, has no
 * collider and holds its start pose. On hit it switches to a transparent grey shader, gets physics
 * and is pushed forward and down. Repeated fadeOutStep calls then fade it out.
 */
using UnityEngine;

public class ThrowableController : MonoBehaviour {

	public Shader normalShader;
	public Shader transpShader;

	private Collider ccCollider;
	private Collider capsuleCollider;
	private Quaternion originalRot;
	private Vector3 originalPos;

	// Use this for initialization
	void Start () {
		capsuleCollider = GlobalData.player.GetComponent<CapsuleCollider>();
		ccCollider = GlobalData.player.GetComponent<CharacterController>().collider;
		originalRot = transform.rotation;
		// The local position and world rotation are saved so initialize can put the piece back
		// when the pile is reused.
		originalPos = transform.localPosition;

		initialize();
	}

	public void initialize(){
		collider.enabled = false;
		ignorePlayer(false);
		transform.localPosition = originalPos;
		transform.rotation = originalRot;
		rigidbody.isKinematic = true;
		renderer.material.shader = normalShader;
	}
	
	// Update is called once per frame
	void Update () {
		// The material's _QOffset is refreshed every frame from GlobalData.curvedControls.
		renderer.material.SetVector("_QOffset",GlobalData.curvedControls.getOffset());
	}

	void ignorePlayer(bool value){
		if(value){
			gameObject.layer = 16;
		}else{
			gameObject.layer = 14;
		}
	}

	public void hit(){
		renderer.material.shader = transpShader;
		renderer.material.SetFloat("_Alpha",0.9f);
		renderer.material.color = Color.grey;
		collider.enabled = true;
		rigidbody.isKinematic = false;
		// A single impulse along world axes, 500 forward and 100 down.
		rigidbody.AddForce(Vector3.forward*500 - Vector3.up*100);
		ignorePlayer(true);
	}

	public bool fadeOutStep(){
		float currAlpha = renderer.material.GetFloat("_Alpha");
		// Alpha drops by 0.5 per second, so from the 0.9 set in hit it reaches zero after about
		// 1.8 s.
		currAlpha -= 0.5f * Time.deltaTime;
		// Returns true only on the step where alpha would go negative; the value is clamped to 0
		// first.
		if(currAlpha < 0){
			currAlpha = 0;
			renderer.material.SetFloat("_Alpha",currAlpha);
			return true;
		}else{
			renderer.material.SetFloat("_Alpha",currAlpha);
			return false;
		}
	}
}
