/*
 * Switches a character instance, in edit mode too, to the entry in data.characters whose presetNum
 * equals preset. The entry's model enum indexes both skinnedMeshRenderers and avatars, so those
 * arrays must follow the MODEL order. SetCurrentPreset first calls Release and then shows only the
 * chosen model, moves the ball onto its ball bone and loads the style texture from Resources.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class CharacterCustomizer : MonoBehaviour {
	[Space(10)]
	[Header("Reference variables. NEEDED! BE SURE THEY ARE CORRECT FOR EACH INSTANCE")]
	public CharactersData data;
	public Transform ball;
	public Animator animator;
	public MeshRenderer hairRenderer;
	public SkinnedMeshRenderer[] skinnedMeshRenderers;
	public Avatar[] avatars;
	public bool isCreating;

	[Header("Character Preset")]
	public string name = string.Empty;
	[Range(1, 4)]
	public int preset = 1;
	/// <summary>
	/// Index into the chosen character's styles; a value out of range throws in SetCurrentPreset.
	/// </summary>
	public int style = 0;

	public void SetCurrentPreset (bool unloadResourcesOnFinished = true) {
		if (data == null) { return; }
		Release();
		int index = -1;
		for (int i = 0; i < data.characters.Length; i++) {
			if (data.characters[i].presetNum == preset) {
				index = i;
				break;
			}
		}
		// With no match, everything stays hidden by Release.
		if (index < 0 || index >= data.characters.Length) {
			return;
		}
		// For example, model CHEERLEADER picks element 1.
		SkinnedMeshRenderer targetSkMeshRend = skinnedMeshRenderers[(int)data.characters[index].model];
		if (targetSkMeshRend == null) { return; }
		Transform newBallBone = targetSkMeshRend.transform.parent.FindChild("root/Bip_Soccerball");
		// Only the gameplay ball, named ball and tagged Ball, rewires the global bone references
		// and the shadow target; other instances just re-parent their ball.
		if (ball.name == "ball" && ball.tag == "Ball") {
			GlobalData.pc.ballBone = newBallBone;
			GlobalData.bc.ballBone = newBallBone;
			GlobalData.bc.parent = newBallBone;
			GlobalData.spineTR = targetSkMeshRend.transform.parent.FindChild("root/bipPelvis/bipSpine1");
			ShadowPositioner shp = GameObject.Find("ShadowPlayer").GetComponent<ShadowPositioner>();
			shp.target = GlobalData.spineTR;
			shp.targetRenderer = targetSkMeshRend;
		}
		ball.parent = newBallBone;
		ball.localPosition = new Vector3 (0, 0, 0);
		animator.avatar = avatars[(int)data.characters[index].model];
		for (int i = 0; i < skinnedMeshRenderers.Length; i++) {
			skinnedMeshRenderers[i].transform.parent.gameObject.SetActive(false);
		}
		targetSkMeshRend.transform.parent.gameObject.SetActive (true);
		CharactersData.Character.STYLE style = data.characters[index].styles[this.style];
		// Loads textures/players/<style.texture>; a missing file gives null and the model shows no
		// texture.
		Texture2D texture = Resources.Load ("textures/players/" + style.texture, typeof(Texture2D)) as Texture2D;
		targetSkMeshRend.enabled = true;
		targetSkMeshRend.material.mainTexture = null;
		targetSkMeshRend.material.mainTexture = texture;

		// Only the MARK model shows the hair renderer, using the same texture.
		if (data.characters[index].model == CharactersData.Character.MODEL.MARK) {
			hairRenderer.enabled = true;
			hairRenderer.material.mainTexture = texture;
		} else {
			hairRenderer.enabled = false;
			hairRenderer.material.mainTexture = null;
		}
		name = data.characters[index].name;
		// Lets a caller making several changes in a row skip the unload and do it once.
		if (unloadResourcesOnFinished) {
			Resources.UnloadUnusedAssets ();
		}
	}
	public void Release () {
		for (int i = 0; i < skinnedMeshRenderers.Length; i++) {
			skinnedMeshRenderers[i].enabled = false;
			skinnedMeshRenderers[i].material.mainTexture = null;
		}
		hairRenderer.enabled = false;
		hairRenderer.material.mainTexture = null;
	}
}
