/*
 * Controls a pile of ThrowableController pieces. hit disables the pile's colliders, knocks every
 * piece, and plays a sound chosen by pile type. It may also reveal a PowerUpItem reward, adds
 * coins and plays the effects. Update then fades the pieces until one of them reports full
 * transparency, and initialize restores everything so the pile can be reused.
 */
using UnityEngine;

public class ThrowableObjectCollectionController : MonoBehaviour {

	public Collider generalCollider;
	public ParticleSystem coinFX;
	public Shader shaderNormal;
	public Shader shaderTransparent;
	public ParticleSystem fum;
	public bool alwaysReward = false;

	private ThrowableController[] cc;
	private GameObject rewardInstance;
	private bool fadingOut;
	private float rewardChance = 0.02f;
	private PowerUpItem reward;
	private TYPE type;
	public enum TYPE{
		BOX,
		CONO,
		RUBBISH
	}

	// Use this for initialization
	void Start () {
		cc = GetComponentsInChildren<ThrowableController>();
		reward = gameObject.GetComponentInChildren<PowerUpItem>();
		// The type comes from the exact GameObject name; any other name leaves the enum default,
		// BOX.
		if(gameObject.name=="boxCollection"){
			type = TYPE.BOX;
		}else if(gameObject.name=="ConoColection"){
			type = TYPE.CONO;
		}else if(gameObject.name=="RubbishCollection"){
			type = TYPE.RUBBISH;
		}
	}

	public void initialize(){
		coinFX.Clear();
		coinFX.Stop();
		// The reward is activated just long enough for its initialize to run, then hidden again.
		reward.gameObject.SetActive(true);
		reward.initialize();
		reward.gameObject.SetActive(false);
		collider.enabled = true;
		generalCollider.enabled = true;
		fadingOut = false;
		if(fum){
			fum.Clear();
			fum.Stop();
		}
		for(int i =0;i<cc.Length;i++){
			cc[i].initialize();
		}
	}
	
	// Update is called once per frame
	void Update () {
		if(fadingOut){
			for(int i =0;i<cc.Length;i++){
				if(cc[i].fadeOutStep()){
					// Fading stops once any piece reaches zero; the loop still steps the remaining
					// pieces in that frame.
					fadingOut = false;
				}
			}
		}
	}

	public void hit(bool xut){
		if(type == TYPE.BOX){
			GlobalData.audioManager.PlayOnce("Rebote_pelota_caja_carton",1f);
		}else if(type == TYPE.CONO){
			GlobalData.audioManager.PlayOnce("Rebote_conos",1f);
		}else if(type == TYPE.RUBBISH){
			GlobalData.audioManager.PlayOnce("rebote_cubos_basura",1f);
		}
		collider.enabled = false;
		generalCollider.enabled = false;
		for(int i =0;i<cc.Length;i++){
			cc[i].hit();
		}
		if(fum){
			fum.Play();
		}
		fadingOut = true;
		// There is a 2% chance, or a certain one with alwaysReward, and the reward appears only if
		// xut is also true.
		if(Random.Range(0f,1f) <= rewardChance || alwaysReward){
			if(xut){
				mobileIntegration.trackEvent("InGame Eventos", "SurpriseBall", "Eventos-SurpriseBall-BloqueRoto",0);
				reward.gameObject.SetActive(true);
			}
		}
		// Example: the base is 5 coins, doubled to 10 while POWER_2XCOIN is active, then
		// multiplied by doubleCoinsMult, so a value of 2 gives 20.
		GlobalData.coins += 5 * (GlobalData.powersActive[GlobalData.POWER_2XCOIN] == 1? 2 : 1) * GlobalData.doubleCoinsMult;
		coinFX.Play();
	}
}
