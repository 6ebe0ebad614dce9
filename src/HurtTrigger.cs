using UnityEngine;

public class HurtTrigger : MonoBehaviour
{
	public float DelayBetweenFiring = 0.5f;
	public float JumpForceOnTouch = 0f;
	public float DamageOnTouch = 1f;

	private float m_fFireDelay;

	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{
		if(m_fFireDelay > 0)
			m_fFireDelay -= Time.deltaTime;
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		// The player is recognised by object name; other things are only checked for
		// EnemyController.
		if(other.gameObject.name == "TestMans")
		{
			HandleTouchPlayer(other);
		}
		else
		{
			EnemyController ec = other.GetComponent<EnemyController>();
			if(ec != null)
			{
				if(JumpForceOnTouch != 0)
				{
					Rigidbody2D rb2 = other.GetComponent<Rigidbody2D>();
					if(rb2 != null)
					{
						// Enemies get half the launch force the player gets.
						rb2.AddForce(new Vector2(0, JumpForceOnTouch/2));
					}
				}
			}
		}
	}

	void HandleTouchPlayer(Collider2D other)
	{
		// A touch within the delay of the last one does nothing.
		if(m_fFireDelay <= 0)
		{
			m_fFireDelay = DelayBetweenFiring;
		}
		else
			return;
		
		PlayerController p = other.GetComponent<PlayerController>();

		// Invulnerable players take no damage, no launch and no cratering.
		if (p.CantBeDamaged())
			return;

		p.TakeDamage(DamageOnTouch);
		
		// hack - the idea here was that the spike hazards would launch other people.
		if (JumpForceOnTouch != 0)
		{
			Rigidbody2D rb2 = other.GetComponent<Rigidbody2D>();
			if (rb2 != null)
			{
				rb2.AddForce(new Vector2(0, JumpForceOnTouch));
			}
		}

		// Touching a crater-style trigger also bombs out its parent block.
		GroundBlockMovementScript gbs = GetComponentInParent<GroundBlockMovementScript>();
		if(gbs != null)
		{
			gbs.BombedOut();
		}
	}
}
