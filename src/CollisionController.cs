using UnityEngine;

/// <summary>
/// Obstacle hits and near misses for the player. Sits on "Player" beside PlayerController.
/// </summary>
public class CollisionController : MonoBehaviour {

	/// <summary>
	/// Adds one to the near-miss count (GlobalData.almostAcum).
	/// </summary>
	public void AcumPlusPlus() {
		GlobalData.almostAcum++;
	}
}
