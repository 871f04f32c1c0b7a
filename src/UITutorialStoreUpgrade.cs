/*
 * Runs a store tutorial step: Enable shows the overlay and arrow, sets the button text to the FREE
 * literal and starts a scroll, and Update then raises the scroll's local y from -50 by 300 units
 * per second until m_TrJump is above the store's world position.
 */
using UnityEngine;

public class UITutorialStoreUpgrade : MonoBehaviour {

    public GameObject bg1;

    public Transform m_TrScroll;

    public GameObject arrow;
    public Transform m_TrJump;

	public UILabel labelButton;

    private Vector3 localPos;
    
    private float targetscrolly;
    private bool active;

    public void Enable()
    {
        bg1.SetActive(true);
        arrow.SetActive(true);

        localPos = m_TrScroll.localPosition;
        localPos.y = -50f;

		if(labelButton != null)
			labelButton.text = LocaleManager.getLiteral("FREE");

		targetscrolly = 230.3359f;

		active = true;
    }

    public void Disable()
    {
        active = false;

        bg1.SetActive(false);
        arrow.SetActive(false);
        gameObject.SetActive(false);
    }

    void Update()
    {
        if (!active)
            return;

        localPos.y += 300f * Time.deltaTime;
		// The position is still written on the frame this check clears active.
		if((m_TrJump.position - GlobalData.ui.uiStore.transform.position).y>0)
        {
            active = false;
        }

        m_TrScroll.localPosition = localPos;
    }

}
