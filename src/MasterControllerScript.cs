/*
 * Keeps an endless strip of ground blocks going and fills it with buildings, caged allies, enemies
 * and a boss, wave by wave. Start lays a fixed strip, and Update appends a block each time the
 * last placed block's x drops below 24. GenerateNewBlockAtTail counts blocks per wave, shows or
 * hides the wave banner, and either places a plain filler block or dispatches to the current
 * wave's spawner. Every spawner calls SpawnNewBlock first, because the decorations that follow
 * parent themselves to LastPlacedBlock, which that call replaces. Waves advance through
 * IncrementWave once a block-count threshold is passed, or once the boss is gone.
 */
using UnityEngine;

public class MasterControllerScript : MonoBehaviour {

	/// <summary>
	/// Set only by SetPlayerDeltaFromRootPosition, as twice the delta, and added to the base speed
	/// in GetGroundMoveSpeed.
	/// </summary>
	private float moveSpeedModifierFromPlayerInput;
	/// <summary>
	/// Indexed by block ID. Index 0 is the plain block used for the opening strip and filler, 1 is
	/// the type that may get a MineWarning, and 2 is used by bonus and boss stages, so at least
	/// three entries are needed.
	/// </summary>
	public GameObject [] GroundBlockTypePrefabs;
	/// <summary>
	/// Returned unchanged by GetEnemySpeedMultiplier.
	/// </summary>
	private float fPlayerDeltaFromOrigin;
	/// <summary>
	/// The rightmost block. SpawnNewBlock reads its width before replacing it, and MakeBuilding and
	/// SpawnActor parent to it, so they must run after SpawnNewBlock.
	/// </summary>
	private GroundBlockMovementScript LastPlacedBlock;
	public bool bJimAFK;

	public float fGroundMovespeedBase = 5.0f;

	/// <summary>
	/// Starts at 1. Waves 1 to 7 have their own spawners, and 8 and above cycle through three stage
	/// kinds by the wave number modulo 5.
	/// </summary>
	public int iWhatWaveIsIt;
	/// <summary>
	/// Negative values act as a grace period in which only plain blocks are placed. Values below 10
	/// keep the wave banner shown. Start sets -15, IncrementWave sets -30 and SpawnNewPlayer sets
	/// 0.
	/// </summary>
	public int iBlockCountThisWave;

	private PlayerController playerScript;

	/// <summary>
	/// SpawnAlly stops placing allies once this reaches 3. It is only reset to 0 in Start.
	/// </summary>
	public int ActiveCages;

	/// <summary>
	/// GetGroundMoveSpeed doubles the speed while bIsBonusStage is set and triples it while
	/// bIsBossStage is set. The stage spawners set these flags and IncrementWave clears them.
	/// bIsBossStage also keeps SpawnBossStage from building a second boss.
	/// </summary>
	public bool bIsBonusStage;
	public bool bIsBossStage;

	/// <summary>
	/// Unity's overloaded equality makes a destroyed object compare equal to null, so the boss
	/// stage ends on the first block placed after the boss is destroyed.
	/// </summary>
	public GameObject ActiveBoss;

	public int iScore; //So shall the final score be

	public GameObject PlayerPrefab;

	/// <summary>
	/// Counts up in Update only while bPlayerDead is set. OnPlayerDied zeroes it.
	/// </summary>
	public float fTimeSincePlayerDied;
	public bool bPlayerDead;
	/// <summary>
	/// Set in Start. While it is true, blocks are not counted and only plain blocks are placed,
	/// until Space is held.
	/// </summary>
	public bool bAttractScreen;

	// Use this for initialization
	void Start () {

		// Keeps a value of 0 or below from the inspector out of the switch in
		// GenerateNewBlockAtTail, which would otherwise send it to the wave 8+ spawner.
		if( iWhatWaveIsIt < 1 )
			iWhatWaveIsIt = 1;

		// After the attract screen ends, the count runs -14 through -1 as plain blocks, so the
		// 15th block is the first one handed to a wave spawner.
		iBlockCountThisWave = -15;

		PrepareLevelWithBlocks();

		// Requires a scene object named "TestMans" that has a PlayerController. Otherwise this
		// line throws.
		playerScript = GameObject.Find("TestMans").GetComponent < PlayerController > ();
		ActiveCages = 0;

		bAttractScreen = true;
	}



	public void OnPlayerDied()
	{
		fTimeSincePlayerDied = 0;
		bPlayerDead = true;
	}

