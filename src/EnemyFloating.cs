/*
 * Adds buoyancy to an enemy. The ground check becomes a box-overlap test on each foot's
 * BoxCollider2D. While any foot overlaps ground, UpdateMotion pushes the body up by
 * FloatingImpetusPerSecond times frame time, after the normal drift.
 */
using UnityEngine;

public class EnemyFloating : EnemyController
{
    protected bool bShouldBoost = false;
    public float FloatingImpetusPerSecond;  // how much buoyancy there is...

    protected override bool UpdateGrounded()
    {
        // Cleared first so the push stops as soon as no foot overlaps. Because Update runs this
        // before UpdateMotion, CageScript's UpdateMotion sees this frame's value and can clear it.
        bShouldBoost = false;

        foreach (GameObject feet in collisionFeet)
        {
            BoxCollider2D box2d = feet.GetComponent<BoxCollider2D>();

            Collider2D[] colliders = Physics2D.OverlapAreaAll(box2d.bounds.min, box2d.bounds.max, m_whatIsGround);

            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    bShouldBoost = true;
                }
            }
        }

        return bShouldBoost;
    }

    public override void UpdateMotion()
    {
        base.UpdateMotion();

        if (bShouldBoost)
        {
            m_myBody.AddForce(new Vector2(0,FloatingImpetusPerSecond * Time.deltaTime));
        }
    }
}
