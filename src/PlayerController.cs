/*
 * Drives the player character each frame. It reads the arrow keys and space, slides the character
 * within one unit of a fixed x of -3, jumps, floats and fires, and checks the feet for ground and
 * crushable buildings. Update is the hub: it runs the death check, sprite animation, grounding,
 * allies and attack, then all timers, and only outside the attract screen does it take input and
 * move. Allies live in two places: listAttachedAllies for firing, jump boosts and absorbing hits,
 * and a ten-slot array of head-stack positions. The MasterController object, found by name in
 * Start, receives movement and death events and supplies score and wave for the HUD.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PlayerController : MonoBehaviour
{
	private Rigidbody2D m_myBody;
	
	
	/// <summary>
	/// Horizontal offset from the resting x of -3, clamped to -1..1; it also sets the sprite
	/// animation rate and the main gun's shot speed.
	/// </summary>
	private float fDeltaFromCenter;
	
	
	public float JumpForce = 1200;
	public GameObject[] collisionFeet;
	public LayerMask m_whatIsGround;
	private bool bOnGround;
	/// <summary>
	/// 0 on the ground, 1 after the ground jump, 2 after the air jump; at 2 no more jumps start
	/// until landing or a hard building crush resets it.
	/// </summary>
	private int iJumpCounter = 0;
	// An air jump needs a fresh press of jump, so holding it to float does not spend it.
	private bool bJumpHeldLastFrame;
	/// <summary>
	/// Set to 0.2 s on every jump; while it is positive, touching ground does not count, so feet
	/// still overlapping the floor at takeoff do not reset the jump counter.
	/// </summary>
	private float fHackAssNoJumpDelay = 0;
	/// <summary>
	/// Counts buildings crushed while falling with no other ground touched in between; landing on
	/// anything else resets it.
	/// </summary>
	public int iCrushedBuildingsCombo = 0;
	
	
	private MasterControllerScript mcs;
	
	
	
	//animation n stuff
	private SpriteRenderer m_mySpriteRenderer;
	public Sprite[] idleSprites;
	public Sprite[] injuredSprites;
	private Sprite[] currentSpriteCollection;
	private int iSpriteIndex;
	private float fAnimTimer;
	
	
	
	//ally mechanics
	public GameObject baseProjectile;
	public List<AllyController> listAttachedAllies;
	/// <summary>
	/// Ten slots, sized in Start; a null slot is empty, and a slot's index sets its height above
	/// the player.
	/// </summary>
	private GameObject[] alliesStackedOnMyHead;
	/// <summary>
	/// Seconds until the head stack gets fresh random jitter.
	/// </summary>
	private float fTimerToShuffleStack;
	/// <summary>
	/// Seconds of invulnerability left after a hit; while it is positive the sprite flickers and
	/// uses the injured set.
	/// </summary>
	private float fDamageImmunityTimer = 0;
	
	
	//attacking
	public ShotInfo Attack;
	
	
	//jump logic
	private float fTimeFromStartOfJump;
	/// <summary>
	/// Float seconds left for the current jump, set from the attached allies on each ground jump.
	/// </summary>
	private float fPeachFloatTimeRemaining;
	public GameObject DoubleJumpParticle;
	public GameObject PeachFloatParticle;
	/// <summary>
	/// Float particle instance parented to the player; non-null means a float effect is showing.
	/// </summary>
	private GameObject boundPeachFloatParticle;
	
	
	//health n stuff
	public float MaxHealth;
	private float fHealthRemaining;
	public Texture texHeartIcon;
	public GUIStyle fontStyle;
	private bool bDead;
	
	
	//sounds
	public AudioSource Speakerbox;
	public AudioClip wavGainAlly;
	public AudioClip wavLoseAlly;
	
	
	
	// Use this for initialization
	void Start () 
	{
		m_myBody = GetComponent<Rigidbody2D>();
		m_mySpriteRenderer = GetComponent<SpriteRenderer>();
		currentSpriteCollection = idleSprites;
		iSpriteIndex = 0;
		mcs = GameObject.Find("MasterController").GetComponent<MasterControllerScript>();
		listAttachedAllies = new List<AllyController>();
		
		Attack.Start(false);
		
		alliesStackedOnMyHead = new GameObject[10];
		
		fHealthRemaining = MaxHealth;
		bDead = false;
	}
	
	
	
	/// <summary>
	/// The particle stops emitting and is destroyed two seconds later so existing particles can
	/// fade, then the body is made non-kinematic again unless health has run out.
	/// </summary>
	void EndPeachFloat()
	{
		if(boundPeachFloatParticle != null)
		{
			ParticleSystem ps = boundPeachFloatParticle.GetComponent<ParticleSystem>();
			ps.Stop();
			Destroy(boundPeachFloatParticle, 2);
			boundPeachFloatParticle = null;
		}
		
		if(!IsDead()) m_myBody.isKinematic = false;	
	}
	
	
	/// <summary>
	/// Returns the lowest empty slot index, or -1 when every slot holds an ally.
	/// </summary>
	public int GetNextSpotForStackingOnHead()
	{
		for(int i=0; i<alliesStackedOnMyHead.Count(); i++)
		{
			if(alliesStackedOnMyHead[i] == null) return i;
		}
		return -1;                
	}
	
	
	/// <summary>
	/// For every empty slot, each occupied slot after it moves down by one, and passes repeat until
	/// nothing moves. Example: [A, null, B, C] becomes [A, B, C, null] in the first pass, and the
	/// second pass finds nothing to move.
	/// </summary>
	public void CollapseHeadStack()
	{
		bool bChangedSomething = true;
		while(bChangedSomething)
		{
			bChangedSomething = false;
			for(int i=0; i<alliesStackedOnMyHead.Count(); i++)
			{
				
				//find an empty spot
				if(alliesStackedOnMyHead[i] == null)
				{
					//find the LAST occupied spot who's > spot i
					for(int j=i+1; j<alliesStackedOnMyHead.Count(); j++)
					{
						if(alliesStackedOnMyHead[j] != null)
						{
							bChangedSomething = true;
							alliesStackedOnMyHead[j-1] = alliesStackedOnMyHead[j];
							alliesStackedOnMyHead[j] = null;
						}
					}
				}
				
			}
		}
		
		PointAllStackedAlliesTowardSpot();
	}
	
	
	/// <summary>
	/// Slot 0 sits 1.25 above the player and each later slot 1.25 higher, with random jitter of up
	/// to 0.5 sideways and 0.2 vertically. Empty slots still take up height, so gaps stay until the
	/// stack is collapsed.
	/// </summary>
	public void PointAllStackedAlliesTowardSpot()
	{
		Vector3 vIterate = transform.position;
		vIterate.y += 1.25f;
		for(int i=0; i<alliesStackedOnMyHead.Count(); i++)
		{
			if(alliesStackedOnMyHead[i] != null)
			{
				AllyController attachScript = alliesStackedOnMyHead[i].GetComponent<AllyController>();
				attachScript.vStackOnHeadPosition = vIterate;
				attachScript.vStackOnHeadPosition.x += - 0.5f + Random.value*1.0f;
				attachScript.vStackOnHeadPosition.y += - 0.2f + Random.value*0.4f;
			}
			
			vIterate.y += 1.25f;
		}
	}
	
	
	/// <summary>
	/// When all ten slots are full the ally is switched to orbiting the player instead; this method
	/// does not add it to listAttachedAllies.
	/// </summary>
	public void StackAllyOnHead(GameObject ally)
	{		
		AllyController attachScript = ally.GetComponent<AllyController>();
		int iNextSpot = GetNextSpotForStackingOnHead();
		if(iNextSpot == -1)
		{
			//no place to stack allies, orbit player instead
			attachScript.AttachToPlayerStyle = AllyController.AttachStyle.orbit_player;
			
		}
		else
		{			
			
			alliesStackedOnMyHead[iNextSpot] = ally;
			PointAllStackedAlliesTowardSpot();
		}
	}
	
	/// <summary>
	/// Tests a 0.1-radius circle at each foot against the ground layers. A building touched while
	/// falling is a hard crush: it bumps the combo, zeroes vertical speed, kicks upward by 400 (600
	/// with up held) and refunds both jumps. A crush never sets bOnGround, so a chain of crushes
	/// keeps the combo alive.
	/// </summary>
	protected virtual bool UpdateGrounded()
	{
		bOnGround = false;
		
		foreach(GameObject feet in collisionFeet)
		{
			Collider2D[] collisions = Physics2D.OverlapCircleAll(new Vector2(feet.transform.position.x, feet.transform.position.y), 0.1f, m_whatIsGround);
			for(int i=0; i<collisions.Length; i++)
			{
				if(collisions[i].gameObject != gameObject)
				{
					//did i just crush a building?
					CrushableBuilding building = collisions[i].GetComponent<CrushableBuilding>();
					if(building != null)
					{
						bool bHardJump = m_myBody.velocity.y<0;
						building.Died(bHardJump);
						if(bHardJump)
						{
							iCrushedBuildingsCombo++;
							// The popup starts at the second crush in a chain, reading "x2".
							if(iCrushedBuildingsCombo > 1)
							{
								//show popup text
								GameObject comboCounterPopout = Instantiate(Resources.Load("CrushComboText")) as GameObject;
								TextMesh textMesh = comboCounterPopout.GetComponent<TextMesh>();
								textMesh.text = "x" + iCrushedBuildingsCombo;	
								Vector3 vPopoutPosition = transform.position;
                                vPopoutPosition.y += 2.0f;
								comboCounterPopout.transform.position = vPopoutPosition;
							}
							
							//replenish my jump
							float fKickForce = 400;
							if(Input.GetKey(KeyCode.UpArrow)) fKickForce *= 1.5f;
							
							Vector2 vMyVelocity = m_myBody.velocity;
							// Zeroing vertical speed first makes the bounce the same height
							// however fast the player was falling.
							vMyVelocity.y = 0;
							m_myBody.velocity = vMyVelocity;
							m_myBody.AddForce(new Vector2(0, fKickForce));
							fTimeFromStartOfJump = 0;
							iJumpCounter = 0;
						}
					}
					else
					{
						//touching something else other than me
						if(fHackAssNoJumpDelay <= 0)
						{
							bOnGround = true;
							iJumpCounter = 0;
						}
					}
				}
			}
		}
		
		if(bOnGround)
		{
			fTimeFromStartOfJump = 0.0f;
			iCrushedBuildingsCombo = 0;
			
			//always end peach float when you land
			EndPeachFloat();
		}
		
		return bOnGround;
	}
	
	
	
	
	/// <summary>
	/// Frame time is 0.1 - 0.06 × fDeltaFromCenter, so sprites change every 0.04 s at the right
	/// edge, 0.1 s at center and 0.16 s at the left edge; Update counts the timer down.
	/// </summary>
	void UpdateSprites()
	{
		//change our animation over to injured sprites if we're hit
		if(CantBeDamaged()) currentSpriteCollection = injuredSprites;
		else currentSpriteCollection = idleSprites;
		
		//only animate at the defined rate
		if(fAnimTimer > 0) return;
		if(currentSpriteCollection == null || currentSpriteCollection.Length == 0) return;
		
		//loop the animation
		if(iSpriteIndex >= currentSpriteCollection.Count()) iSpriteIndex = 0;	
		m_mySpriteRenderer.sprite = currentSpriteCollection[iSpriteIndex];
		iSpriteIndex++;
		fAnimTimer = 0.1f - 0.06f*fDeltaFromCenter;
		
	}
	
	
	
	public bool CantBeDamaged()
	{
		return fDamageImmunityTimer > 0;
	}
	
	
	
	/// <summary>
	/// Hits during immunity are ignored. Otherwise a hit starts one second of immunity, and if any
	/// allies are attached, one chosen at random has Died called and is removed in place of health
	/// loss; health drops by the full amount only with no allies.
	/// </summary>
	public void TakeDamage(float fDamageAmount)
	{
		if(CantBeDamaged()) return;
		
		fDamageImmunityTimer = 1.0f;
		
		if(listAttachedAllies.Count > 0)
		{
			//random chance of losing one of your allies
			int iLoseAlly = Random.Range(0, listAttachedAllies.Count);
			AllyController alData = listAttachedAllies[iLoseAlly];
			GameObject scapegoatAlly = alData.gameObject;
			
			//make sure to remove this ally from any head stack
			for(int i=0; i<alliesStackedOnMyHead.Length; i++) if(alliesStackedOnMyHead[i] == scapegoatAlly) alliesStackedOnMyHead[i] = null;
			
			alData.Died();
			listAttachedAllies.Remove(alData);
		}
		else
		{
			fHealthRemaining -= fDamageAmount;	
		}
	}
	
	
	/// <summary>
	/// bDead lets this run once, though Update calls it on every frame that health is at or below
	/// zero. The body gets a random spin and an upward push of 600 to 1200, moves to the NoCollide
	/// layer and is destroyed after four seconds.
	/// </summary>
	public void Died()
	{
		if(bDead) return;
		bDead = true;
		if(m_myBody != null)
		{
			m_myBody.isKinematic = false;
			m_myBody.fixedAngle = false;
			m_myBody.AddTorque(Random.value*8000);
			m_myBody.AddForce(Vector2.up * (600 + Random.value*600));
		}
		gameObject.layer = LayerMask.NameToLayer("NoCollide");
		Destroy(gameObject, 4.0f);
		
		mcs.OnPlayerDied();
	}
	
	/// <summary>
	/// Judged by remaining health, not by the bDead flag.
	/// </summary>
	public bool IsDead()
	{
		return fHealthRemaining <= 0;
	}
	
	
	public void OnGUI()
	{
		//lock the rotation so you cant turn sideways and fuck everything up
		Vector3 vPlayerRotation = transform.rotation.eulerAngles;
		// Euler z lies in 0..360, so values above 180 are tilts the other way; the clamp keeps the
		// angle within 20 degrees of upright, 340..360 or 0..20.
		float fRot = vPlayerRotation.z;
		if(fRot > 180)
		{
			if(fRot < 340) fRot = 340;
		}
		else
		{
			if(fRot > 20) fRot = 20;
		}
		vPlayerRotation.z = fRot;
		transform.rotation = Quaternion.Euler(vPlayerRotation);
		
		Rect heartRect = new Rect(16, 16, 32, 32);
		// One heart per started unit of health: 2.5 health draws three hearts, 48 pixels apart.
		for(int i=0; i<fHealthRemaining; i++)
		{
			GUI.DrawTexture(heartRect, texHeartIcon);
			heartRect.x += 48;	
		}
		
		
		
		GUI.Label(new Rect(250, 16, 140, 32), "Score: " + mcs.iScore, fontStyle);
		GUI.Label(new Rect(450, 16, 140, 32), "Crush Chain: x" + iCrushedBuildingsCombo, fontStyle);
		GUI.Label(new Rect(700, 16, 140, 32), "Wave: " + mcs.iWhatWaveIsIt, fontStyle);
		
		
	}
	
	/// <summary>
	/// Every attached ally gets its burst-fire check each frame, with or without fire input.
	/// </summary>
	void UpdateAllies()
	{
		foreach(AllyController allyData in listAttachedAllies)
		{
			allyData.CheckBurstFire();
		}
	}
	
	
	
	void Update()
	{
		if(fHealthRemaining <= 0) Died();
		
		//check for you falling
		if(!IsDead())
		{
			// Falling below y = -5 puts the player back at y = 2 at the same x rather than killing
			// them.
			if(transform.position.y<-5)
			{
				Vector3 vCaughtPosition = transform.position;
				vCaughtPosition.y = 2;
				transform.position = vCaughtPosition;
				bOnGround = false;
			}
		}
		
		UpdateSprites();
		
		if(!IsDead())
		{
			UpdateGrounded();
			
			UpdateAllies();
			
			Attack.Update();
		}
		
		
		if(fAnimTimer > 0) fAnimTimer -= Time.deltaTime;
		if(fHackAssNoJumpDelay > 0) fHackAssNoJumpDelay -= Time.deltaTime;
		
		//I took damage
		if(fDamageImmunityTimer > 0) 
        {
			// Toggling enabled every frame while immune makes the flicker; the check below turns
			// the renderer back on once immunity ends so it never stays hidden.
			fDamageImmunityTimer -= Time.deltaTime;
			
			//flicker really fast
			m_mySpriteRenderer.enabled = !m_mySpriteRenderer.enabled;
		}
		if(fDamageImmunityTimer <= 0)
        {
			m_mySpriteRenderer.enabled = true;
		}
		
		if(fTimerToShuffleStack > 0) fTimerToShuffleStack -= Time.deltaTime;
		// While airborne the stack is re-jittered every frame; on the ground it happens at random
		// intervals of up to three seconds.
		if(fTimerToShuffleStack <= 0 || !bOnGround)
		{
			fTimerToShuffleStack = Random.value*3;
			PointAllStackedAlliesTowardSpot();
		}
		
		if(!bOnGround) 
        {
			fTimeFromStartOfJump += Time.deltaTime;	
		}
		
		
		float fMoveSpeed = 1;
		
		
		// On the attract screen the player is pinned to x = -3 and the method returns before
		// reading any input.
		if(mcs.bAttractScreen) 
		{
			//has to stay still
			Vector3 vStayFixed = transform.position;
			vStayFixed.x = -3.0f;
			transform.position = vStayFixed;
		}
		
		if(IsDead() || mcs.bAttractScreen) return;
		
		// Stays true only when neither arrow key is held, which lets the offset drift back toward
		// center below.
		bool bMoveInput = true;
		if(Input.GetKey(KeyCode.RightArrow))
		{
			// Arrow keys move the offset at one unit per second, so holding right for half a
			// second from center gives 0.5.
			fDeltaFromCenter+=fMoveSpeed*Time.deltaTime;
			bMoveInput = false;
		}
		
		if(Input.GetKey(KeyCode.LeftArrow))
		{
			fDeltaFromCenter-=fMoveSpeed*Time.deltaTime;
			bMoveInput = false;
		}
		
		bool bJumpInput = Input.GetKey(KeyCode.UpArrow);
		// With the master controller's bJimAFK flag set, jump is pressed at random on about 8% of
		// frames, and fire below on about 6%.
		if(mcs.bJimAFK && Random.value>0.92f) bJumpInput=true;
		
		
		
		// Reset every frame so a float lasts only while jump is held; HandlePeachFloatLogic makes
		// the body kinematic again if it still qualifies.
		m_myBody.isKinematic = false;
		if(bJumpInput)
		{
			if(!bOnGround)
			{
				//cant end peach float unless we are actively pressing jump while decelerating
				HandlePeachFloatLogic();
			}
			
			// The first jump starts whenever jump is held with the counter at zero, and
			// iJumpCounter below 2 caps the total at two jumps.
			if((bJumpInput && iJumpCounter<2) && fHackAssNoJumpDelay<=0 && (iJumpCounter==0 || !bJumpHeldLastFrame))
			{
				HandleJumpLogic();
			}
		}
		bJumpHeldLastFrame = bJumpInput;
		
		if(bMoveInput)
		{		
			if(fDeltaFromCenter>0)
			{
				// With no horizontal input the offset returns to center at half the move speed,
				// stopping at zero rather than overshooting.
				fDeltaFromCenter-=Time.deltaTime*fMoveSpeed*0.5f;
				if(fDeltaFromCenter<0) fDeltaFromCenter = 0;
			}
			if(fDeltaFromCenter<0)
			{
				fDeltaFromCenter+=Time.deltaTime*fMoveSpeed*0.5f;
				if(fDeltaFromCenter>0) fDeltaFromCenter = 0;
			}
		}
		
		fDeltaFromCenter = Mathf.Clamp(fDeltaFromCenter, -1, 1);
		
		Vector3 vNewActualPosition = transform.position;
		// The offset maps to x between -4 and -2; an offset of 0.5 puts the player at -2.5.
		vNewActualPosition.x = -3.0f + fDeltaFromCenter;
		transform.position = vNewActualPosition;
		
		mcs.SetPlayerDeltaFromRootPosition(fDeltaFromCenter);
		
		
		
		
		//shooting logic
		bool bFireInput = Input.GetKey(KeyCode.Space);
		if(mcs.bJimAFK && Random.value>0.94f) bFireInput=true;
		
		// Main-gun shot speed is 12 + 5 × offset, from 7 at the left edge to 17 at the right.
		if(bFireInput)
		{
			//fire from the main gun
			Attack.TryFire(transform.position, new Vector2(1,0), 12+5*fDeltaFromCenter);
			
			//fire from allied units
			foreach(AllyController allyData in listAttachedAllies)
			{
				allyData.TryAttack();
			}
		}
		
	}
	
	/// <summary>
	/// Each ally with AddsJumpPower multiplies the force by 1.1, and float time is 1 s for the
	/// first float ally plus 0.5 s for each one after. With two jump allies and JumpForce 1200 the
	/// force is 1452, and an air jump uses 60% of it, 871.2; three float allies give 2 s.
	/// </summary>
	private void HandleJumpLogic()
	{
		//calculate our jumppower and peachfloattime's based on allies attached
		int iEnhancedJumps=0;
		float fMaxPeachFloatTime = 0;
		foreach(AllyController allyData in listAttachedAllies)
		{
			if(allyData.AddsJumpPower) iEnhancedJumps++;
			if(allyData.AddPeachFloatTime)
			{
				if(fMaxPeachFloatTime == 0) fMaxPeachFloatTime = 1.0f;
				else
				{
					fMaxPeachFloatTime += 0.5f;
				}
			}
		}
		
		//stop double jumping without an ally who lets us
		if(iJumpCounter==1 && iEnhancedJumps<1) return;
		
		// Returning before this increment leaves the counter at 1, so without a jump ally every
		// later press is refused until landing.
		iJumpCounter++;
		float fUseJumpForce = JumpForce;
		for(int i=0; i<iEnhancedJumps; i++) fUseJumpForce *= 1.1f;
		
		if(iJumpCounter==1) 
		{	
			//ground jump
			m_myBody.AddForce(new Vector2(0, fUseJumpForce));
			fTimeFromStartOfJump = 0;
			
			// Only a ground jump grants float time, so an air jump does not refill it.
			fPeachFloatTimeRemaining = fMaxPeachFloatTime;
		}
		else 
		{
			//air jump
			
			//simulate our gayly designed leg jostling via physics with a particle system
			GameObject boost = Instantiate(DoubleJumpParticle);
			boost.transform.position = transform.position;
			Destroy(boost, 1.0f);
			
			m_myBody.AddForce(new Vector2(0, fUseJumpForce*0.6f));
		}
		fHackAssNoJumpDelay = 0.2f;
	}
	
	/// <summary>
	/// A float needs more than 0.25 s since the jump started, zero or downward vertical speed, and
	/// float time left; the kinematic body is then not pulled by gravity while the time drains. Any
	/// frame that fails these ends the float.
	/// </summary>
	private void HandlePeachFloatLogic()
	{
		//if we free fell for 250 milliseconds, we qualify for peach float
		if(fTimeFromStartOfJump>0.25f && m_myBody.velocity.y<=0 && fPeachFloatTimeRemaining>0)
		{
			m_myBody.isKinematic = true;
			fPeachFloatTimeRemaining -= Time.deltaTime;
			
			if(boundPeachFloatParticle == null)
			{
				//create cool particle effect
				boundPeachFloatParticle = Instantiate(PeachFloatParticle);
				boundPeachFloatParticle.transform.position = transform.position;
				
				//follow me for a second
				boundPeachFloatParticle.transform.parent = transform;
			}
		}
		else
		{
			EndPeachFloat();
		}
	}
	
}
