/*
 * Base class for enemies. Each frame, Update runs a ground check and steps the sprite animation,
 * then calls the overridable UpdateMotion and UpdateAttacks; it does nothing once bHandledDead is
 * set. Start caches the body, the MasterControllerScript and the player by object name, and copies
 * Health into the working m_health. It also destroys any object spawned below y = -10.
 * Projectiles, direct damage or a player landing on top lower m_health. At zero, Died flings the
 * body, moves it to the NoCollide layer, schedules destruction after 4 seconds and awards score.
 */
using System.Linq;
using UnityEngine;

public class EnemyController : MonoBehaviour
{
    protected Rigidbody2D m_myBody;

    protected MasterControllerScript mcs;
    protected PlayerController playerScript;

    public GameObject[] collisionFeet;
    public LayerMask m_whatIsGround;

    SpriteRenderer m_mySpriteRenderer;
    public Sprite[] idleSprites; 
    Sprite[] currentSpriteCollection;
    int iSpriteIndex;
    float fAnimTimer;

    public float JumpForce = 1200f;
    public float MoveTowardPlayerSpeed = 1f;

    int iJumpCounter = 0;

    float fHackAssNoJumpDelay = 0;


    /// <summary>
    /// Working health that damage lowers; Health stays the configured maximum, and Died scores from
    /// it.
    /// </summary>
    protected float m_health;
    public float Health = 1;


    public Vector2 MoveDirection = new Vector2(-1, 0);


    public ShotInfo[] Attacks;

    public bool bHandledDead = false;

    public bool bStaticObstacle = false;




    // Use this for initialization
    protected virtual void Start ()
    {
        m_myBody = GetComponent<Rigidbody2D>();
        m_mySpriteRenderer = GetComponent<SpriteRenderer>();
        currentSpriteCollection = idleSprites;
        iSpriteIndex = 0;

        mcs = GameObject.Find("MasterController").GetComponent<MasterControllerScript>();
        playerScript = GameObject.Find("TestMans").GetComponent<PlayerController>();

        m_health = Health;

        for (int i = 0; i < Attacks.Count(); ++i)
        {
            Attacks[i].Start(true);
        }

        if (transform.position.y < -10.0f)
        {
            Destroy(gameObject);
        }
	}

    /// <summary>
    /// Sets both the maximum and the current health, so calling it also restores full health.
    /// </summary>
    public void SetMaxHealth(float i)
    {
        Health = i;
        m_health = Health;
    }

    /// <summary>
    /// Reports grounded if any foot's 0.1 radius circle overlaps a ground-layer collider other than
    /// this object, and then resets iJumpCounter. Update ignores the return value.
    /// </summary>
    protected virtual bool UpdateGrounded()
    {
        if (fHackAssNoJumpDelay > 0)
        {
            return false;
        }

        bool bGrounded = false;

        foreach (GameObject feet in collisionFeet)
        {
            Collider2D[] colliders = Physics2D.OverlapCircleAll(new Vector2(feet.transform.position.x, feet.transform.position.y), .1f, m_whatIsGround);
            for (int i = 0; i < colliders.Length; i++)
            {
                if (colliders[i].gameObject != gameObject)
                {
                    bGrounded = true;
                    iJumpCounter = 0;
                }
            }
        }

        return bGrounded;
    }

    // Update is called once per frame
    public virtual void Update ()
    {
        if (bHandledDead)
        {
            return;
        }

        UpdateGrounded();

        UpdateSprites();


        // Input Motion
        UpdateMotion();



        // Attack Control
        UpdateAttacks();


        if (fAnimTimer > 0)
        {
            fAnimTimer -= Time.deltaTime;
        }


        if (fHackAssNoJumpDelay > 0)
        {
            fHackAssNoJumpDelay -= Time.deltaTime;
        }
	}

