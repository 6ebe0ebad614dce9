/*
 * Scrolls a ground block left at the master controller's ground speed and destroys it once it is
 * fully past the left side. A projectile that touches the block is destroyed, and if it craters
 * terrain the block is bombed out. Bombing out swaps the sprite, attaches an explosion and a hurt
 * trigger as children, flings any alert child upward and kills any building child.
 */
using UnityEngine;

public class GroundBlockMovementScript : MonoBehaviour
{
	public Vector2 PlacementOffset;
	public float WidthInUnits;
	public float fMoveSpeed;
	
	private MasterControllerScript mcs;
	public bool bMadeFirstMove;
	public Sprite BombedOutSprite;


	// Use this for initialization
	void Start()
	{
		mcs = GameObject.Find("MasterController").GetComponent<MasterControllerScript>();
	}
	
	// Update is called once per frame
	void Update()
	{
		Vector3 pos = transform.position;
		pos.x -= mcs.GetGroundMoveSpeed() * Time.deltaTime;
		// On the very first frame the block moves twice the usual distance.
		if(!bMadeFirstMove)
		{
			pos.x -= mcs.GetGroundMoveSpeed() * Time.deltaTime;
			bMadeFirstMove = true;
		}
		// Wider blocks travel further left before removal: a width of 2 is removed below x -12,
		// and a width of 6 below x -14.
		if(pos.x < -12 - (WidthInUnits - 2)*0.5f)
		{
			Destroy(gameObject);
		}
		transform.position = pos;
	}
	
	void OnTriggerEnter2D(Collider2D coll)
	{
		Projectile proj = coll.gameObject.GetComponent<Projectile>();
		if(proj != null)
		{
			if(proj.ShouldCraterTerrain)
				BombedOut();
				
			Destroy(proj.gameObject);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		Projectile proj = coll.gameObject.GetComponent<Projectile>();
		if(proj != null)
		{
			if(proj.ShouldCraterTerrain)
				BombedOut();
			
			Destroy(proj.gameObject);
		}
	}
	
	public void BombedOut()
	{
		SpriteRenderer sRend = GetComponent<SpriteRenderer>();
		// If the block already shows the bombed sprite, it was bombed before, so a repeat hit
		// spawns nothing new.
		if(sRend.sprite == BombedOutSprite)
			return;
		
		sRend.sprite = BombedOutSprite;

		GameObject go = Instantiate(Resources.Load("MineExplosion")) as GameObject;
		go.transform.position = this.transform.position;
		go.transform.parent = this.transform;

		GameObject go2 = Instantiate(Resources.Load("BombedOutHurtTrigger")) as GameObject;

		Vector3 pos = this.transform.position;
		pos.y += 0.25f;

		go2.transform.position = pos;
		go2.transform.parent = this.transform;

		AlartScript alart = GetComponentInChildren<AlartScript>();
		if (alart != null)
		{
			GameObject goAlart = alart.gameObject;
			Rigidbody2D rb2d = goAlart.GetComponent<Rigidbody2D>();
			rb2d.isKinematic = false;
			rb2d.fixedAngle = false;
			rb2d.AddTorque(Random.value * 900f);
			rb2d.AddForce(Vector2.up * (300 + Random.value * 400));

			// Only a block with an alert child stops colliding and is destroyed four seconds
			// later.
			gameObject.layer = LayerMask.NameToLayer("NoCollide");

			Destroy(gameObject, 4f);
		}

		CrushableBuilding cb = GetComponentInChildren<CrushableBuilding>();
		if(cb != null)
			cb.Died(false);
	}
}
