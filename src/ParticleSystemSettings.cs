/*
 * Adjusts the attached particle system when GlobalData reports a quality change. Levels 0 to 3
 * select the Low, Medium, High and Ultra settings.
 */
using UnityEngine;

public class ParticleSystemSettings : MonoBehaviour
{
	/// <summary>
	/// A count of -1 turns emission off at that level. Any other value becomes the maximum particle
	/// count.
	/// </summary>
	public	int	numUltra;
	public	int	numHigh;
	public	int	numMedium;
	public	int	numLow;
	
	/// <summary>
	/// An emission value of 0 keeps the system's current emission rate.
	/// </summary>
	public	float	emissionUltra;
	public	float	emissionHigh;
	public	float	emissionMedium;
	public	float	emissionLow;
	
	ParticleSystem fx;
	
	void Awake()
	{
		fx = gameObject.GetComponent<ParticleSystem>();

		// Removed in OnDestroy, so the event keeps no reference to this component after it is
		// destroyed. The null check below covers the particle system only.
		GlobalData.eventQualityChanged += OnQualityChanged;
	}

	void OnDestroy()
	{
		GlobalData.eventQualityChanged -= OnQualityChanged;
	}
	
	/// <summary>
	/// Settings apply only when the event fires, not at Awake. Quality values outside 0 to 3 change
	/// nothing.
	/// </summary>
	void OnQualityChanged(int quality)
	{
		if(fx == null)
			return;

		switch(quality)
		{
			case 0:
				if(numLow==-1)
					fx.enableEmission = false;
				else
				{
					fx.enableEmission = true;
					fx.maxParticles = numLow;
					if(emissionLow!=0f)
						fx.emissionRate = emissionLow;
				}
				break;
			
			case 1:
				if(numMedium==-1)
					fx.enableEmission = false;
				else
				{
					fx.enableEmission = true;
					fx.maxParticles = numMedium;
					if(emissionMedium!=0f)
						fx.emissionRate = emissionMedium;
				}
				break;
			
			case 2:
				if(numHigh==-1)
					fx.enableEmission = false;
				else
				{
					fx.enableEmission = true;
					fx.maxParticles = numHigh;
					if(emissionHigh!=0f)
						fx.emissionRate = emissionHigh;
				}
				break;
			
			case 3:
				if(numUltra==-1)
					fx.enableEmission = false;
				else
				{
					fx.enableEmission = true;
					fx.maxParticles = numUltra;
					if(emissionUltra!=0f)
						fx.emissionRate = emissionUltra;
				}
				break;
		}
	}
}