	public void SpawnNewPlayer()
	{

		// With a current player, destroys it and creates a fresh one from PlayerPrefab. Otherwise
		// it looks up the scene's player by name.
		if( playerScript != null )
		{
			if( playerScript.gameObject != null )
				Object.Destroy(playerScript.gameObject);
			
		        Object.Destroy(playerScript);

			GameObject newPlayer = Instantiate(PlayerPrefab);

			// Renamed so the scripts that Find "TestMans" locate the new instance. The old one is
			// destroyed only at the frame's end, so Find could still return it here.
			newPlayer.name = "TestMans";
			playerScript = newPlayer.GetComponent < PlayerController > ();
		}
		else
			playerScript = GameObject.Find("TestMans").GetComponent < PlayerController > ();

		// Resets the run. The count of 0 makes the very next block go straight to the wave 1
		// spawner, with no plain-block grace period.
		iWhatWaveIsIt = 1;
		iScore = 0;

		iBlockCountThisWave = 0;
	}

	void Update()
	{

		if( Input.GetKeyDown(KeyCode.Escape) )
			Application.Quit();

		if( bPlayerDead )
		{
			fTimeSincePlayerDied += Time.deltaTime;
		}

		if( bAttractScreen )
		{
			// GetKey is true for every frame the key is held, so a single press is enough to leave
			// the attract screen.
			if( Input.GetKey(KeyCode.Space) )
				bAttractScreen = false;
		}

		if (LastPlacedBlock == null)
			return;

		// Appends at most one block per frame. The 12-block opening strip ends at x = 22.1, so the
		// first Update already appends.
		if ( LastPlacedBlock.transform.position.x < 24.0f ) {
			GenerateNewBlockAtTail(LastPlacedBlock.transform.position);
		}
	}
	
	public float GetGroundMoveSpeed()
	{
		// A dead or missing player stops the ground entirely.
		if( playerScript == null || playerScript.IsDead() == true )
			return 0.0f;

		// Example: base 5 with a delta of 0.5 gives a modifier of 1, so 6. A bonus stage makes
		// that 12 and a boss stage makes it 18.
		float fMoveSpeed = fGroundMovespeedBase + moveSpeedModifierFromPlayerInput;

		if( bIsBonusStage )
			fMoveSpeed *= 2.0f;

		if( bIsBossStage )
			fMoveSpeed *= 3.0f;

		return fMoveSpeed;
	}

	public float GetEnemySpeedMultiplier()
	{
		return fPlayerDeltaFromOrigin;
	}


	public void SetPlayerDeltaFromRootPosition(float fDelta)
	{
		fPlayerDeltaFromOrigin = fDelta;
		// Example: a delta of 1.5 stores 1.5 for enemies and adds 3 to the ground speed.
		moveSpeedModifierFromPlayerInput = 2.0f * fDelta;
	}

	public void AddScore( int thesePoints )
	{
		// A positive combo multiplies the points, so 10 points with a combo of 3 add 30. A combo
		// of 0 or below adds the points as they are. This requires playerScript to be set.
		if( playerScript.iCrushedBuildingsCombo > 0 )
			iScore += (thesePoints * playerScript.iCrushedBuildingsCombo);
		else
			iScore += thesePoints;
	}

	public void PrepareLevelWithBlocks()
	{
		// Places 12 copies of prefab 0 centred at x = 0.1, 2.1, … 22.1 and y = -4. Each one
		// becomes LastPlacedBlock in turn, so the tail is the block at 22.1.
		Vector2 vInitialPosition = new Vector2(0.1f,-4.0f);

		for( int j = 0; j < 12; j++ )
		{
			GameObject newBlock = Instantiate(GroundBlockTypePrefabs[0]);
			newBlock.transform.position = vInitialPosition;
			vInitialPosition.x += 2.0f;
			LastPlacedBlock = newBlock.GetComponent<GroundBlockMovementScript>();

			LastPlacedBlock.bMadeFirstMove = true;
		}
	}
	
	void DrawWaveInfo()
	{
		// Only waves 1 to 8 have a banner. The sprite array is indexed by wave - 1, so it needs at
		// least eight entries.
		if( iWhatWaveIsIt < 1 || iWhatWaveIsIt >= 9 )
			return;

		GameObject waveInfo = GameObject.Find("WaveInfoSprite");
		SpriteRenderer waveInfoRenderer = waveInfo.GetComponent<SpriteRenderer>();
		waveInfoRenderer.enabled = true;

		WaveInfoManager wInfo = waveInfo.GetComponent<WaveInfoManager>();
		waveInfoRenderer.sprite = wInfo.WaveInfoSprites[iWhatWaveIsIt-1];

	}

