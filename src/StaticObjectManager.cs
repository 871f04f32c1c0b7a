using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static pool of the visuals that StaticObjectPlacer markers show and of the coins the coin
/// generators lay. The scene keeps them under "StaticObjects", one child per OBJECT type named
/// after it. An object is free while it is inactive; its user returns it by deactivating it.
/// </summary>
public class StaticObjectManager {

	private static Dictionary<StaticObjectPlacer.OBJECT, List<GameObject>> pool = null;

	private static void Load() {
		pool = new Dictionary<StaticObjectPlacer.OBJECT, List<GameObject>>();
		GameObject root = GameObject.Find("StaticObjects");
		if (root == null) {
			Debug.Log("Error, StaticObjects not found");
			return;
		}
		foreach (Transform folder in root.transform) {
			StaticObjectPlacer.OBJECT type = (StaticObjectPlacer.OBJECT)System.Enum.Parse(typeof(StaticObjectPlacer.OBJECT), folder.name);
			pool[type] = new List<GameObject>();
			foreach (Transform child in folder) {
				child.gameObject.SetActive(false);
				pool[type].Add(child.gameObject);
			}
		}
	}

	/// <summary>
	/// Returns a free object of the type, activated, or null when the pool has none.
	/// </summary>
	public static GameObject GetStaticObject(StaticObjectPlacer.OBJECT type) {
		if (pool == null) Load();
		List<GameObject> list;
		if (!pool.TryGetValue(type, out list))
			return null;
		for (int i = 0; i < list.Count; i++) {
			if (list[i] != null && !list[i].activeSelf) {
				list[i].SetActive(true);
				return list[i];
			}
		}
		return null;
	}

	/// <summary>
	/// Gives every coin back to the pool, so the generators lay them again.
	/// </summary>
	public static void ResetCoins() {
		if (pool == null) Load();
		List<GameObject> list;
		if (!pool.TryGetValue(StaticObjectPlacer.OBJECT.COIN, out list))
			return;
		for (int i = 0; i < list.Count; i++) {
			if (list[i] != null) {
				list[i].transform.localPosition = Vector3.zero;
				list[i].SetActive(false);
			}
		}
	}
}
