/*
 * Exposes the inspector material array as a static field during Awake.
 */
using UnityEngine;

public class TextureGenerator : MonoBehaviour {
	
	public Material[] texs;
	
	public static Material[] texturesGenerades;
	
	void Awake () {
		texturesGenerades = texs;
	}
	
}
