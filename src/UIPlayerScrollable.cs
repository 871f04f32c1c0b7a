/*
 * Only exposes a background sprite field; it has no behaviour.
 */
using UnityEngine;

public class UIPlayerScrollable : MonoBehaviour {

    public UISprite m_bg;

}
