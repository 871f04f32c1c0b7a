using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Static pool of the visuals that StaticObjectPlacer markers show. An object is free while it is
/// inactive; the placer returns it by deactivating it.
/// </summary>
public class StaticObjectManager {

	private static Dictionary<StaticObjectPlacer.OBJECT, List<GameObject>> pool = new Dictionary<StaticObjectPlacer.OBJECT, List<GameObject>>();

	/// <summary>
	/// Adds an object to the pool of its type, inactive.
	/// </summary>
	public static void AddStaticObject(StaticObjectPlacer.OBJECT type, GameObject go) {
		if (!pool.ContainsKey(type))
			pool[type] = new List<GameObject>();
		go.SetActive(false);
		pool[type].Add(go);
	}

	/// <summary>
	/// Returns a free object of the type, activated, or null when the pool has none.
	/// </summary>
	public static GameObject GetStaticObject(StaticObjectPlacer.OBJECT type) {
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
	/// Gives every coin object back to the pool, so the coin markers place them again.
	/// </summary>
	public static void ResetCoins() {
		List<GameObject> list;
		if (!pool.TryGetValue(StaticObjectPlacer.OBJECT.COIN, out list))
			return;
		for (int i = 0; i < list.Count; i++) {
			if (list[i] != null)
				list[i].SetActive(false);
		}
	}
}
