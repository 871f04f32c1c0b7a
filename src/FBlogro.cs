/*
 * Holds one achievement's definition, plus the instance id, likes and comments that achieve
 * records once the player has earned it.
 */
using UnityEngine;

public class FBlogro{
	public string id;
	public string title;
	public string url;
	public string description;
	public string image_url;
	public string instance_id = string.Empty;
	public int likes;
	public int comments;
	public FBlogro(string i, string ti, string ur, string de, string iu, string po){
		id = i;
		title = ti;
		url = ur;
		description = de;
		image_url = iu;
	}
	public void achieve(string ii, string li, string co){
		instance_id = ii;
		likes = int.Parse(li);
		comments = int.Parse(co);
	}
	/// <summary>
	/// Counts as earned only after achieve has set a non-empty instance id.
	/// </summary>
	public bool achieved(){
		return instance_id != string.Empty;
	}
}
