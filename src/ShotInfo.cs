/*
 * Paces firing for one weapon in bursts, with a short delay between shots and a longer delay
 * between bursts. Callers run Start once, tick Update every frame and call TryFire to shoot.
 * TryFire spawns and aims a projectile only when both timers have run out.
 */
using UnityEngine;

// Make sure it gets serialized
[System.Serializable]
public class ShotInfo
{
	public GameObject ProjectileToFire;
	public int ShotsInBurst;
	public float DelayBetweenShotsInBurst;
	public float DelayBetweenBursts;
	private int iShotsRemainingInBurst;
	private float fBetweenBurstsTimer;
	private float fBetweenShotsTimer;
	private bool bDuringBurst;

	public bool OnceBurstStartsAutoFireOn;
	
	public void Start(bool bIsMonster)
	{
		if(bIsMonster)
		{
			// Monsters start with a random fraction of the burst delay so they stagger their fire;
			// otherwise the timer starts at zero and the first shot can go at once.
			fBetweenBurstsTimer = DelayBetweenBursts * Random.value;
			bDuringBurst = false;
		}
		iShotsRemainingInBurst = ShotsInBurst;
	}
	
	public void Update()
	{
		TickTimers();
	}
	
	private void TickTimers()
	{
		if(!bDuringBurst)
		{
			
			if(fBetweenBurstsTimer >0)
				fBetweenBurstsTimer -= Time.deltaTime;
			
			if(fBetweenBurstsTimer <= 0)
			{
				bDuringBurst = false;
				fBetweenShotsTimer = 0;
			}
			
		}
		else
		{
			
			if(ShotsInBurst > 1)
			{
				if(fBetweenShotsTimer > 0)
					fBetweenShotsTimer -= Time.deltaTime;
			}
			
		}
	}
	
	public bool ShouldAutoFire()
	{
		return bDuringBurst && OnceBurstStartsAutoFireOn;
	}
	
	public void TryFire(Vector3 vOrigin, Vector2 direction, float fSpeed)
	{
		if(fBetweenBurstsTimer <= 0 && fBetweenShotsTimer <= 0)
		{
			GameObject go = GameObject.Instantiate(ProjectileToFire);
			go.transform.position = vOrigin;
			
			Projectile p = go.GetComponent<Projectile>();
			
			// Launch sequence determination
			if(p.UsePhysicsToLaunch)
			{
				// A physics launch ignores the passed direction and speed and pushes the body
				// using the projectile's own values.
				Vector2 initPulse = p.vDirection;
				// Drift adds a random offset in the range from minus drift to plus drift on each
				// axis before normalizing; with drift 0.1 and direction (1,0), x lands between 0.9
				// and 1.1.
				initPulse.x += p.PhysicsLaunchDrift * -1 + Random.value * p.PhysicsLaunchDrift * 2;
				initPulse.y += p.PhysicsLaunchDrift * -1 + Random.value * p.PhysicsLaunchDrift * 2;
				initPulse.Normalize();
				Debug.Log("Firing in this direction: " + initPulse + " at speed " + p.fSpeed);
				
				Rigidbody2D rb = p.GetComponent<Rigidbody2D>();
				rb.AddForce(initPulse * p.fSpeed);
			}
			else
			{
				p.fSpeed = fSpeed;
				if(direction != Vector2.zero)
					p.vDirection = direction;
				
				Vector2 dir = p.vDirection;
				dir.x += p.PhysicsLaunchDrift * -1 + Random.value * p.PhysicsLaunchDrift * 2;
				dir.y += p.PhysicsLaunchDrift * -1 + Random.value * p.PhysicsLaunchDrift * 2;
				dir.Normalize();
				p.vDirection = dir;
			}
			
			iShotsRemainingInBurst--;
			
			// Don't have a delay after last one, but set "between bursts" to instead
			fBetweenShotsTimer = DelayBetweenShotsInBurst;
			// With ShotsInBurst set to 3, the first two shots keep the burst going, and the third
			// resets the count and starts the between-bursts delay.
			if(iShotsRemainingInBurst <= 0)
			{
				fBetweenBurstsTimer = DelayBetweenBursts;
				bDuringBurst = false;
				iShotsRemainingInBurst = ShotsInBurst;
			}
			else
			{
				bDuringBurst = true;
			}
			
		}
	}
}
