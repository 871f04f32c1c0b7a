/*
 * Dresses one street piece at random and chains it to the piece before it, so power lines and
 * river bridges continue across pieces. Awake finds the child objects once. randomize then reads
 * the previous piece's cable layout and its left and right building types, picks this piece's
 * values and stores them in set and the activeBuildingType fields, where the next piece reads them
 * through the getters. Buildings change by swapping mesh, scale and rotation on two fixed mesh
 * filters, not by spawning objects. MakePerfectEnd has to be set before randomize for it to close
 * an open bridge and land the cables on a final pole.
 */
using UnityEngine;

public class Randomizer : MonoBehaviour 
{	

	/// <summary>
	/// Fixed slots in buildingsLeft and buildingsRight: entries 0 to 7 are ordinary buildings
	/// picked at random and 8 to 10 are the river pieces, so each array needs at least eleven
	/// entries once a river can be chosen.
	/// </summary>
	private const int RIVER_INDEX=8;
	private const int RIVER_END_INDEX=9;
	private const int RIVER_START_INDEX=10;

	public GameObject leafs;

	private Transform powerPoleFolder;
	
	private GameObject poleLeft;
	private GameObject poleRight;
	
	private GameObject cablesLeftStraight;
	private GameObject cablesLeftDiagonal;
	private GameObject cablesRightStraight;
	private GameObject cablesRightDiagonal;

	private GameObject poleLeftFinal;
	private GameObject poleRightFinal;

	public bool powerPole=true;

	private GameObject goBuildings;
	private Transform buildingsFolder;
	
	private GameObject buildingLeft;
	private GameObject buildingRight;
	
	public bool  RandomBuildingsLeft=true;
	public bool  RandomBuildingsRight=true;
	
	public StreetBuilding[] buildingsLeft;
	public StreetBuilding[] buildingsRight;

	private MeshFilter meshFilterLeft,meshFilterRight,meshFilterWaterLeft,meshFilterWaterRight;


	public bool isCamp=false;
	public Mesh stadium_normal;
	public Mesh stadium_migcamp;
	/// <summary>
	/// When true, randomize closes any open pattern: no new river starts, a started river goes
	/// straight to its end, and a final pole is shown on the side where the cables land.
	/// </summary>
	private bool perfectEnding=false;


	private Transform campNormal;
	
	private MeshFilter campMeshFilter;

	public BUILDING_TYPE activeBuildingTypeLeft;
	public BUILDING_TYPE activeBuildingTypeRight;

	/// <summary>
	/// Odds divisor for the cables: a roll from 0 to changeSide-1 keeps the cables straight unless
	/// it hits the top value, so with 4 three rolls in four stay straight and one crosses to the
	/// other side.
	/// </summary>
	public int changeSide=4;

	/// <summary>
	/// Cable layout this piece ended with; the next piece reads it through getSet to choose which
	/// pole it starts from.
	/// </summary>
	private SET set=SET.NONE;

	/// <summary>
	/// A fresh building is a river start with odds 1 in bridgeProbability, and each water piece
	/// ends the river with odds 1 in brideLengthProbability.
	/// </summary>
	public int bridgeProbability=3;
	public int brideLengthProbability=5;

	public enum BUILDING_TYPE
	{
		NORMAL,
		RIVER_START,
		RIVER,
		RIVER_END,
		NONE
	};

	public enum SET
	{
		LEFT_STRAIGHT,
		RIGHT_STRAIGHT,
		LEFT_TO_RIGHT,
		RIGHT_TO_LEFT,
		NONE
	}


	/// <summary>
	/// One building choice; its m_riverParams describe the water mesh shown next to it, which is
	/// used only when that Name is not empty.
	/// </summary>
	[System.Serializable]
	public class StreetBuilding
	{
		public string Name;
		public BUILDING_TYPE m_Type;
		public Mesh m_Mesh;
		public Vector3 m_Rotation;
		public Vector3 m_Scale;

		public RiverParams m_riverParams;

	}

	[System.Serializable]
	public class RiverParams
	{
		public string Name;
		public Mesh m_Mesh;
		public Vector3 m_Rotation;
		public Vector3 m_Scale;
	}