	public void GenerateNewBlockAtTail( Vector2 vOldPos)
	{
		// The attract screen freezes the count, so the grace period only starts once play begins.
		if( !bAttractScreen )
			iBlockCountThisWave++;

		// The banner shows for the first blocks of a wave, grace blocks included, while playing
		// and alive. It is hidden otherwise. Both branches require a "WaveInfoSprite" object in
		// the scene.
		if( iBlockCountThisWave < 10 && !bAttractScreen && !bPlayerDead )
		{
			DrawWaveInfo();
		}
		else
		{
			GameObject waveInfo = GameObject.Find("WaveInfoSprite");
			SpriteRenderer waveInfoRenderer = waveInfo.GetComponent<SpriteRenderer>();
			waveInfoRenderer.enabled = false;
		}


		// Grace and attract blocks are always plain, and the method returns before the score or
		// any wave logic.
		if( iBlockCountThisWave < 0 || bAttractScreen )
		{
			SpawnNewBlock(0, vOldPos);
			
			return;
		}

		// While the player is dead no block is added, and LastPlacedBlock stays below x = 24, so
		// Update retries on every frame.
		if( playerScript.IsDead() == true )
			return;

		// Added directly rather than through AddScore, so the crush combo does not multiply it.
		iScore += 10; //you just get this guy anyway
		switch( iWhatWaveIsIt )
		{
			case 1:
				SpawnWave1(vOldPos);
				break;

			case 2:
				SpawnWave2(vOldPos);
				break;

			case 3:
				SpawnWave3(vOldPos);
				break;

			case 4:
				SpawnWave4(vOldPos);
				break;

			case 5:
				SpawnWave5(vOldPos);
				break;

			case 6:
				SpawnWave6(vOldPos);
				break;

			case 7:
				SpawnWave7(vOldPos);
				break;

			default:
				SpawnWave8OrHigher(vOldPos);
				break;
		}
	}

	Vector3 SpawnNewBlock( int iBlockID, Vector3 newBlockPosition)
	{
		// newBlockPosition comes in as the centre of the previous block. Half its width plus half
		// the new width puts the edges flush. For example, widths 2 and 4 from x = 10 put the new
		// centre at 13.
		newBlockPosition.x += LastPlacedBlock.WidthInUnits/2.0f;
		// Before the prefab's PlacementOffset is added, the height is jittered uniformly between
		// -4.05 and -3.95.
		newBlockPosition.y = -4.0f + Random.value * 0.1f - 0.05f;

		GameObject newBlock = Instantiate(GroundBlockTypePrefabs[iBlockID]);
		GroundBlockMovementScript grNew = newBlock.GetComponent<GroundBlockMovementScript>();

		newBlockPosition.x += grNew.WidthInUnits * 0.5f;
		newBlockPosition.y += grNew.PlacementOffset.y;

		newBlock.transform.position = newBlockPosition;


		// A type 1 block gets a MineWarning 0.75 above its centre, parented to the new block. The
		// warning is skipped when the previous block has a HurtTrigger among its children.
		if( iBlockID == 1 && LastPlacedBlock != null )
		{
			HurtTrigger hurt = LastPlacedBlock.GetComponentInChildren<HurtTrigger>();
			if( hurt == null )
			{
				GameObject warning = Object.Instantiate(Resources.Load("MineWarning")) as GameObject;
				Vector3 warnPosition = newBlockPosition;
				warnPosition.y += 0.75f;
				
				warning.transform.position = warnPosition;
				warning.transform.parent = newBlock.transform;
			}
		}

		// Updated last, because the width and HurtTrigger checks above must see the previous
		// block.
		LastPlacedBlock = grNew;

		return newBlockPosition;
	}

