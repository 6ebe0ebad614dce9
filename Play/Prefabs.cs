using UnityEngine;

/// <summary>
/// The prefabs that the scripts instantiate, each registered under its name. Art is a blank
/// placeholder: named Sprite objects. Sizes, masses, forces, health, delays and speeds are chosen
/// so that every part of the game can be played.
/// </summary>
public static class Prefabs
{
	/// <summary>
	/// Builds and registers every prefab. A prefab is built before any other that refers to it.
	/// MineWarning is built before Enemies loads it by name.
	/// </summary>
	public static void Build()
	{
		GameObject impact = Plain("shot_impact");
		GameObject playerShot = Shot("player_shot", "PlayerProjectile", new Vector2(1, 0), impact);
		GameObject allyShot = Shot("ally_shot", "PlayerProjectile", new Vector2(1, 0), impact);
		GameObject enemyShot = Shot("enemy_shot", "MonsterProjectile", new Vector2(-1, 0), impact);
		GameObject bomb = Shot("bomb", "MonsterProjectile", new Vector2(0, -1), impact);
		bomb.GetComponent<Projectile>().ShouldCraterTerrain = true;
		// The shell alone gets gravity, so it falls in an arc. Shot builds every other shot with a
		// gravity scale of 0.
		Projectile shell = Shot("mortar_shell", "MonsterProjectile", new Vector2(-1, 1), impact).GetComponent<Projectile>();
		shell.UsePhysicsToLaunch = true;
		shell.ShouldCraterTerrain = true;
		shell.fSpeed = 450;
		shell.PhysicsLaunchDrift = 0.2f;
		shell.Lifetime = 5;
		shell.GetComponent<Rigidbody2D>().gravityScale = 1;

		// Ground blocks: plain, with a mine on top, and the wide block of bonus and boss stages.
		Block("ground_block", 2);
		// The mine trigger sits on top of the one-unit block. Centred 0.6 up and 0.3 high, it
		// spans 0.45 to 0.75, and the block's top is at 0.5.
		GameObject mine = Child(Block("ground_mine", 2), "mine", new Vector3(0, 0.6f, 0), "Default");
		mine.AddComponent<HurtTrigger>();
		Box(mine, 1.6f, 0.3f).isTrigger = true;
		Block("ground_wide", 4);

		GameObject bombedOut = Prefab("BombedOutHurtTrigger", "Default");
		bombedOut.AddComponent<HurtTrigger>();
		Box(bombedOut, 1.6f, 0.6f).isTrigger = true;

		GameObject warning = Prefab("MineWarning", "Default");
		warning.AddComponent<AlartScript>().alartSprites = Art("alart_on", "alart_off");
		// The mine test expects this body to be kinematic and later to have an upward velocity.
		Body(warning, 1, 1).isKinematic = true;
		Explosion("MineExplosion");
		Explosion("LaserImpact");
		Prefab("CrushComboText", "Default").AddComponent<TextMesh>().gameObject.AddComponent<InGameTextScript>();

		GameObject dust = Plain("crush_dust");
		foreach (string strName in new[] { "building_babies", "building_justice", "building_medicine", "building_puppies" })
		{
			GameObject building = Prefab(strName, "Ground");
			// A trigger, so nothing rests on the building. With Health 1, one crush breaks it.
			Box(building, 1.5f, 1.5f).isTrigger = true;
			CrushableBuilding cb = building.AddComponent<CrushableBuilding>();
			cb.Health = 1;
			cb.CrushedSprite = Art(strName + "_crushed")[0];
			cb.CrushedParticle = dust;
		}

		Plain("double_jump_dust");
		Plain("peach_float_sparkle").AddComponent<ParticleSystem>();

		Cages(allyShot);
		Enemies(enemyShot, bomb, shell.gameObject);
		Boss(enemyShot, bomb);
	}

