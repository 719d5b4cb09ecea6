/*
 * A rocket variant that succeeds on release and ignores leaving view.
 */
using UnityEngine;

public class RocketMultiple : Rocket
{
	public override void OnBecameInvisible ()
	{

	}

	public override void Release ()
	{
		isFinished = true;
		isCollided = true;	
		
		if(OnSuccess != null)
		{
			OnSuccess(this);
		}

		base.Release();
	}
}
