/*
 * Moves a rival toward a destination, or along the player's lane, once its trigger fires, and
 * switches it into a tackle when impact is under 1.5 seconds away. initialize resets the per-use
 * state. Update counts down the wait and then runs, and on each running frame it copies the
 * animator's colHeight and colliderY values onto the capsule, so the collider follows the tackle
 * pose.
 */
using UnityEngine;

public class RivalController : ObjectController 
{

	public string startingAnim="idle";


	private Animator anim;
	private CapsuleCollider capsule;

	private float originalCapsuleHeight;
	private Vector3 originalCapsuleCenter;

	private bool isTackling;


	public AudioClip runAudio;
	public AudioClip [] tackleAudio;
	private bool onetimeTackeSound;


	public override void Awake()
	{
		base.Awake();

		anim=gameObject.GetComponent<Animator>();

		capsule =gameObject.GetComponent<CapsuleCollider>();

		// The original capsule size is kept so initialize can undo the animation-driven changes
		// when the rival is reused.
		originalCapsuleHeight=capsule.height;
		originalCapsuleCenter=capsule.center;
	}

	private void PlayDefaultAnim()
	{
		anim.Play(startingAnim);

	}

	public override void initialize()
	{
		base.initialize();

		onetimeTackeSound=false;
		isTackling=false;
		
		
		capsule.height=originalCapsuleHeight;
		capsule.center=originalCapsuleCenter;


		// A random delay of up to 0.7 seconds passes before the idle clip plays.
		Invoke("PlayDefaultAnim",Random.Range(0f,0.7f));
	}

	// Update is called once per frame
	void Update () 
	{
		if (this.triggerActivated==false)
			return;
		
		
		Vector3 pos=transform.position;
		
		
		if (wait)
		{
			waitTime-= Time.deltaTime;
			if (waitTime<0)
			{
				running=true;
				wait=false;

				PlayRun();
			}
		}
		
		if (running)
		{
			pos+=(vSpeed*Time.deltaTime);


			//when has a destiny
			if(haveDestiny)
			{
				//If the time is up let's stop !
				if (secondsUntilStop<=0)
				{
					// When the timer runs out the rival snaps to destiny and stops running, which
					// also ends the capsule syncing below.
					pos=destiny;
					running=false;
				}
				else
				{
					secondsUntilStop-=Time.deltaTime;
				}

					//is tackling?
					float secondsUntilHit=(destiny-transform.position).magnitude/vSpeed.magnitude;
				
				
				// Time to impact is distance over speed: 6 units away at speed 5 gives 1.2
				// seconds, which is under 1.5, so the tackle starts. The distance uses the
				// position before this frame's move.
				if (secondsUntilHit<1.5f)
				{
					// The state check stops the trigger from being set again on every frame while
					// the tackle plays; onetimeTackeSound limits the sound to once per run.
					if (!anim.GetCurrentAnimatorStateInfo(0).IsName("tackle"))
					{
						if (!onetimeTackeSound)
						{
							PlayTackle();
						}
						
						anim.SetTrigger("tackle");
						isTackling=true;
						
					}
					
				}
			}
			//doesn't have a destiny
			else
			{

				// Without a destination, only the z gap to the player and the z speed count.
				float secondsUntilHit=(GlobalData.player.transform.position.z-transform.position.z)/vSpeed.z;
				
				
				if (secondsUntilHit<1.5f)
				{
					if (!anim.GetCurrentAnimatorStateInfo(0).IsName("tackle"))
					{
						if (!onetimeTackeSound)
						{
							PlayTackle();
						}

						anim.SetTrigger("tackle");
						isTackling=true;
						
					}
					
				}
				
			}
					//sync animation capsule
					updateCapsuleBoundsWithAnimation();
		}
		
		
		transform.position=pos;

		
	}

	private void PlayTackle()
	{
		AudioSource auSc=gameObject.GetComponent<AudioSource>();

		auSc.clip=tackleAudio[Random.Range(0,tackleAudio.Length)];
		auSc.loop=false;

		auSc.Play();

		onetimeTackeSound=true;
	}

	private void PlayRun()
	{
		AudioSource auSc=gameObject.GetComponent<AudioSource>();
		auSc.clip=runAudio;
		auSc.loop=true;
		auSc.Play();
	}




	public bool getIsTackling()
	{
		return isTackling;
	}



	public override void startRun()
	{
		base.startRun();

		// Re-arms the tackle sound for this run.
		onetimeTackeSound=false;
		anim.SetTrigger("run");
		
	}
	
	
	private void updateCapsuleBoundsWithAnimation()
	{
		if(capsule !=null)
		{
			float height = anim.GetFloat("colHeight");
			float y = anim.GetFloat("colliderY");
			
			capsule.height=height;
			Vector3 cCenter=capsule.center;
			cCenter.y=y;
			capsule.center=cCenter;
		}
	}


	//Animations callbacks

	private void onTackleMid()
	{
		
	}

	private void onTackleFinished()
	{
		
	}
}