	// Use this for initialization
	void Awake () 
	{
	
	
		// Children are looked up by fixed names; a piece without the pole set keeps
		// powerPoleFolder null, and randomize checks that before touching any pole.
		powerPoleFolder=transform.FindChild("power_pole_set");
		
		//if you find the power pole set and the flag is on, find every piece
		if (powerPoleFolder!=null && powerPole==true && powerPoleFolder!=null)
		{

			poleLeft=powerPoleFolder.FindChild("power_pole_left").gameObject;
			poleRight=powerPoleFolder.FindChild("power_pole_right").gameObject;
			
			poleLeftFinal=powerPoleFolder.FindChild("power_pole_left_final").gameObject;
			poleRightFinal=powerPoleFolder.FindChild("power_pole_right_final").gameObject;

			cablesLeftStraight=powerPoleFolder.FindChild("power_pole_cables_left_straight").gameObject;
			cablesRightStraight=powerPoleFolder.FindChild("power_pole_cables_right_straight").gameObject;
			
			cablesLeftDiagonal=powerPoleFolder.FindChild("power_pole_cables_left_to_right").gameObject;
			cablesRightDiagonal=powerPoleFolder.FindChild("power_pole_cables_right_to_left").gameObject;
		}
		
		//buildings exists?

		buildingsFolder=transform.FindChild("Buildings");
		if (buildingsFolder!=null)
		{
			goBuildings=buildingsFolder.gameObject;


			// The left mesh filters are cached only when left entries exist; if they stay null,
			// ShowBuilding returns early for that side.
			if (buildingsLeft.Length>0)
			{
				Transform tLeft=buildingsFolder.FindChild("Building_Left");
				if (tLeft!=null)
				{
					buildingLeft=tLeft.gameObject;
					
					meshFilterLeft=buildingLeft.GetComponent<MeshFilter>();
					meshFilterWaterLeft=buildingLeft.transform.FindChild("water").GetComponentInChildren<MeshFilter>();
				}

			}

			if (buildingsRight.Length>0)
			{

				Transform tRight=buildingsFolder.FindChild("Building_right");
				if (tRight!=null)
				{
					buildingRight=tRight.gameObject;
					
					meshFilterRight=buildingRight.GetComponent<MeshFilter>();
					meshFilterWaterRight=tRight.transform.FindChild("water").GetComponentInChildren<MeshFilter>();
				}
			}
		}




		// Camp pieces start with the normal stadium mesh, and MakeHalfCourt swaps it later.
		if (isCamp)
		{
			campNormal=transform.FindChild("Buildings/env_stadium_field");

			campMeshFilter=campNormal.GetComponent<MeshFilter>();

			campMeshFilter.mesh=stadium_normal;

		}




		
	}







	public void randomize(Randomizer previousRandomizer)
	{
		// With no previous piece, the poles start from SET.NONE and both building sides from
		// BUILDING_TYPE.NONE, as for a first piece.
		bool hasPrevious=previousRandomizer==null?false:true;
		
		//Power poles (only a piece that has the power pole set has them)
		if (powerPole==true && powerPoleFolder!=null)
		{
			if(!hasPrevious)
				randomizePowerPole(SET.NONE);
			else
				randomizePowerPole(previousRandomizer.getSet());
		}

		//building left
		if (RandomBuildingsLeft==true)
		{
			randomizeBuilding(0,previousRandomizer==null?BUILDING_TYPE.NONE:previousRandomizer.getActiveBuildingTypeLeft());
		}
		else
		{
			// A side that is not randomized keeps its configured type. Only on the piece with this
			// exact name is the matching river mesh applied, and NORMAL or NONE leave index at -1,
			// so the building is left untouched.
			if((buildingLeft!=null)&&(gameObject.name=="SubBoc_Street_3Real"))
			{
				int index=-1;
				switch(activeBuildingTypeLeft)
				{
				case BUILDING_TYPE.RIVER_START:
					index=RIVER_START_INDEX;
					break;
				case BUILDING_TYPE.RIVER_END:
					index=RIVER_END_INDEX;
					break;
				case BUILDING_TYPE.RIVER:
					index=RIVER_INDEX;
					break;
				case BUILDING_TYPE.NORMAL:
					break;
				}

				if(index!=-1)
				{
					ShowBuilding(index,'l');
				}
			}
		}


		//Building right
		if (RandomBuildingsRight==true)
		{
			randomizeBuilding(1,previousRandomizer==null?BUILDING_TYPE.NONE:previousRandomizer.getActiveBuildingTypeRight());
		}
		else
		{

			if((buildingRight!=null)&&(gameObject.name=="SubBoc_Street_3Real"))
			{
				int index=-1;
				switch(activeBuildingTypeRight)
				{
				case BUILDING_TYPE.RIVER_START:
					index=RIVER_START_INDEX;
					break;
				case BUILDING_TYPE.RIVER_END:
					index=RIVER_END_INDEX;
					break;
				case BUILDING_TYPE.RIVER:
					index=RIVER_INDEX;
					break;
				case BUILDING_TYPE.NORMAL:
					break;
				}
				
				if(index!=-1)
				{
					ShowBuilding(index,'r');
				}
			}

		}

		//Camp or Stadium
		if (isCamp)
		{
			// Reset to the normal stadium on every pass, so MakeHalfCourt has to be called after
			// randomize for its mesh to stay.
			campMeshFilter.mesh=stadium_normal;
		}
		
		if(leafs!=null)
		{
			leafs.SetActive (false);
			
			// Range with ints excludes the top value, so the roll is 0 to 4 and leaves show on one
			// piece in five.
			int randomizeLeafs=Random.Range(0,5);
			
			if (randomizeLeafs==0)
			{
				leafs.SetActive(true);
			}
			
		}
		
	}


