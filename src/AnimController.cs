/*
 * Wraps the GameObject's Animator so callers can fire triggers, play states and read animator
 * parameters by name. SetTrigger spreads some moves over interchangeable variant triggers chosen
 * at random. isCurrentAnimation treats those variants as one move, so callers check by the base
 * name. ResetAllTriggers clears every trigger name it lists, variants included, so a trigger left
 * pending is not consumed later.
 */
using UnityEngine;

public class AnimController : MonoBehaviour {
    public Animator anim;
    void Awake()
    {
        // Replaces any Animator assigned in the Inspector with the one on this GameObject; if
        // there is none, anim is null and the guarded methods return without effect.
        anim = GetComponent<Animator>();
    }
	
	void OnBounceBallIntro()
	{
	}

	void OnBounceBallIntroShoot()
	{
		
	}
		
	public void SetTrigger(string name)
	{
		if (anim == null) return;

		//randomizeTrigger

		if (name == "moveleft")
		{
			// Random.Range with int bounds excludes the upper bound, so this yields 0 or 1 and
			// each variant has a one-in-two chance.
			if(Random.Range(0,2) == 0)
				anim.SetTrigger("moveleft");
			else
				anim.SetTrigger("moveleft2");
		}
		else
		if (name == "moveright")
		{
			if(Random.Range(0,2) == 0)
				anim.SetTrigger("moveright");
			else
				anim.SetTrigger("moveright2");
		}
		else
		if (name == "jump")
		{
			// With the ball held, jump3 fires half the time and jump and jump2 a quarter each;
			// without it, jump and jump2 split evenly.
			if(GlobalData.bc.hasBall() && Random.Range(0,2) == 0)
				anim.SetTrigger("jump3");
			else
			if(Random.Range(0,2) == 0)
				anim.SetTrigger("jump");
			else
				anim.SetTrigger("jump2");
		}
		else
		if(name == "failfront")
		{
			if(Random.Range(0,2) == 0)
				anim.SetTrigger("failfront");
			else
				anim.SetTrigger("failfront2");
		}
		else
		anim.SetTrigger(name); 
		
	
		

	}

	public void SetAnimation(string name)
	{
		if (anim == null) return;	
     	anim.Play(name);	
	}

	public void SetAnimationWithParams(string name, int layer, float time)
	{
		if (anim == null) return;
		anim.Play(name,layer,time);
	}

        public void ResetTrigger(string name, string name2 = "", string name3 = "")
	{
		if (anim == null) return;
		anim.ResetTrigger(name);
		// Optional names default to empty and are skipped, so one call clears one to three
		// triggers.
		if (name2 != string.Empty) anim.ResetTrigger(name2);
		if (name3 != string.Empty) anim.ResetTrigger(name3);
	}	
	
        public bool hasAnimationFinished(string name)
	{
		// Returns true whenever layer 0 is not in that state, which includes before the state has
		// begun and while a transition into it is still running.
		return  (!anim.GetCurrentAnimatorStateInfo(0).IsName(name));
				
	}

	public bool isCurrentAnimation(string name)
	{
		// Base names cover their variants, so "failfront" also matches failfronttrip, which
		// SetTrigger only fires when asked for by that exact name; any other name is checked
		// exactly on layer 0.
		if(name == "moveleft")
			return anim.GetCurrentAnimatorStateInfo(0).IsName("moveleft") || anim.GetCurrentAnimatorStateInfo(0).IsName("moveleft2");
		else if(name == "moveright")
			return (anim.GetCurrentAnimatorStateInfo(0).IsName("moveright") || anim.GetCurrentAnimatorStateInfo(0).IsName("moveright2"));
		else if(name == "failfront")
			return (anim.GetCurrentAnimatorStateInfo(0).IsName("failfront") || anim.GetCurrentAnimatorStateInfo(0).IsName("failfront2") || anim.GetCurrentAnimatorStateInfo(0).IsName("failfronttrip"));
		else if(name == "jump")
			return (anim.GetCurrentAnimatorStateInfo(0).IsName("jump") || anim.GetCurrentAnimatorStateInfo(0).IsName("jump2") || anim.GetCurrentAnimatorStateInfo(0).IsName("jump3"));
		else	
			return  anim.GetCurrentAnimatorStateInfo(0).IsName(name);

	}

        public void ResetAllTriggers()
        {
                if (anim == null) return;
                anim.ResetTrigger("jump");
                anim.ResetTrigger("powershot");
                anim.ResetTrigger("falling");
                anim.ResetTrigger("fallground");
                anim.ResetTrigger("run");
                anim.ResetTrigger("tackle");
		        anim.ResetTrigger("shoot");
    		    	anim.ResetTrigger("startrun");     
                anim.ResetTrigger("mistakeright");
                anim.ResetTrigger("mistakeleft");
                anim.ResetTrigger("receiveball");
                anim.ResetTrigger("failfront"); 
                anim.ResetTrigger("failleft");  
                anim.ResetTrigger("failright");   
                anim.ResetTrigger("moveleft");   
                anim.ResetTrigger("moveright");   
                anim.ResetTrigger("moveleft2");   
                anim.ResetTrigger("moveright2");  
                anim.ResetTrigger("jump2"); 
                anim.ResetTrigger("failfront2"); 
                anim.ResetTrigger("mistakefront"); 
                anim.ResetTrigger("failfronttrip");
                anim.ResetTrigger("jump3"); 
                anim.ResetTrigger("startidle");
                anim.ResetTrigger("penalty");
                anim.ResetTrigger("penaltyshootfinal");
                anim.ResetTrigger("celebration");
        }


	public bool isInTransition()
	{
		return anim.IsInTransition(0);
	}

        public float getColliderHeight()
        {
                return anim.GetFloat("colHeight");

        }

        public void SetSpeedforRunAnim(float speed)
	{
		anim.SetFloat("runSpeed",speed);
	}

	public Vector3 getCollider()
	{
		// x stays 0; y and z come from the colliderY and colliderZ animator floats.
		Vector3 col = Vector3.zero;
		col.z = anim.GetFloat("colliderZ");
		col.y = anim.GetFloat("colliderY");
		return col;
	}

	public void setSpeed(float value)
	{
		// Scales playback of the whole Animator, unlike SetSpeedforRunAnim, which only sets the
		// runSpeed parameter.
		anim.speed = value;
	}
}
