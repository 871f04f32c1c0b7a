/*
 * A CloudScore subclass whose Start only calls the base; it adds two index constants.
 */
using UnityEngine;

public class RunnerScoreCloud : CloudScore 
{
	public const int INDEX_SCORE=0;
	public const int INDEX_GK=1;


	public override void Start()
	{
		base.Start ();
	}
}
