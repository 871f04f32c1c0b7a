using UnityEngine;

/// <summary>
/// Lays one coin pattern of a bloc with pooled CoinControllers, starting at this transform and
/// running forward: a straight line in the lane, a diagonal to the next lane, or an arc to jump.
/// </summary>
public class CoinsGenerator : MonoBehaviour {

	public enum TYPE {
		STRAIGHT,
		DIAGONAL,
		JUMP_WITH_DY
	}

	public TYPE type = TYPE.STRAIGHT;
	public int numCoins = 5;
	// Distance between coins along the track.
	public float dz = 2.0f;
	// DIAGONAL: lanes crossed by the whole line (negative to the left). JUMP_WITH_DY: arc height.
	public float dx = 2.0f;
	public float dy = 2.0f;

	private CoinController[] coins = new CoinController[0];

	public int GetNumCoins() {
		return numCoins;
	}

	/// <summary>
	/// Takes the pattern's coins from the pool and places them for the bloc's new run through it.
	/// When the pool is used up the pattern is shorter.
	/// </summary>
	public void CaculateCoin() {
		coins = new CoinController[numCoins];
		for (int i = 0; i < numCoins; i++) {
			GameObject go = StaticObjectManager.GetStaticObject(StaticObjectPlacer.OBJECT.COIN);
			if (go == null) break;
			float t = numCoins > 1 ? (float)i / (numCoins - 1) : 0f;
			Vector3 pos = transform.position + Vector3.forward * dz * i;
			if (type == TYPE.DIAGONAL) pos.x += dx * t;
			// A parabola through the ends, highest in the middle: 4t(1-t) is 1 at t = 0.5.
			if (type == TYPE.JUMP_WITH_DY) pos.y += dy * 4f * t * (1f - t);
			coins[i] = go.GetComponent<CoinController>();
			coins[i].SetType(type);
			coins[i].setCarril(Mathf.RoundToInt(pos.x / 2f));
			coins[i].follow = null;
			coins[i].bFollow = false;
			go.transform.position = pos;
			coins[i].setPosition(pos);
			coins[i].reset();
		}
	}

	/// <summary>
	/// Starts the coins spinning one after another, so the line turns as a wave.
	/// </summary>
	public void ResetRotation() {
		for (int i = 0; i < coins.Length; i++) {
			if (coins[i] != null) coins[i].startRotatingIn(i);
		}
	}
}
