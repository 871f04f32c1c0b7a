/*
 * Places a shared object from StaticObjectManager at this placeholder's transform, but only once
 * WorldGen.preLoadComplete is set. For CAMP, PARK, STREET and COIN, OnEnable does nothing, and the
 * object is fetched on request by GetStaticVisualBloc. That method copies this transform's pose to
 * the object and, for STREET, the building settings to its Randomizer. For the other types,
 * OnEnable parks the object far below and a repeating Positioner call keeps moving it here.
 * OnDisable stops that repetition and deactivates the object.
 */
using UnityEngine;

public class StaticObjectPlacer : MonoBehaviour {

	public OBJECT ObjectType;
	private GameObject reference;
	private Bloc bloc;

	public bool streetRandomBuildingLeft = true;
	public bool streetRandomBuildingRight= true;
	public Randomizer.BUILDING_TYPE activeBuildingLeft;
	public Randomizer.BUILDING_TYPE activeBuildingRight;

	public enum OBJECT {
		DOUBLE_FENCE,
		SIMPLE_FENCE,
		FULL_FENCE,
		TACKLE_FENCE,
		TRUCK,
		MANEQUIN,
		PLATFORM,
		SCAF_RAMP,
		TRUCK_RAMP,
		CAMP,
		PARK,
		STREET,
		COIN
	}
	
	void Start () {
		// bloc is the nearest ancestor with a Bloc component; OnDisable writes to it for CAMP,
		// PARK and STREET.
		bloc = SearchBlocAtParentFromChild(transform);
	}

	private GameObject buildings;
	/// <summary>
	/// Climbs one parent per call and checks parents only, never the starting transform itself; it
	/// returns null once the root is passed without finding a Bloc.
	/// </summary>
	private Bloc SearchBlocAtParentFromChild(Transform child){
		if(child.parent != null){
			Bloc tempB = child.parent.gameObject.GetComponent<Bloc>();
			if(tempB != null){
				return tempB;
			}
			return SearchBlocAtParentFromChild(child.parent);
		}else{
			return null;
		}
	}
	
	public Randomizer GetStaticVisualBloc(){
				
		if(!WorldGen.preLoadComplete)
			return null;

		reference = StaticObjectManager.GetStaticObject(ObjectType);
		if(reference != null){
			reference.transform.position = transform.position;
			reference.transform.rotation = transform.rotation;
			reference.transform.localScale = transform.localScale;
			Randomizer r = reference.gameObject.GetComponent<Randomizer>();
			// Only STREET objects receive the per-side random flags and building types.
			if(ObjectType == OBJECT.STREET){
				r.RandomBuildingsLeft = streetRandomBuildingLeft;
				r.RandomBuildingsRight = streetRandomBuildingRight;
				r.activeBuildingTypeLeft = activeBuildingLeft;
				r.activeBuildingTypeRight = activeBuildingRight;
			}
			return r;
		}else{
			return null;
		}
		
	}
	
	void OnEnable(){

		if(ObjectType == OBJECT.CAMP || ObjectType == OBJECT.PARK || ObjectType == OBJECT.STREET|| ObjectType == OBJECT.COIN)
			return;

		if(!WorldGen.preLoadComplete)
			return;
		
		reference = StaticObjectManager.GetStaticObject(ObjectType);
		if(reference != null){
			// At y -500 the object stays out of sight until Positioner first runs after 0.1 s;
			// after that it is moved every 0.3 s.
			reference.transform.position = new Vector3(0,-500,0);
			reference.transform.rotation = transform.rotation;
			reference.transform.localScale = transform.localScale;
			InvokeRepeating("Positioner",0.1f,0.3f);
		}else{
			return;
		}
		
	}

	void OnDisable(){
		if(!WorldGen.preLoadComplete)
			return;
		if(reference != null){
			CancelInvoke ();
			// These types are fetched through GetStaticVisualBloc, so the Bloc's current
			// randomizer is cleared when this placer is disabled.
			if(ObjectType == OBJECT.CAMP || ObjectType == OBJECT.PARK || ObjectType == OBJECT.STREET){
				bloc.currentRandomizer = null;
			}
			reference.SetActive(false);
		}
	}
	
	void Positioner(){
		reference.transform.position = transform.position;
	}
}