    /// <summary>
    /// Fires only once the enemy is left of x = 12, passing Vector2.zero as the direction. Speed is
    /// 12 + 3.5 × the multiplier, so a multiplier of 1 gives 15.5.
    /// </summary>
    public virtual void UpdateAttacks()
    {
        for (int i = 0; i < Attacks.Count(); ++i)
        {
            Attacks[i].Update();

            if (transform.position.x < 12.0f)
            {
                float speed = 12.0f + 3.5f * mcs.GetEnemySpeedMultiplier();
                Attacks[i].TryFire(transform.position, Vector2.zero, speed);
            }
        }
    }

    /// <summary>
    /// Zeroes only the z rotation so the sprite stays upright in 2D.
    /// </summary>
    public virtual void StayVertical()
    {
        Vector3 vRotation = transform.rotation.eulerAngles;
        vRotation.z = 0;
        transform.rotation = Quaternion.Euler(vRotation);
    }

    public virtual void Died()
    {
        if (bHandledDead)
        {
            return;
        }

        // Detaching first lets the body fall on its own instead of following a parent.
        transform.parent = null;

        bHandledDead = true;

        if (m_myBody != null)
        {
            // Hands the body to physics with a random spin and an upward kick of 600 to 1200, so
            // the corpse tumbles away.
            m_myBody.isKinematic = false;
            m_myBody.fixedAngle = false;
            m_myBody.AddTorque(Random.value * 200);
            m_myBody.AddForce(Vector2.up * (600 + Random.value * 600));
        }

    

        gameObject.layer = LayerMask.NameToLayer("NoCollide");

        Destroy(gameObject, 4);

        // Uses the maximum Health truncated to an int, so an enemy with 2.5 health scores 200.
        mcs.AddScore((int)Health * 100);
    }

    /// <summary>
    /// Impetus grows by half of itself per unit of multiplier: speed 1 at multiplier 2 gives 1 + 1
    /// × 0.5 × 2 = 2 units per second along MoveDirection. z is restored so movement never changes
    /// depth.
    /// </summary>
    public virtual void UpdateMotion()
    {
        if (mcs == null)
        {
            return;
        }
        float impetus = MoveTowardPlayerSpeed;

        impetus += impetus * 0.5f * mcs.GetEnemySpeedMultiplier();

        Vector3 vMovement = transform.position;

        float originalz = vMovement.z;

        vMovement += new Vector3(MoveDirection.x, MoveDirection.y , 0) * impetus * Time.deltaTime;

        vMovement.z = originalz;

        transform.position = vMovement;

        StayVertical();
    }

    /// <summary>
    /// Shows one frame and then waits 0.2 seconds; Update counts fAnimTimer down after this runs.
    /// </summary>
    void UpdateSprites()
    {
        if (fAnimTimer > 0)
        {
            return;
        }

        if (currentSpriteCollection == null || currentSpriteCollection.Length == 0)
        {
            return;
        }

        if (iSpriteIndex >= currentSpriteCollection.Count())
        {
            iSpriteIndex = 0;
        }

        m_mySpriteRenderer.sprite = currentSpriteCollection[iSpriteIndex];
        iSpriteIndex++;
        fAnimTimer = 0.2f;
    }

    public virtual void TakeDamage(Projectile p)
    {
        m_health -= p.DamageOnHit;
        if (m_health <= 0)
        {
            Died();
        }
    }

    // Take damage from some source other than our ammo.
    public virtual void TakeDamage(float fDamage)
    {
        m_health -= fDamage;
        if (m_health <= 0)
        {
            Died();
        }
    }

    public virtual void OnDestroy()
    {

    }

    /// <summary>
    /// A player above this enemy's origin stomps it for 3 damage unless it is a static obstacle; in
    /// every other case the player takes 1. The player is pushed up with force 400 either way, and
    /// a static obstacle dies after any player contact.
    /// </summary>
    public virtual void OnCollisionEnter2D(Collision2D other)
    {
        PlayerController player = other.gameObject.GetComponent<PlayerController>();
        if (player != null)
        {
            if (!bStaticObstacle && player.transform.position.y > transform.position.y)
            {
                TakeDamage(3f);
            }
            else
                player.TakeDamage(1);

            Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
            if (rb != null)
            {
                rb.AddForce(new Vector2(0, 400.0f));
            }

            if (bStaticObstacle)
            {
                Died();
            }
        }

     

    }

}
