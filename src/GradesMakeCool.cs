using UnityEngine;

/* Este GameObject sirve para animar las gradas que cambian de tamaño cuando se dispara un power up.
 * Script sencillo y poco escalable pero viene bien para ajustarse a las necesidades de este minijuego.
 */
public class GradesMakeCool : MonoBehaviour
{
	public float targetYOffset;
	public Material Mat_A;
	public Material Mat_B;
	
	public float originalXOffset_A = 59.69f;
	public float originalXOffset_B = -59.69f;
	public float originalYOffset = -78.6f;
	
	public float targetXOffset_A = -10f;
	public float targetXOffset_B = 10f;
	
	/// <summary>
	/// Static, so it is shared by every instance and survives scene loads. Nothing in this class
	/// sets it back to false, so the tweens start again only if other code clears it.
	/// </summary>
	public static bool started = false; // a true para que no existan 100 tweeners
	
	// Update is called once per frame
	void Update ()
	{
		if (Mat_A == null || Mat_B == null) return;
		// There is no animation while the game is ready, loading or dead. The material offsets
		// keep whatever they last held.
		if (GlobalData.status == PlayerController.STATE.READY || GlobalData.status == PlayerController.STATE.LOADING || GlobalData.status == PlayerController.STATE.DIE) return;
		
		Vector3 uvA = Mat_A.GetVector("_QOffset");
		Vector3 uvB = Mat_B.GetVector("_QOffset");
		
		if (WorldGen.transtoStreet){
			if (!started){
				// Tween Mobile Grades
				float time = 48f/GlobalData.pc.getRealSpeed();
				
				// Each tween starts from the material's current offset, not from the original one,
				// so a half-finished state continues from where it is.
				iTween.ValueTo (this.gameObject, iTween.Hash ("name", "public_a", 
				                                             "from", uvA.x, 
				                                             "to", targetXOffset_A, 
				                                             "time", time, 
				                                             "onupdatetarget", this.gameObject, "onupdate", "OnUpdateA")); 
				
				iTween.ValueTo (this.gameObject, iTween.Hash ("name", "public_b", 
				                                             "from", uvB.x, 
				                                             "to", targetXOffset_B, 
				                                             "time", time, 
				                                             "onupdatetarget", this.gameObject, "onupdate", "OnUpdateB")); 
				
				// The Y tween starts from Mat_A's Y only. OnUpdateYGrades writes that same value
				// to both materials.
				iTween.ValueTo (this.gameObject, iTween.Hash ("name", "public_y", 
				                                             "from", uvA.y, 
				                                             "to", targetYOffset, 
				                                             "time", time, 
				                                             "onupdatetarget", this.gameObject, "onupdate", "OnUpdateYGrades")); 
				// started
				started = true;	
			}
		}
		else{
			// si no volvemos a posición inicial
			if (GlobalData.status != PlayerController.STATE.POWER_UP_SHOOT){
				// The reset is skipped during POWER_UP_SHOOT so the offsets are not snapped back
				// while the shot sinks the stands.
				uvA.x = originalXOffset_A; 
				uvA.y = originalYOffset; 
				Mat_A.SetVector("_QOffset", uvA);
				uvB.x = originalXOffset_B;
				uvB.y = originalYOffset; 
				Mat_B.SetVector("_QOffset", uvB);
			}
		}
		
		// TWEENS CASEROS
		// posición geométrica
		if (GlobalData.status == PlayerController.STATE.POWER_UP_SHOOT){
			// Sinks at 5 units per second and clamps to -2.6..0. Starting from 0, it bottoms out
			// after 0.52 seconds.
			float goGr = Mat_A.GetFloat("_PositionOffY");
			goGr -= (5 * Time.deltaTime);
			goGr = Mathf.Clamp(goGr, -2.6f, 0);
			Mat_A.SetFloat("_PositionOffY", goGr);
			
			float goGr_2 = Mat_B.GetFloat("_PositionOffY");
			goGr_2 -= (5 * Time.deltaTime);
			goGr_2 = Mathf.Clamp(goGr_2, -2.6f, 0);
			Mat_B.SetFloat("_PositionOffY", goGr_2);
		}
		else{
			// Rises at 3 units per second, capped only at 0. From -2.6 the return takes about 0.87
			// seconds.
			float goGr = Mat_A.GetFloat("_PositionOffY");
			goGr += (3 * Time.deltaTime);
			if (goGr > 0) goGr = 0;
			Mat_A.SetFloat("_PositionOffY", goGr);
			
			float goGr_2 = Mat_B.GetFloat("_PositionOffY");
			goGr_2 += (3 * Time.deltaTime);
			if (goGr_2 > 0) goGr_2 = 0;
			Mat_B.SetFloat("_PositionOffY", goGr_2);
		}
	}
	
	// Update para actualizar la posición del shader
	void OnUpdateYGrades(float value){
		// Only Y is replaced. X is kept so this tween does not undo OnUpdateA or OnUpdateB running
		// in the same frame.
		Vector3 uvA = Mat_A.GetVector("_QOffset");
		Vector3 uvB = Mat_B.GetVector("_QOffset");
		uvB.y = value; uvA.y = value;
		Mat_A.SetVector("_QOffset", uvA);
		Mat_B.SetVector("_QOffset", uvB);
	}
	
	// Update para actualizar la posición del shader
	void OnUpdateA(float value){
		Vector3 uvA = Mat_A.GetVector("_QOffset");
		uvA.x = value;
		Mat_A.SetVector("_QOffset", uvA);
	}
	void OnUpdateB(float value){
		Vector3 uvB = Mat_B.GetVector("_QOffset");
		uvB.x = value;
		Mat_B.SetVector("_QOffset", uvB);
	}
}
