/*
 * Plain holder for one app request, filled in after construction.
 */
using UnityEngine;

public class FBrequest {
	public string id;
	public string from_id;
	public string from_name;
	public string type;
	public string when;
    public string picture;

	public FBrequest(){
	}
}
