/*
 * Makes a breakable cage that may hold an ally. Start marks the ally caged and counts the cage in
 * mcs.ActiveCages. Landing on the cage from above calls Died, which shatters it into nine shrapnel
 * pieces, sends the ally toward the player and uncounts the cage. A cage that drifts past x = -8
 * is destroyed and uncounted without shattering or releasing anything.
 */
using UnityEngine;

public class CageScript : EnemyFloating
{

    public bool FloatingCage = false;

    public bool BoundToEnemy;

    public GameObject CageShrapnel;

    public GameObject AllyTrappedInMe;

    protected override void Start()
    {
        base.Start();

        // A floating cage lowers its first foot by up to 4 units, which moves where
        // EnemyFloating's overlap test samples for buoyancy.
        if (FloatingCage)
        {
            float f = Random.value * -4.0f;
            Vector3 v = collisionFeet[0].transform.position;
            v.y += f;
            collisionFeet[0].transform.position = v;
        }

        if (AllyTrappedInMe != null)
        {
            AllyController ctrlr = AllyTrappedInMe.GetComponent<AllyController>();

            if (ctrlr != null)
                ctrlr.CurrentState = AllyController.AllyState.caged;
        }

        // Each path that removes a cage must undo this count; Died and the off-screen exit both
        // do. A cage that base Start removes at once, below y = -10, is not counted.
        if (transform.position.y >= -10.0f)
            mcs.ActiveCages++;
    }

    public override void Died()
    {
        // Replaces base Died entirely: no score, no tumble, and the cage is destroyed at once
        // rather than after 4 seconds.
        if (bHandledDead)
        {
            return;
        }

        bHandledDead = true;

        for (int i = 0; i < 9; ++i)
        {
            GameObject go = Instantiate(CageShrapnel);

            go.transform.position = transform.position;

            Rigidbody2D body = go.GetComponent<Rigidbody2D>();

            // Each piece gets a random point in the unit circle times 800 to 1500 as force, and a
            // torque between -500 and 500.
            body.AddForce(Random.insideUnitCircle * (Random.value * 700 + 800));

            body.AddTorque(Random.value * 1000 - 500);

            Destroy(go, 3.0f);
        }



        // Unparenting the ally before the Destroy below keeps it from being destroyed along with
        // the cage.
        if (AllyTrappedInMe != null)
        {
            // get free, then we die
            AllyTrappedInMe.transform.parent = null; 

            AllyController ctrlr = AllyTrappedInMe.GetComponent<AllyController>();

            if (ctrlr != null)
                ctrlr.CurrentState = AllyController.AllyState.heading_to_player;
        }

        mcs.ActiveCages--;
        Destroy(gameObject);
    }

    public override void UpdateMotion()
    {
        if (BoundToEnemy)
        {
            return;
        }

        // Ground cages never get the buoyancy push even when a foot overlaps ground. BoundToEnemy
        // cages skip motion and the off-screen check entirely.
        if (!FloatingCage)
            bShouldBoost = false;

        base.UpdateMotion();
        if (transform.position.x < -8 && !bHandledDead)
        {
            bHandledDead = true;
            mcs.ActiveCages--;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// Replaces the base collision: touching a cage never hurts or bounces the player, and only a
    /// player above the cage's origin breaks it.
    /// </summary>
    public override void OnCollisionEnter2D(Collision2D other)
    {
        PlayerController player = other.gameObject.GetComponent<PlayerController>();
        if (player != null)
        {
            Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
            if (rb.transform.position.y > transform.position.y)
            {
                Died();
            }
        }
    }

}