	void MakeBuilding( Vector3 newBlockPosition)
	{

		string buildingName = "";
		// The integer Range excludes its upper bound, so the result is 1 to 4 and every case
		// assigns a name.
		switch( Random.Range(1,5) )
		{
			case 1:
				buildingName = "building_babies";
				break;

			case 2:
				buildingName = "building_justice";
				break;

			case 3:
				buildingName = "building_medicine";
				break;

			case 4:
				buildingName = "building_puppies";
				break;
		}

		GameObject building = Instantiate(Resources.Load(buildingName) as GameObject);

		Vector3 newBuildingPosition = newBlockPosition;
		newBuildingPosition.y += 1.25f;

		building.transform.position = newBuildingPosition;
		// Parented to the block SpawnNewBlock just placed, 1.25 above its centre, so the building
		// stays with that block.
		building.transform.parent = LastPlacedBlock.transform;

	}


	void SpawnActor( string creatureName, Vector3 newBlockPosition, float yOffset)
	{
		GameObject newCreature = Instantiate(Resources.Load(creatureName) as GameObject);

		Vector3 newCreaturePosition = newBlockPosition;
		newCreaturePosition.y += yOffset;

		newCreature.transform.position = newCreaturePosition;

		EnemyController enemy = newCreature.GetComponent<EnemyController>();
		// Only static obstacles are parented to the new block. Other actors, and any prefab
		// without an EnemyController, stay unparented in the world.
		if( enemy != null && enemy.bStaticObstacle )
			newCreature.transform.parent = LastPlacedBlock.transform;
	}


	void SpawnAlly( string creatureName, Vector3 newBlockPosition, float yOffset)
	{
		//cages nearby, no more
		if( ActiveCages >= 3 )
			return;

		SpawnActor(creatureName, newBlockPosition, yOffset);
	}

	public void IncrementWave()
	{
		// Counts -29 through -1 are plain blocks, so a new wave's spawner starts 30 blocks after
		// the previous wave ended.
		iBlockCountThisWave = -30;
		iWhatWaveIsIt++;

		bIsBonusStage = false;
		bIsBossStage = false;
	}

	//use this to mod ally spawn rates, fewer spawns with more allies attached
	float GetAllySpawnRate()
	{
		// The returned value is a threshold: Random.value above it means a spawn. That gives about
		// 10% with up to 3 attached allies, 5% with 4 to 10, and 2% with more than 10.
		int allies = playerScript.listAttachedAllies.Count;

		if( allies > 10 )
			return 0.98f;

		if( allies > 3 )
			return 0.95f;

		return 0.9f;
	}

	void MakeBoss()
	{
		GameObject boss = Instantiate(Resources.Load("boss_nose")) as GameObject;

		boss.transform.position = new Vector3(30.0f, 3.0f, -1.0f);

		//boss_body_01, and others
		float xOffset = 33.0f;
		// Boss waves are 9, 14, 19, 24 and so on. Integer division gives 1 part at wave 9, 2 at
		// waves 14 and 19, and 3 at wave 24. Parts are centred at x = 33, 37, 41 and so on.
		int iParts = (iWhatWaveIsIt/10) + 1;
		for( int i= 0; i < iParts; i++ )
		{
			// Range(0,2) returns 0 or 1. Style 0 stacks two bodies and style 1 stacks three. In
			// each style the lowest body is the bottom part.
			int iBodyStyle = Random.Range(0,2);

			switch( iBodyStyle )
			{
				case 0:
					MakeBossBody(new Vector3(xOffset, 4.0f,-1.0f), boss, false);
					MakeBossBody(new Vector3(xOffset, 2.0f,-1.0f), boss, true);

					break;

				case 1:
					MakeBossBody(new Vector3(xOffset, 3.0f,-1.0f), boss, false);
					MakeBossBody(new Vector3(xOffset, 1.0f,-1.0f), boss, true);
					MakeBossBody(new Vector3(xOffset, 5.0f,-1.0f), boss, false);
		
					break;

			}

			xOffset += 4.0f;
		}

		ActiveBoss = boss;
	}

