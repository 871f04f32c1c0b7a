/*
 * Drives the penalty goalkeeper: init activates one of three animated keeper models for the
 * current penalty, changeStatus plays the idle or dive animation, and Update then slides the
 * active model sideways toward a dive target after a short delay. Start builds four sets of
 * waypoint paths from authored child transforms, which getRandomPath hands out at random. init
 * relies on originalPosition, which Start sets, and Update reads the status and timeToMoveSave
 * that changeStatus writes.
 */
using UnityEngine;
using System;

public class GKController : MonoBehaviour 
{
    /// <summary>
    /// Keeper setup per penalty, indexed by init as penalty number minus one; model picks which
    /// Animator object is shown.
    /// </summary>
    [Serializable]
    public class KeeperData
    {
        public string name;
        public MODEL model;

        public enum MODEL
        {
            GORRA = 0,
            NO_GORRA,
            CALB
        }
    }
	
    public enum STATE
    {
        IDLE=0,
        SAVING_LEFT, 
        SAVING_RIGHT
    }

    public Transform[] goal_e;
    public Transform[] goal_d;
    public Transform[] parada_e;
    public Transform[] parada_d;
	public Animator animGorra;
	public Animator animNoGorra;
    public Animator animCalb;
    public Animator anim;

	public Material mainMaterial;	
	public KeeperData[] keeperData;
	public Camera cameraPenaltyGK;
	
    STATE status;
    /// <summary>
    /// Dive targets on x, set by init: saveRX two units below this transform's x, saveLX two above.
    /// </summary>
    float saveRX, saveLX;

    /// <summary>
    /// Time.time from which Update starts sliding the model; set on each dive by changeStatus.
    /// </summary>
    float timeToMoveSave;
	
	Vector3 originalPosition;
    /// <summary>
    /// Waypoint arrays built in Start; entry i holds the children of the i-th root in the matching
    /// inspector array, ordered by the number in each child's name.
    /// </summary>
    Transform[][] paths_goal_d;
    Transform[][] paths_goal_e;
    Transform[][] paths_fail_d;
    Transform[][] paths_fail_e;

    void Start()
    {
		originalPosition = new Vector3(0f, 0f, 5f);
		
        anim = gameObject.GetComponent<Animator>();
        
        paths_goal_d = new Transform[goal_d.Length][];
        paths_goal_e = new Transform[goal_e.Length][];
        paths_fail_d = new Transform[parada_d.Length][];
        paths_fail_e = new Transform[parada_e.Length][];
        
        //Fill paths
        for (int i = 0; i < goal_e.Length; i++)
        {
            paths_goal_e[i] = new Transform[goal_e[i].childCount];
            for (int j = 0; j < goal_e[i].childCount; j++)
            {
                Transform aux = goal_e[i].GetChild(j);
                // A child's name, not its sibling order, fixes its slot, so children must be named
                // 0 to childCount-1; any other name throws while parsing or indexing.
                paths_goal_e[i][int.Parse(aux.name)] = aux;
            }
        }
        for (int i = 0; i < goal_d.Length; i++)
        {
            paths_goal_d[i] = new Transform[goal_d[i].childCount];
            for (int j = 0; j < goal_d[i].childCount; j++)
            {
                Transform aux = goal_d[i].GetChild(j);
                paths_goal_d[i][int.Parse(aux.name)] = aux;
            }
        }
        for (int i = 0; i < parada_e.Length; i++)
        {
            paths_fail_e[i] = new Transform[parada_e[i].childCount];
            for (int j = 0; j < parada_e[i].childCount; j++)
            {
                Transform aux = parada_e[i].GetChild(j);
                paths_fail_e[i][int.Parse(aux.name)] = aux;
            }
        }
        for (int i = 0; i < parada_d.Length; i++)
        {
            paths_fail_d[i] = new Transform[parada_d[i].childCount];
            for (int j = 0; j < parada_d[i].childCount; j++)
            {
                Transform aux = parada_d[i].GetChild(j);
                paths_fail_d[i][int.Parse(aux.name)] = aux;
            }
        }
    }

