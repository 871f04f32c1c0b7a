// Stand-in for NGUI's UICamera: the UI event source. In NGUI it raycasts touches into the UI and
// sends OnPress/OnClick to the object hit; here the host does the touching and calls Click (or sets
// lastHit and sends the messages itself). lastHit is the object last clicked, as the game reads it.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public class MouseOrTouch {
		public Vector2 pos, delta, totalDelta;
		public GameObject current, pressed;
	}

	public static UICamera current;
	public static RaycastHit lastHit;
	public static MouseOrTouch currentTouch;
	public static int currentTouchID = -1;
	public static GameObject hoveredObject;

	/// <summary>Sends a UI event to an active object, as NGUI does.</summary>
	public static void Notify(GameObject go, string funcName, object obj) {
		if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>A tap on go: lastHit and currentTouch name it, then it gets OnPress(true), OnPress(false) and OnClick.</summary>
	public static void Click(GameObject go) {
		if (go == null || !go.activeInHierarchy) return;
		lastHit = new RaycastHit { collider = go.GetComponent<Collider>(), point = go.transform.position };
		hoveredObject = go;
		currentTouchID = 0;
		currentTouch = new MouseOrTouch { current = go, pressed = go };
		Notify(go, "OnPress", true);
		Notify(go, "OnPress", false);
		Notify(go, "OnClick", null);
		currentTouch = null;
		currentTouchID = -1;
	}
}