	GameObject MakeBossBody(Vector3 vLoc, GameObject nose, bool bBottomPart)
	{
		// Range(1,4) is 1 to 3, so one of three numbered body prefabs is loaded. The body is
		// parented to the nose.
		GameObject body = Instantiate(Resources.Load("boss_body_0" + Random.Range(1,4).ToString())) as GameObject;
		body.transform.position = vLoc;
		body.transform.parent = nose.transform;

		BossNose noseBrain = nose.GetComponent<BossNose>();


		// Each attachment is placed 1.5 left or right of the body and 0.5 above or below it, then
		// passed to the nose's AttachGunToMe rather than parented here.
		GameObject gun = Instantiate(Resources.Load("boss_turret")) as GameObject;
		gun.transform.position = new Vector3(vLoc.x - 1.5f, vLoc.y + 0.5f, -1.5f);
		noseBrain.AttachGunToMe(gun);

		gun = Instantiate(Resources.Load("boss_turret")) as GameObject;
		gun.transform.position = new Vector3(vLoc.x + 1.5f, vLoc.y + 0.5f, -1.5f);
		noseBrain.AttachGunToMe(gun);

		// The bottom body carries bomb hatches on its lower row. Other bodies carry four turrets.
		if( bBottomPart )
		{
			gun = Instantiate(Resources.Load("boss_bomb_hatch")) as GameObject;
			gun.transform.position = new Vector3(vLoc.x - 1.5f, vLoc.y - 0.5f, -1.5f);
			noseBrain.AttachGunToMe(gun);

			gun = Instantiate(Resources.Load("boss_bomb_hatch")) as GameObject;
			gun.transform.position = new Vector3(vLoc.x + 1.5f, vLoc.y - 0.5f, -1.5f);
			noseBrain.AttachGunToMe(gun);
		}
		else
		{
			gun = Instantiate(Resources.Load("boss_turret")) as GameObject;
			gun.transform.position = new Vector3(vLoc.x - 1.5f, vLoc.y - 0.5f, -1.5f);
			noseBrain.AttachGunToMe(gun);

			gun = Instantiate(Resources.Load("boss_turret")) as GameObject;
			gun.transform.position = new Vector3(vLoc.x + 1.5f, vLoc.y - 0.5f, -1.5f);
			noseBrain.AttachGunToMe(gun);
		}

		return body;
	}

	void SpawnWave1(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		
		// A type 1 block comes up 10% of the time. A building needs a second, separate roll, so it
		// appears on 0.9 × 0.25 = 22.5% of blocks.
		if( Random.value > 0.9f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.75f )
		{
			bHasBuilding = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		// The count reaches 41 on the 42nd wave block, counting from 0, and that block ends the
		// wave.
		if( iBlockCountThisWave > 40 )
			IncrementWave();
	}

	void SpawnWave2(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnSpikeblock = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.95f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.8f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		// An ally roll takes priority. A spike wall only appears when no ally spawns and the block
		// is plain without a building, 10% of those times.
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}
		else if( bHasBuilding == false && iBlockType == 0 && Random.value > 0.9f )
		{
			bSpawnSpikeblock = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			// Range(1,3) picks case 1 or 2. The ally starts 3.5 to 5.5 above the block.
			switch( Random.Range(1,3) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood",  newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		if( bSpawnSpikeblock == true )
		{
			SpawnActor("enemy_spike_wall", newBlockPosition, 1.5f);
		}

		if( iBlockCountThisWave > 80 )
			IncrementWave();
	}

	void SpawnWave3(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnTank = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.95f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.8f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}
		else if( iBlockType == 0 && Random.value > 0.85f )
		{
			bSpawnTank = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			// Four ally kinds here, spawned lower than in other waves, at 2.5 to 4.5 above the
			// block.
			switch( Random.Range(1,5) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 2.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 2.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 2.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 2.5f);
					break;

			}
		}

		if( bSpawnTank == true )
		{
			// Case 1 puts a tank on a building block and a spike wall on a bare one. Case 2 is
			// always a tank.
			switch( Random.Range(1,3) )
			{
				case 1:
					if( bHasBuilding )
						SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					else
						SpawnActor("enemy_spike_wall", newBlockPosition, 1.5f);
					break;

				case 2:
					SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					break;

			}
		}

		if( iBlockCountThisWave > 100 )
			IncrementWave();
	}
	
	void SpawnWave4(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnTank = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.9f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.8f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}		
		else if( iBlockType == 0 && Random.value > 0.85f )
		{
			bSpawnTank = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,6) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		if( bSpawnTank == true )
		{
			switch( Random.Range(1,4) )
			{
				case 1:
					if( bHasBuilding )
						SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					else
						SpawnActor("enemy_spike_wall", newBlockPosition, 1.5f);
					break;

				case 2:
					SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					break;

				case 3:
					// The chopper is placed at a fixed world x of -12 and a height of 4 to 6,
					// regardless of where the block is.
					Vector3 vAirPos = newBlockPosition;
					vAirPos.x = -12.0f;
					vAirPos.y = 4.0f + Random.value*2.0f;
					SpawnActor("enemy_chopper", vAirPos, 0.0f);
					break;
			}
		}

