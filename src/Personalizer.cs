/*
 * Gives the renderer a random generated material at start and again after every WorldGen reset.
 */
using UnityEngine;

public class Personalizer : MonoBehaviour {
	// Use this for initialization
	void Start () {
		WorldGen.eventReset += Personalize;
		Personalize ();
	}

	void OnDestroy () {
		WorldGen.eventReset -= Personalize;
	}

	public void Personalize()
	{
		// Nothing changes until TextureGenerator has an array. The integer Random.Range excludes
		// its upper bound, so the index runs from 0 to Length minus 1.
		if(TextureGenerator.texturesGenerades != null)
		    renderer.material = TextureGenerator.texturesGenerades[Random.Range(0, TextureGenerator.texturesGenerades.Length)];
	}
}