	public GameObject GetBuildingsGameObject()
	{
		// Falls back to a fresh lookup when the cache is empty, for example if Awake found no
		// Buildings child or has not run yet; it returns null if the child is still missing.
		if (goBuildings==null)
		{
			Transform tBuildings=transform.FindChild("Buildings");
            if (tBuildings != null)
            {
                return tBuildings.gameObject;
            }
		}
		
		return goBuildings;
	}






	private void randomizePowerPole(SET previousSet)
	{
		// All pole and cable pieces are hidden first, so only the ones picked below end up active.
		cablesRightDiagonal.SetActive(false);
		
		poleLeft.SetActive(false);
		poleRight.SetActive(false);
		
		cablesLeftStraight.SetActive(false);
		cablesRightStraight.SetActive(false);
		cablesLeftDiagonal.SetActive(false);
		
		poleLeftFinal.SetActive(false);
		poleRightFinal.SetActive(false);
		
		// First piece: a 0 or 1 roll picks the side, followed by the same straight-or-cross roll
		// that later pieces use.
		if (previousSet==SET.NONE)
		{
			int firstSide=Random.Range(0,2);
			
			int change=Random.Range(0,changeSide);
			
			//left
			if (firstSide==0)
			{
				poleLeft.SetActive(true);
				//change side?
				if (change>=0 && change<changeSide-1)
				{
					cablesLeftStraight.SetActive(true);
					set=SET.LEFT_STRAIGHT;
					
					// Under perfectEnding the final pole goes where these cables end: on the left
					// for straight left cables, on the right after a left-to-right crossing.
					if (perfectEnding)
						poleLeftFinal.SetActive(true);
				}
				//the big change
				else if (change==changeSide-1)
				{
					cablesLeftDiagonal.SetActive(true);
					set=SET.LEFT_TO_RIGHT;
					
					if (perfectEnding)
						poleRightFinal.SetActive(true);
				}

				
			}
			
			//right
			else if (firstSide==1)
			{
				poleRight.SetActive(true);
				//change side?
				if (change>=0 && change<changeSide-1)
				{
					cablesRightStraight.SetActive(true);
					set=SET.RIGHT_STRAIGHT;
					
					if (perfectEnding)
						poleRightFinal.SetActive(true);
				
				}
				else if (change==changeSide-1)
				{
					cablesRightDiagonal.SetActive(true);
					set=SET.RIGHT_TO_LEFT;

					if (perfectEnding)
						poleLeftFinal.SetActive(true);
				}

				
			}
			
			
		}
		
		else if (previousSet==SET.LEFT_STRAIGHT || previousSet==SET.RIGHT_TO_LEFT)
		{
			
			poleLeft.SetActive(true);
			
			int change=Random.Range(0,changeSide);
			
			//change side?
			if (change>=0 && change<changeSide-1)
			{
				cablesLeftStraight.SetActive(true);
				set=SET.LEFT_STRAIGHT;
				
				if (perfectEnding)
					poleLeftFinal.SetActive(true);
			}
			else if (change==changeSide-1)
			{
				cablesLeftDiagonal.SetActive(true);
				set=SET.LEFT_TO_RIGHT;
				
				if (perfectEnding)
					poleRightFinal.SetActive(true);
			
			}

			
			
			
		}
		
		else if (previousSet==SET.RIGHT_STRAIGHT || previousSet==SET.LEFT_TO_RIGHT)
		{
			
			poleRight.SetActive(true);
			
			int change=Random.Range(0,changeSide);
			
			//change side?
			if (change>=0 && change<changeSide-1)
			{
				cablesRightStraight.SetActive(true);
				set=SET.RIGHT_STRAIGHT;
				
				if (perfectEnding)
					poleRightFinal.SetActive(true);
			
			}
			else if (change==changeSide-1)
			{
				cablesRightDiagonal.SetActive(true);
				set=SET.RIGHT_TO_LEFT;

				if (perfectEnding)
					poleLeftFinal.SetActive(true);
			}
			
			

			
		}
		
		
	}



