/*
 * Makes a turret that turns to track the player and fires at them with a small random horizontal
 * spread, using faster shots than the base enemy.
 */
using System.Linq;
using UnityEngine;

public class BossTurret : EnemyController
{
    public override void UpdateMotion()
    {
        // just look at the player
        Vector3 target = playerScript.transform.position - transform.position;
        target.Normalize();

        // Crossing the direction with +z gives its perpendicular as right, so the turret's up axis
        // ends up facing the player.
        transform.right = Vector3.Cross(target,new Vector3(0,0,1));
    }

    /// <summary>
    /// Left empty so the tracking rotation set in UpdateMotion is not zeroed.
    /// </summary>
    public override void StayVertical()
    {
        
    }

    public override void UpdateAttacks()
    {
        Vector3 target = playerScript.transform.position - transform.position;
        // Adds up to ±0.2 to x before normalizing. Shot speed is 15 + 5.5 × the speed multiplier.
        target.x += -0.2f + Random.value * 0.4f;

        target.Normalize();

        for (int i = 0; i < Attacks.Count(); ++i)
        {
            Attacks[i].Update();

            if (transform.position.x < 12.0f)
            {
                float speed = 15.0f + 5.5f * mcs.GetEnemySpeedMultiplier();
                Attacks[i].TryFire(transform.position, target, speed);
            }
        }
    }
}