	static void Cages(GameObject allyShot)
	{
		GameObject shrapnel = Prefab("cage_shrapnel", "NoCollide");
		Body(shrapnel, 1, 1).fixedAngle = false;

		// name, how it attaches, jump power, float time, autofire, floating cage
		object[,] allies =
		{
			{ "Crab", AllyController.AttachStyle.stick_to_player, true, false, false, false },
			{ "Blood", AllyController.AttachStyle.orbit_player, false, true, true, false },
			{ "Bee", AllyController.AttachStyle.orbit_player, false, true, false, true },
			{ "Poot", AllyController.AttachStyle.stack_on_head, true, false, false, false },
			{ "Flappy", AllyController.AttachStyle.orbit_player, false, true, true, true },
			{ "Mouth", AllyController.AttachStyle.stack_on_head, false, false, true, false },
			{ "Purpleonian", AllyController.AttachStyle.orbit_player, false, false, false, true },
		};
		// Columns 2 to 5 are unboxed as bool, so each must stay a bool or the cast throws.
		for (int i = 0; i < allies.GetLength(0); i++)
		{
			GameObject cage = Prefab("Caged" + allies[i, 0], "Cage");
			Box(cage, 1, 1);
			Body(cage, 1, 1);
			GameObject feet = Child(cage, "cage_feet", new Vector3(0, -0.7f, 0), "NoCollide");
			Box(feet, 0.8f, 0.4f).isTrigger = true;

			GameObject ally = Child(cage, "ally_" + allies[i, 0], Vector3.zero, "Default");
			ally.AddComponent<SpriteRenderer>();
			// Index 6 is the Purpleonian row. Moving that row breaks this and the laser set-up
			// below.
			AllyController ctrl = i == 6 ? ally.AddComponent<AllyPurpleonian>() : ally.AddComponent<AllyController>();
			// Allies get 1 health and speed 6, and bursts of 2 shots. Column 4 turns on autofire.
			Setup(ctrl, ally.name, 1, 6, Gun(allyShot, 2, 0.15f, 1, (bool)allies[i, 4]));
			ctrl.AttachToPlayerStyle = (AllyController.AttachStyle)allies[i, 1];
			ctrl.AddsJumpPower = (bool)allies[i, 2];
			ctrl.AddPeachFloatTime = (bool)allies[i, 3];
			if (ctrl is AllyPurpleonian)
			{
				GameObject laser = Child(ally, "purple_laser", Vector3.zero, "Default");
				laser.AddComponent<MeshFilter>();
				laser.AddComponent<MeshRenderer>().material = new Material { name = "purple_laser" };
				// The renderer starts hidden. The lightning test checks that its enabled flag
				// turns on.
				laser.GetComponent<MeshRenderer>().enabled = false;
				((AllyPurpleonian)ctrl).laserBone = Child(ally, "laser_bone", new Vector3(0.3f, 0.2f, 0), "Default");
			}

			CageScript cs = cage.AddComponent<CageScript>();
			// A cage takes the enemy set-up: 1 health, speed 4, no guns.
			Setup(cs, cage.name, 1, 4);
			// The feet trigger is 0.4 high and centred at -0.7, so it spans -0.9 to -0.5, the
			// bottom of the one-unit box.
			cs.collisionFeet = new[] { feet };
			cs.m_whatIsGround = LayerMask.GetMask("Ground");
			cs.FloatingImpetusPerSecond = 1000;
			cs.FloatingCage = (bool)allies[i, 5];
			cs.CageShrapnel = shrapnel;
			cs.AllyTrappedInMe = ally;
		}
	}

