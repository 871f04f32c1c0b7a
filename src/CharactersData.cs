/*
 * Inspector-serialized character catalogue: each entry has a name, a preset number, a model and
 * styles with a color, a coins-or-cups cost, a purchased flag and a texture name.
 * GetCharacterWithPreset returns the first entry that matches, or null when none does or the array
 * is unset.
 */
using UnityEngine;

public class CharactersData : MonoBehaviour {	
	public Character[] characters;

	public Character GetCharacterWithPreset (int value) {
		if (characters == null) { return null; }
		for (int i =0; i < characters.Length; i++) {
			if (characters[i].presetNum == value) {
				return characters[i];
			}
		}
		return null;
	}

	[System.Serializable]
	public class Character {
		[Header ("Inputs")]
		public string name;
		/// <summary>
		/// Matched against CharacterCustomizer.preset.
		/// </summary>
		public int presetNum;
		public MODEL model;
		public STYLE[] styles;

		[System.Serializable]
		public enum MODEL { MARK, CHEERLEADER, PURSUER } 
		[System.Serializable]
		public class STYLE {
			public string name;
			public Color color;
			public COST cost;
			public bool purchased;
			/// <summary>
			/// File name under Resources/textures/players, loaded by CharacterCustomizer.
			/// </summary>
			public string texture;
		}
		[System.Serializable]
		public class COST {
			[System.Serializable]
			public enum COST_TYPE { COINS, CUPS }
			public COST_TYPE costType;
			public int cost;
       }
	}
}