		if( iBlockCountThisWave > 100 )
			IncrementWave();
	}

	void SpawnWave5(Vector3 vOldBlockPos)
	{
		// Set on every block and cleared by IncrementWave, so the speed doubling lasts until this
		// wave ends.
		bIsBonusStage = true;

		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.9f )
		{
			iBlockType = 2;
		}
		else if( Random.value > 0.5f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		// Lowering the threshold by 0.1 raises the ally chance to about 20%, 15% or 12%. This wave
		// places no enemies.
		rate -= 0.1f;
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,6) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		if( iBlockCountThisWave > 100 )
			IncrementWave();
	}
	
	void SpawnWave6(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnTank = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.9f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.8f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}		
		else if( iBlockType == 0 && Random.value > 0.85f )
		{
			bSpawnTank = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,7) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 6:
					SpawnAlly("CagedMouth", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		if( bSpawnTank == true )
		{
			// Range(1,6) gives five cases. Robots take cases 4 and 5, so two fifths of enemy
			// rolls.
			switch( Random.Range(1,6) )
			{
				case 1:
					if( bHasBuilding )
						SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					else
						SpawnActor("enemy_spike_wall", newBlockPosition, 1.5f);
					break;

				case 2:
					SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					break;

				case 3:
					Vector3 vAirPos = newBlockPosition;
					vAirPos.x = -12.0f;
					vAirPos.y = 4.0f + Random.value*2.0f;
					SpawnActor("enemy_chopper", vAirPos, 0.0f);
					break;

				case 4:
					SpawnActor("enemy_robot", newBlockPosition, 3.5f);
					break;

				case 5:
					SpawnActor("enemy_robot", newBlockPosition, 3.5f);
					break;
			}
		}

		if( iBlockCountThisWave > 120 )
			IncrementWave();
	}
	
	void SpawnWave7(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnTank = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.9f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.8f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}		
		else if( iBlockType == 0 && Random.value > 0.85f )
		{
			bSpawnTank = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,7) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 6:
					SpawnAlly("CagedMouth", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		if( bSpawnTank == true )
		{
			switch( Random.Range(1,7) )
			{
				case 1:
					if( bHasBuilding )
						SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					else
						SpawnActor("enemy_spike_wall", newBlockPosition, 1.5f);
					break;

				case 2:
					SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					break;

				case 3:
					Vector3 vAirPos = newBlockPosition;
					vAirPos.x = -12.0f;
					vAirPos.y = 4.0f + Random.value*2.0f;
					SpawnActor("enemy_chopper", vAirPos, 0.0f);
					break;

				case 4:
					SpawnActor("enemy_robot", newBlockPosition, 3.5f);
					break;

				case 5:
					SpawnActor("enemy_mortar", newBlockPosition, 3.5f);
					break;

				case 6:
					// The jet starts at x = 70, height 1.5 to 6, with no extra offset.
					Vector3 vAirJetPos = newBlockPosition;
					vAirJetPos.x = 70.0f;
					vAirJetPos.y = 1.5f + Random.value*4.5f;
					SpawnActor("enemy_jet", vAirJetPos, 0.0f);
					break;
			}
		}

		if( iBlockCountThisWave > 120 )
			IncrementWave();
	}

	void SpawnWave8OrHigher(Vector3 vOldBlockPos)
	{
		// Modulo 4 picks the boss stage, so waves 9, 14, 19 and so on. Modulo 0 picks the bonus
		// stage, so waves 10, 15, 20 and so on. Waves 8, 11, 12, 13, 16 and so on are regular.
		int iLevelCheck = iWhatWaveIsIt % 5;

		//every fifth wave here is a bonus stage
		if( iLevelCheck == 0 )
		{
			SpawnHighEndBonusStage(vOldBlockPos);
		}
		else if( iLevelCheck == 4 )
		{
			SpawnBossStage(vOldBlockPos);
		}
		else
		{
			SpawnHighEndRegularStage(vOldBlockPos);
		}
	}

	void SpawnHighEndRegularStage(Vector3 vOldBlockPos)
	{
		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnTank = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.9f )
		{
			iBlockType = 1;
		}
		else if( Random.value > 0.8f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}		
		else if( iBlockType == 0 )
		{
			// The enemy threshold drops by 0.04 per wave past 7, and the clamp keeps it at 0.3 or
			// above. Wave 8 gives 0.81, a 19% chance. Wave 21 would give 0.29, so it is clamped to
			// 0.3, a 70% chance.
			float enemyRate = 0.85f - (0.04f * (iWhatWaveIsIt - 7));
			if( enemyRate < 0.3f )
				enemyRate = 0.3f;

			if( Random.value > enemyRate )
			{
				bSpawnTank = true;
			}
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,8) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 6:
					SpawnAlly("CagedMouth", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 7:
					SpawnAlly("CagedPurpleonian", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		if( bSpawnTank == true )
		{
			switch( Random.Range(1,7) )
			{
				case 1:
					if( bHasBuilding )
						SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					else
						SpawnActor("enemy_spike_wall", newBlockPosition, 1.5f);
					break;

				case 2:
					SpawnActor("enemy_tank", newBlockPosition, 1.5f);
					break;

				case 3:
					Vector3 vAirPos = newBlockPosition;
					vAirPos.x = -12.0f;
					vAirPos.y = 4.0f + Random.value*2.0f;
					SpawnActor("enemy_chopper", vAirPos, 0.0f);
					break;

				case 4:
					SpawnActor("enemy_robot", newBlockPosition, 3.5f);
					break;

				case 5:
					SpawnActor("enemy_mortar", newBlockPosition, 3.5f);
					break;

				case 6:
					Vector3 vAirJetPos = newBlockPosition;
					vAirJetPos.x = 70;
					vAirJetPos.y = 2.0f + Random.value*4.0f;
					SpawnActor("enemy_jet", vAirJetPos, 3.5f);
					break;
			}
		}

		//send the player a little farther each round
		if( iBlockCountThisWave > 120 + (iWhatWaveIsIt - 7) )
			IncrementWave();
	}

	void SpawnBossStage(Vector3 vOldBlockPos)
	{
		// The flag is set right after, so the boss is built only on the first block of the stage.
		if( bIsBossStage == false )
		{
			MakeBoss();
		}

		bIsBossStage = true;

		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnFallingSoldier = false;
		
		// Type 2 blocks appear on 5% of blocks and buildings on 0.95 × 0.05 = 4.75%. This stage
		// places no regular enemies.
		if( Random.value > 0.95f )
		{
			iBlockType = 2;
		}
		else if( Random.value > 0.95f )
		{
			bHasBuilding = true;
		}

		float rate = GetAllySpawnRate();
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}		

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,8) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 6:
					SpawnAlly("CagedMouth", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 7:
					SpawnAlly("CagedPurpleonian", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		// The stage has no block limit. It ends only once the boss object is destroyed.
		if( ActiveBoss == null )
			IncrementWave();

	}

	void SpawnHighEndBonusStage(Vector3 vOldBlockPos)
	{
		// This mirrors wave 5 but can draw from all seven ally kinds. The lowered threshold raises
		// the ally chance to about 20%, 15% or 12%.
		bIsBonusStage = true;

		int iBlockType = 0;
		bool bHasBuilding = false;
		bool bSpawnFallingSoldier = false;
		
		if( Random.value > 0.9f )
		{
			iBlockType = 2;
		}
		else if( Random.value > 0.5f )
		{
			bHasBuilding = true;
		}
		
		float rate = GetAllySpawnRate();
		rate -= 0.1f;
		if( Random.value > rate )
		{
			bSpawnFallingSoldier = true;
		}

		Vector3 newBlockPosition = SpawnNewBlock(iBlockType, vOldBlockPos);

		if( bHasBuilding == true )
		{
			MakeBuilding(newBlockPosition);
		}

		if( bSpawnFallingSoldier == true )
		{
			switch( Random.Range(1,8) )
			{
				case 1:
					SpawnAlly("CagedCrab", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 2:
					SpawnAlly("CagedBlood", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 3:
					SpawnAlly("CagedBee", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 4:
					SpawnAlly("CagedPoot", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 5:
					SpawnAlly("CagedFlappy", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

				case 6:
					SpawnAlly("CagedMouth", newBlockPosition,  Random.value * 2.0f + 3.5f);
					break;

				case 7:
					SpawnAlly("CagedPurpleonian", newBlockPosition, Random.value * 2.0f + 3.5f);
					break;

			}
		}

		// Unlike the regular high-end stage, this threshold does not grow with the wave number.
		if( iBlockCountThisWave > 100 )
			IncrementWave();
	}
}