    public void init()
    {
        // penaltyNum 1 maps to keeperData[0]; anything out of range falls back to the first entry,
        // e.g. penaltyNum 0 gives -1, then 0.
        int keeperid = GlobalData.penaltyNum - 1;

        if (keeperid < 0 || keeperid >= keeperData.Length)
            keeperid = 0;

        if (keeperData[keeperid].model == KeeperData.MODEL.GORRA)
        {
            animGorra.gameObject.SetActive(true);
            animNoGorra.gameObject.SetActive(false);
            animCalb.gameObject.SetActive(false);
            anim = animGorra;
        }
        else if (keeperData[keeperid].model == KeeperData.MODEL.NO_GORRA)
        {
            animNoGorra.gameObject.SetActive(true);
            animGorra.gameObject.SetActive(false);
            animCalb.gameObject.SetActive(false);
            anim = animNoGorra;
        }
		else if (keeperData[keeperid].model == KeeperData.MODEL.CALB)
        {
            animNoGorra.gameObject.SetActive(false);
            animGorra.gameObject.SetActive(false);
            animCalb.gameObject.SetActive(true);
            anim = animCalb;
		}

        // Resetting speed and the model's local position stops a previous dive's speed or offset
        // from carrying into this penalty.
        anim.speed = 1f;
		anim.transform.localPosition = originalPosition;
        // With this transform at x=10, saveRX is 8 and saveLX is 12.
        saveRX = this.transform.position.x - 2;
        saveLX = this.transform.position.x + 2;

        changeStatus(STATE.IDLE);
    }

    public void changeStatus(STATE newStatus)
    {
        status = newStatus;
        switch (status)
        {
            case STATE.IDLE:
            {
                if (anim != null)
                    anim.Play("idle");
                break;
            }
            case STATE.SAVING_LEFT:
            {
                // Save sounds are queued only when the shot will not score: parada_portero after
                // 1.1 s and fallar_goal_ooh after 2 s.
                if (!GlobalData.pc.getPenaltyWillScore())
                {
                    GlobalData.audioManager.PlayOnceDelayed("parada_portero", 1.1f, 1f);
                    GlobalData.audioManager.PlayOnceDelayed("fallar_goal_ooh", 2f, 1f);
                }

                if (anim != null)
                    anim.SetTrigger("saveleft");

                // Movement waits 0.35 s of animation time, so at speed 2 it begins 0.175 s after
                // the trigger.
                this.timeToMoveSave = Time.time + 0.35f / anim.speed;
                break;
            }
            case STATE.SAVING_RIGHT:
            {
                if (!GlobalData.pc.getPenaltyWillScore())
                {
                    GlobalData.audioManager.PlayOnceDelayed("parada_portero", 1.1f, 1f);
                    GlobalData.audioManager.PlayOnceDelayed("fallar_goal_ooh", 2f, 1f);
                }

                if (anim != null)
                    anim.SetTrigger("saveright");

                this.timeToMoveSave = Time.time + 0.35f / anim.speed;
                break;
            }
        }
    }
	
	public void SetAnimSpeed(float value)
	{
		if (this.anim == null)
			return;
		
		anim.speed = value;
	}

    /// <summary>
    /// 'e' or 'd' choose the side, goal chooses scoring paths over the parada ones; any other dir
    /// logs and returns null. The stored array itself is returned.
    /// </summary>
    public Transform[] getRandomPath(string dir, bool goal)
    {
        if (dir == "e" && goal == true)
            return paths_goal_e[UnityEngine.Random.Range(0, paths_goal_e.Length)];
        if (dir == "e" && goal == false)
            return paths_fail_e[UnityEngine.Random.Range(0, paths_fail_e.Length)];
        if (dir == "d" && goal == true)
            return paths_goal_d[UnityEngine.Random.Range(0, paths_goal_d.Length)];
        if (dir == "d" && goal == false)
            return paths_fail_d[UnityEngine.Random.Range(0, paths_fail_d.Length)];

        Debug.Log("Should not enter");
        return null;
    }

    void Update()
    {
        if (anim == null)
            return;
		
		Vector3 current = anim.transform.position;
        switch (status)
        {
        case STATE.IDLE:
            break;
        case STATE.SAVING_LEFT:
            if (Time.time >= timeToMoveSave)
            {
                // Each frame covers the fraction deltaTime*8*speed of the remaining gap, easing
                // in: at 60 fps and speed 1 about 13% per frame.
                current.x = Mathf.Lerp(current.x, saveLX, Time.deltaTime * 8f * anim.speed);
            }
            break;
        case STATE.SAVING_RIGHT:
            if (Time.time >= timeToMoveSave)
            {
                current.x = Mathf.Lerp(current.x, saveRX, Time.deltaTime * 8f * anim.speed);
            }
            break;
        }
		
		anim.transform.position = current;
    }
}
