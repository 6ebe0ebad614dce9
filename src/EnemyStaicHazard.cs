/*
 * An enemy whose motion comes entirely from the base controller's update.
 */
using UnityEngine;

public class EnemyStaicHazard : EnemyController
{
	public override void UpdateMotion()
	{
		base.UpdateMotion();
	}
}
