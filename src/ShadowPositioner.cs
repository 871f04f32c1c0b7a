/*
 * Keeps a shadow under its target every frame. The shadow shows only while the target's renderer
 * does; it drops onto the ground below the target and shrinks as the target rises.
 */
using UnityEngine;

public class ShadowPositioner : MonoBehaviour 
{
	public Transform target;
	public Renderer targetRenderer;
	Vector3 position;


	public float MAXSCALE=1;
	public float MINSCALE=0.1f;
	public float MAXDY=10;
	public float ratio=0.55f;


	void LateUpdate () 
	{
		if (!targetRenderer.enabled)
		{
			if (renderer.enabled)
				renderer.enabled=false;
			return;
		}
		
		if (!renderer.enabled)
			renderer.enabled=true;

		position=transform.position;
		
		RaycastHit hit;
		//y position
		
		if (Physics.Raycast(target.position, -Vector3.up, out hit,Mathf.Infinity,~((1 << LayerMask.NameToLayer("Coin")) | (1 << LayerMask.NameToLayer("Trigger")) | (1 << LayerMask.NameToLayer("Ball")))))
		{
			// Raised 0.05 above the hit point; with no hit the shadow keeps its last height. The
			// Coin, Trigger and Ball layers are left out of the ray.
			position.y=hit.point.y+0.05f;
		}
		position.x=target.position.x;
		
		position.z=target.position.z;
		
		//modificar la escala dependiendo de la separación la separacion es target.y-position.y
		
		float sep=target.position.y-position.y;
		
		Vector3 scale=transform.localScale;
		
		
		// Linear shrink: with the defaults, sep 0 gives 1, 5 gives 0.55 and 10 gives 0.1. Nothing
		// clamps it past MAXDY, and x is narrowed by ratio.
		float newScale=-((MAXSCALE-MINSCALE)/MAXDY)*sep+MAXSCALE;
		
		scale.x=newScale*ratio;
		scale.y=newScale;
		
		transform.localScale=scale;
		
		transform.position=position;

	}
}
