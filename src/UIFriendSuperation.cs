/*
 * Slides a friend's score card between its start spot and a spot off to the right. Show and Hide
 * start a position tween and note its end time, and Update then runs OnTweenCompleted, which sets
 * visibility from the last action. Initialize must run first, while the card sits at its shown
 * spot.
 */
using UnityEngine;

public class UIFriendSuperation : MonoBehaviour
{
	public UILabel m_lScore;
	public UITexture m_tFace;

	private Vector3 m_v3OriginalPos;
	private Vector3 m_v3HiddenPos;
	private UISprite m_sWindow;
	
	private bool m_bVisible;
	private char action;
	private bool animating = false;

	private float timeEndAnim = -1f;

	public void OnTweenCompleted() {
		if(action == 's')m_bVisible = true;
		if(action == 'h')m_bVisible = false;
		animating = false;
		timeEndAnim = -1f;
	}

	private void Update() {
		// While idle, timeEndAnim is -1, so this also runs every frame and only re-applies the
		// last action's visibility.
		if(Time.time >= timeEndAnim) {
			OnTweenCompleted();
		}
	}

	public void Initialize() {
		animating = false;

		m_sWindow = gameObject.GetComponent<UISprite>();
		m_v3OriginalPos = m_sWindow.transform.localPosition;
		
		// The offset is the window width plus 25, so a window 200 wide moves 225 to the right.
		float desp = 20f + m_sWindow.width + 5f;
		
		m_v3HiddenPos = m_v3OriginalPos + (Vector3.right * desp);

		m_bVisible = false;
	}

	public void Show(float time) {
		action = 's';
		animating = true;
		TweenPosition.Begin(gameObject, time, m_v3OriginalPos);
		timeEndAnim = Time.time + time;
	}
	
	public void Hide(float time) {
		action = 'h';
		animating = true;
		TweenPosition.Begin(gameObject, time, m_v3HiddenPos);
		timeEndAnim = Time.time + time;
	}

	public void SetData(int score, Texture2D tex) {
		//set friend data
		m_lScore.text = LocaleManager.formatNumber(score);
		m_tFace.mainTexture = tex;
	}

	public void SetTexture(Texture2D tex) {
		m_tFace.mainTexture = tex;
	}

	public void SetScore(int score) {
		m_lScore.text = LocaleManager.formatNumber(score);
	}

	public bool GetVisible() {
		return m_bVisible;
	}

	public bool GetIsAnimating() {
		return animating;
	}
}
