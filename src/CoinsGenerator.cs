using UnityEngine;

/// <summary>
/// Lays one coin pattern of a bloc with pooled CoinControllers.
/// </summary>
public class CoinsGenerator : MonoBehaviour {

	public enum TYPE {
		STRAIGHT,
		DIAGONAL,
		JUMP_WITH_DY
	}

	public TYPE type = TYPE.STRAIGHT;
	public int numCoins = 0;

	public int GetNumCoins() {
		return numCoins;
	}

	/// <summary>
	/// Places the pattern's coins for the bloc's new run through it.
	/// </summary>
	public void CaculateCoin() {
	}

	public void ResetRotation() {
	}
}