	static void Enemies(GameObject enemyShot, GameObject bomb, GameObject shell)
	{
		EnemyController spikes = Enemy<EnemyStaicHazard>("enemy_spike_wall", 0.8f, 2, 1, 0);
		spikes.bStaticObstacle = true;
		spikes.GetComponent<Rigidbody2D>().isKinematic = true;

		// Arguments are width, height, health, speed, then guns.
		Walker(Enemy<EnemyController>("enemy_tank", 1.4f, 1.2f, 3, 2, Gun(enemyShot, 1, 0, 2.5f)));
		Walker(Enemy<EnemyController>("enemy_robot", 1, 1.4f, 4, 1.5f, Gun(enemyShot, 3, 0.2f, 3)));
		Walker(Enemy<EnemyController>("enemy_mortar", 1.2f, 1.2f, 3, 1.5f, Gun(shell, 1, 0, 3)));

		// Zero gravity keeps the chopper at its spawn height; the chopper test expects y to stay
		// at 5.
		EnemyController chopper = Enemy<EnemyController>("enemy_chopper", 1.6f, 0.8f, 2, 3, Gun(bomb, 1, 0, 1.5f));
		chopper.MoveDirection = new Vector2(1, 0);
		chopper.GetComponent<Rigidbody2D>().gravityScale = 0;

		EnemyJet jet = Enemy<EnemyJet>("enemy_jet", 1.6f, 0.6f, 2, 12, Gun(enemyShot, 2, 0.1f, 1));
		// This needs MineWarning to be registered already, which Build does before calling
		// Enemies.
		jet.ALART = Load("MineWarning");
		jet.GetComponent<Rigidbody2D>().gravityScale = 0;
	}

	static void Boss(GameObject enemyShot, GameObject bomb)
	{
		BossNose nose = Enemy<BossNose>("boss_nose", 2, 1.5f, 10, 0);
		nose.ParticleOnTurretsFromDamageTransfer = Plain("boss_boom");
		nose.ShipNameList = new[] { "Gentle Reminder", "Sternly Worded Letter", "Humanitarian Corridor", "Binding Resolution" };
		for (int i = 1; i <= 3; i++)
			Prefab("boss_body_0" + i, "Monster");
		Enemy<BossTurret>("boss_turret", 0.8f, 0.8f, 3, 0, Gun(enemyShot, 3, 0.15f, 2));
		Enemy<EnemyController>("boss_bomb_hatch", 0.8f, 0.8f, 3, 0, Gun(bomb, 1, 0, 2.5f));
		// This works only after the three parts above are registered.
		foreach (string strPart in new[] { "boss_nose", "boss_turret", "boss_bomb_hatch" })
			Load(strPart).GetComponent<Rigidbody2D>().isKinematic = true;
	}

	/// <summary>
	/// Walks left on the ground: a dynamic body and feet just below its box.
	/// </summary>
	static void Walker(EnemyController enemy)
	{
		// Must run after Enemy, whose Setup empties collisionFeet. The feet go 0.05 below the box
		// bottom, so a 1.2-high tank gets them at -0.65.
		float fHalfHeight = enemy.GetComponent<BoxCollider2D>().size.y / 2;
		enemy.collisionFeet = new[] { Child(enemy.gameObject, "feet", new Vector3(0, -fHalfHeight - 0.05f, 0), "Default") };
		enemy.m_whatIsGround = LayerMask.GetMask("Ground");
		enemy.GetComponent<Rigidbody2D>().mass = 2;
	}

	/// <summary>
	/// Every enemy starts as a non-rotating body of mass 1 and gravity scale 1 on the Monster
	/// layer. Callers change gravity, kinematics or feet afterwards.
	/// </summary>
	static T Enemy<T>(string strName, float fWidth, float fHeight, float fHealth, float fSpeed, params ShotInfo[] attacks) where T : EnemyController, new()
	{
		GameObject go = Prefab(strName, "Monster");
		Box(go, fWidth, fHeight);
		Body(go, 1, 1);
		T enemy = go.AddComponent<T>();
		Setup(enemy, strName, fHealth, fSpeed, attacks);
		return enemy;
	}

	static void Setup(EnemyController enemy, string strArt, float fHealth, float fSpeed, params ShotInfo[] attacks)
	{
		enemy.Health = fHealth;
		enemy.MoveTowardPlayerSpeed = fSpeed;
		enemy.Attacks = attacks;
		// An empty array rather than null for enemies without feet. Walker replaces it.
		enemy.collisionFeet = new GameObject[0];
		enemy.idleSprites = Art(strArt);
	}