	//Building (left 'l' right 'r')
	private void ShowBuilding(int index,char dir)
	{
		// Copies the entry's mesh, scale and rotation onto that side's single mesh filter. The
		// water child is switched on and set up from the entry's river params only when those
		// carry a name; otherwise it is hidden. A dir other than 'l' or 'r' does nothing.
		if(dir=='r')
		{

			// Returns early when the side has no entries or Awake found no mesh filter for it.
			if(buildingsRight==null || buildingsRight.Length==0 || meshFilterRight==null)
				return;

			meshFilterRight.mesh=buildingsRight[index].m_Mesh;
			meshFilterRight.transform.localScale=buildingsRight[index].m_Scale;
			meshFilterRight.transform.localEulerAngles=buildingsRight[index].m_Rotation;
			

			if(buildingsRight[index].m_riverParams.Name!=string.Empty)
			{
				meshFilterWaterRight.gameObject.SetActive(true);
				meshFilterWaterRight.mesh=buildingsRight[index].m_riverParams.m_Mesh;
				meshFilterWaterRight.transform.localEulerAngles=buildingsRight[index].m_riverParams.m_Rotation;
				meshFilterWaterRight.transform.localScale=buildingsRight[index].m_riverParams.m_Scale;
			}
			else
			{
				meshFilterWaterRight.gameObject.SetActive(false);

			}
			 							

			

		}
		else if(dir=='l')
		{

			if(buildingsLeft==null || buildingsLeft.Length==0 || meshFilterLeft ==null)
				return;

			meshFilterLeft.mesh=buildingsLeft[index].m_Mesh;
			meshFilterLeft.transform.localScale=buildingsLeft[index].m_Scale;
			meshFilterLeft.transform.localEulerAngles=buildingsLeft[index].m_Rotation;
			
			if(buildingsLeft[index].m_riverParams.Name!=string.Empty)
			{
				meshFilterWaterLeft.gameObject.SetActive(true);
				meshFilterWaterLeft.mesh=buildingsLeft[index].m_riverParams.m_Mesh;
				meshFilterWaterLeft.transform.localEulerAngles=buildingsLeft[index].m_riverParams.m_Rotation;
				meshFilterWaterLeft.transform.localScale=buildingsLeft[index].m_riverParams.m_Scale;
			}
			else
			{
				
				meshFilterWaterLeft.gameObject.SetActive(false);
			}




		}
	}

	/// <summary>
	/// Starts a fresh stretch. With bridgeProbability 3, a roll of 0 out of 0 to 2 (one in three)
	/// opens a river, but never under perfectEnding; otherwise one of the ordinary entries 0 to 7
	/// is shown. dir 0 is left and any other value is right.
	/// </summary>
	private void GenerateRandomBulding(int dir)
	{
		if (UnityEngine.Random.Range(0,bridgeProbability)==0 && !perfectEnding)
		{	
			if(dir==0)
			{
				//izquierda
				ShowBuilding (RIVER_START_INDEX,'l');
				activeBuildingTypeLeft=BUILDING_TYPE.RIVER_START;
			}
			else
			{
				//derecha
				ShowBuilding (RIVER_START_INDEX,'r');
				activeBuildingTypeRight=BUILDING_TYPE.RIVER_START;
			}

		}
		else
		{
			if(dir==0)
			{
				//izquierda
				ShowBuilding (UnityEngine.Random.Range(0,8),'l');
				activeBuildingTypeLeft=BUILDING_TYPE.NORMAL;
			}
			else
			{
				//derecha
				ShowBuilding (UnityEngine.Random.Range(0,8),'r');
				activeBuildingTypeRight=BUILDING_TYPE.NORMAL;
			}
		}
	}

