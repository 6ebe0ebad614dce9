/*
 * Moves a shot in a straight line unless it is launched by physics, loops its sprites every 0.1 s,
 * and destroys it after its lifetime or once it passes x = 12. On hitting an enemy, by collision
 * or trigger, it hands itself to the enemy's TakeDamage; on colliding with a player it applies
 * DamageOnHit. Either hit spawns the impact particle, which lasts two seconds, and destroys the
 * shot.
 */
using UnityEngine;
using System.Linq;

public class Projectile : MonoBehaviour
{
	//lame animatino acrap
	private SpriteRenderer m_mySpriteRenderer;
	public Sprite[] idleSprites;
	private Sprite[] currentSpriteCollection;
	private int iSpriteIndex;
	private float fAnimTimer;
	
	
	//logic
	public float Lifetime = 5.0f;
	private float fLifeRemaining;
	public float DamageOnHit;
	public Vector2 vDirection;
	public float fSpeed;
	/// <summary>
	/// When true, UpdateMotion moves nothing here, so motion is left to whatever launched the shot
	/// or to an override.
	/// </summary>
	public bool UsePhysicsToLaunch;
	public float PhysicsLaunchDrift;
	

    public bool ShouldCraterTerrain;
    public GameObject ParticleOnImpact;
	
	// Use this for initialization
	void Start () 
	{
		m_mySpriteRenderer = GetComponent<SpriteRenderer>();
		currentSpriteCollection = idleSprites;
		iSpriteIndex = 0;
		
		fLifeRemaining = Lifetime;
	}
	
	// Update is called once per frame
	public virtual void Update () 
	{
		UpdateSprites();
		UpdateMotion();
		
		fLifeRemaining -= Time.deltaTime;
		if(fLifeRemaining <= 0) Destroy(gameObject);
		
		//despawn out of bound
		if(transform.position.x > 12) Destroy(gameObject);
	
	}
	
	
	public virtual void UpdateMotion()
	{
		if(!UsePhysicsToLaunch)
		{
			//just move in a specific movement pattern
			Vector2 vNewPos = transform.position;
			vNewPos += vDirection*fSpeed*Time.deltaTime;
			transform.position = vNewPos;
		}
	}
	
	void UpdateSprites()
	{
		//only animate at the defined rate
		if(fAnimTimer > 0) fAnimTimer -= Time.deltaTime;
		if(fAnimTimer > 0) return;
		
		if(currentSpriteCollection == null || currentSpriteCollection.Length == 0) return;
		
		//loop the animation
		if(iSpriteIndex >= currentSpriteCollection.Count()) iSpriteIndex = 0;	
		
		m_mySpriteRenderer.sprite = currentSpriteCollection[iSpriteIndex];
		iSpriteIndex++;
		fAnimTimer = 0.1f;
		
	}
	
	private void ProjectileImpact()
	{
		if(ParticleOnImpact != null)
		{
			GameObject bloodTemp = Instantiate(ParticleOnImpact);
			bloodTemp.transform.position = transform.position;
			Destroy(bloodTemp, 2);
		}
	}
	
	
	/// <summary>
	/// Colliding with anything other than an enemy or a player leaves the shot alive.
	/// </summary>
	void OnCollisionEnter2D(Collision2D coll)
	{
		//check for shooting an enemy
		EnemyController enemyScript = coll.gameObject.GetComponent<EnemyController>();
		if(enemyScript != null)
		{
			enemyScript.TakeDamage(this);
			ProjectileImpact();
			Destroy(gameObject);
		}
		else
		{
			//check for shooting players
			PlayerController playerScript = coll.gameObject.GetComponent<PlayerController>();
			if(playerScript != null)
			{
				playerScript.TakeDamage(DamageOnHit);
				ProjectileImpact();
				Destroy(gameObject);
			}
		}
	}
	
	/// <summary>
	/// Triggers react only to enemies, so a trigger contact with a player does nothing.
	/// </summary>
	void OnTriggerEnter2D(Collider2D other)
	{
		//check for passing through an enemy
		EnemyController enemyScript = other.gameObject.GetComponent<EnemyController>();
		if(enemyScript != null)
		{
			enemyScript.TakeDamage(this);
			ProjectileImpact();
			Destroy(gameObject);
		}
	}
	
}