	public static ShotInfo Gun(GameObject shot, int iShots, float fBetweenShots, float fBetweenBursts, bool bAutoFire = false)
	{
		ShotInfo gun = new ShotInfo();
		gun.ProjectileToFire = shot;
		gun.ShotsInBurst = iShots;
		gun.DelayBetweenShotsInBurst = fBetweenShots;
		gun.DelayBetweenBursts = fBetweenBursts;
		gun.OnceBurstStartsAutoFireOn = bAutoFire;
		return gun;
	}

	static GameObject Shot(string strName, string strLayer, Vector2 vDirection, GameObject impact)
	{
		GameObject go = Prefab(strName, strLayer);
		Box(go, 0.3f, 0.3f);
		// Gravity scale 0 makes shots fly straight unless a caller sets gravity, as the mortar
		// shell does.
		Body(go, 1, 0);
		Projectile p = go.AddComponent<Projectile>();
		p.vDirection = vDirection;
		p.DamageOnHit = 1;
		p.Lifetime = 2;
		p.idleSprites = Art(strName);
		p.ParticleOnImpact = impact;
		return go;
	}

	static GameObject Block(string strName, float fWidth)
	{
		GameObject go = Prefab(strName, "Ground");
		Box(go, fWidth, 1);
		GroundBlockMovementScript block = go.AddComponent<GroundBlockMovementScript>();
		block.WidthInUnits = fWidth;
		block.BombedOutSprite = Art(strName + "_bombed")[0];
		return go;
	}

	static void Explosion(string strName)
	{
		ExplosionScript boom = Prefab(strName, "Default").AddComponent<ExplosionScript>();
		boom.FoomSprites = Art("foom_1", "foom_2", "foom_3");
		// The three frames of 0.1 take 0.3 of the 0.5 lifetime.
		boom.fLifeTime = 0.5f;
		boom.fFrameTime = 0.1f;
	}

	/// <summary>
	/// The prefab registered under the name, as the scripts load it.
	/// </summary>
	public static GameObject Load(string strName)
	{
		// The cast throws if the name holds something other than a GameObject.
		return (GameObject)Resources.Load(strName);
	}

	/// <summary>
	/// A prefab with nothing but its transform.
	/// </summary>
	static GameObject Plain(string strName)
	{
		GameObject go = new GameObject(strName);
		// Only Plain registers objects. Child objects belong to their parent prefab.
		Resources.Add(go);
		return go;
	}

	/// <summary>
	/// A prefab on the layer, drawn with a placeholder sprite of its name.
	/// </summary>
	static GameObject Prefab(string strName, string strLayer)
	{
		GameObject go = Plain(strName);
		go.layer = LayerMask.NameToLayer(strLayer);
		go.AddComponent<SpriteRenderer>().sprite = Art(strName)[0];
		return go;
	}

	public static GameObject Child(GameObject parent, string strName, Vector3 vLocal, string strLayer)
	{
		GameObject go = new GameObject(strName);
		go.layer = LayerMask.NameToLayer(strLayer);
		// The local position is set after parenting, so vLocal is an offset from the parent.
		go.transform.parent = parent.transform;
		go.transform.localPosition = vLocal;
		return go;
	}

	public static BoxCollider2D Box(GameObject go, float fWidth, float fHeight)
	{
		BoxCollider2D box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(fWidth, fHeight);
		return box;
	}

	public static Rigidbody2D Body(GameObject go, float fMass, float fGravityScale)
	{
		Rigidbody2D body = go.AddComponent<Rigidbody2D>();
		body.mass = fMass;
		body.gravityScale = fGravityScale;
		// No prefab rotates except the cage shrapnel, which turns this off.
		body.fixedAngle = true;
		return body;
	}

	public static Sprite[] Art(params string[] names)
	{
		Sprite[] sprites = new Sprite[names.Length];
		for (int i = 0; i < names.Length; i++)
			sprites[i] = new Sprite { name = names[i] };
		return sprites;
	}
}