	//Generador 2A
	private void randomizeBuilding(int dir,BUILDING_TYPE prevType)
	{
		//Primer elemento
		if (prevType==BUILDING_TYPE.NONE)
		{
			//escoger entre river_start y [0,7]
			GenerateRandomBulding(dir);
		}
		//Generador 2B
		else if(prevType==BUILDING_TYPE.NORMAL)
		{					
			//Escoger entre river_start y [0,7]
			GenerateRandomBulding(dir);
		}
		else if(prevType==BUILDING_TYPE.RIVER_START)
		{

			// After a river start comes water, or the end piece directly under perfectEnding, so
			// every bridge has at least a start and an end.
			if(perfectEnding) 
			{
				//siguiente es final de puente
				if(dir==0)
				{
					//izquierda						
					ShowBuilding(RIVER_END_INDEX,'l');
					activeBuildingTypeLeft=BUILDING_TYPE.RIVER_END;
				}
				else
				{
					//derecha
					ShowBuilding(RIVER_END_INDEX,'r');
					activeBuildingTypeRight=BUILDING_TYPE.RIVER_END;
				}
			}
			else
			{
				//siguiente agua 
				if(dir==0)
				{
					//izquierda	
					ShowBuilding (RIVER_INDEX,'l');
					activeBuildingTypeLeft=BUILDING_TYPE.RIVER;
				}
				else
				{
					//derecha
					ShowBuilding (RIVER_INDEX,'r');
					activeBuildingTypeRight=BUILDING_TYPE.RIVER;
				}
			}
		}
		else if(prevType==BUILDING_TYPE.RIVER)
		{

			// Each water piece ends the river with odds 1 in brideLengthProbability; with 5, a
			// river runs five water pieces on average before its end, and perfectEnding ends it at
			// once.
			if(UnityEngine.Random.Range(0,brideLengthProbability)==0 || perfectEnding) 
			{
				//siguiente es final de puente
				if(dir==0)
				{
					//izquierda
					ShowBuilding(RIVER_END_INDEX,'l');
					activeBuildingTypeLeft=BUILDING_TYPE.RIVER_END;
				}
				else
				{
					//derecha
					ShowBuilding(RIVER_END_INDEX,'r');
					activeBuildingTypeRight=BUILDING_TYPE.RIVER_END;
				}
			}
			else
			{
				//siguiente agua 
				if(dir==0)
				{
					//izquierda
					ShowBuilding (RIVER_INDEX,'l');
					activeBuildingTypeLeft=BUILDING_TYPE.RIVER;
				}
				else
				{
					//derecha
					ShowBuilding (RIVER_INDEX,'r');
					activeBuildingTypeRight=BUILDING_TYPE.RIVER;
				}
			}
			
			
		}
		else if(prevType==BUILDING_TYPE.RIVER_END)
		{
			//Generador2 B
			//Escoger entre [0,7] y river_start
			GenerateRandomBulding(dir);

		}
	}



	/// <summary>
	/// Only camp pieces change, and the next randomize puts the normal mesh back.
	/// </summary>
	public void MakeHalfCourt()
	{
		if (isCamp)
		{
			campMeshFilter.mesh=stadium_migcamp;

		}
	}

	/// <summary>
	/// Read by the pole and building choices on the next randomize call; what is already shown is
	/// not changed.
	/// </summary>
	public void MakePerfectEnd(bool value)
	{
		perfectEnding=value;
	}



	
	/// <summary>
	/// The next piece's randomize reads these getters as its previous types, which is how a river
	/// carries over from piece to piece.
	/// </summary>
	public BUILDING_TYPE getActiveBuildingTypeLeft()
	{
		return activeBuildingTypeLeft;
	}

	public BUILDING_TYPE getActiveBuildingTypeRight()
	{
		return activeBuildingTypeRight;
	}

	
	public SET getSet()
	{
		return set;
	}
	
	
}
