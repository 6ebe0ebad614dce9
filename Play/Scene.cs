using UnityEngine;

/// <summary>
/// Scene 0, the game's only scene: the camera, the MasterController, the monster (TestMans, the
/// name the scripts find it by) and the wave banner.
/// </summary>
public static class Scene
{
	public static void Build(int iWave, bool bAfk)
	{
		new GameObject("Main Camera").AddComponent<Camera>();

		MasterControllerScript mcs = new GameObject("MasterController").AddComponent<MasterControllerScript>();
		mcs.GroundBlockTypePrefabs = new[] { Prefabs.Load("ground_block"), Prefabs.Load("ground_mine"), Prefabs.Load("ground_wide") };
		mcs.fGroundMovespeedBase = 5;
		mcs.iWhatWaveIsIt = iWave;
		mcs.bJimAFK = bAfk;

		// Placed so that it lands on the first ground that scrolls under x = -3.
		GameObject player = new GameObject("TestMans");
		player.layer = LayerMask.NameToLayer("Player");
		player.transform.position = new Vector3(-3, 2, 0);
		player.AddComponent<SpriteRenderer>();
		Prefabs.Box(player, 1, 1);
		Prefabs.Body(player, 2, 2);
		PlayerController pc = player.AddComponent<PlayerController>();
		pc.collisionFeet = new[] { Prefabs.Child(player, "feet", new Vector3(0, -0.55f, 0), "Player") };
		pc.m_whatIsGround = LayerMask.GetMask("Ground");
		pc.Attack = Prefabs.Gun(Prefabs.Load("player_shot"), 3, 0.1f, 0.4f);
		pc.MaxHealth = 3;
		pc.texHeartIcon = new Texture { name = "heart" };
		pc.fontStyle = new GUIStyle();
		pc.fontStyle.normal.textColor = Color.white;
		pc.idleSprites = Prefabs.Art("monster_1", "monster_2");
		pc.injuredSprites = Prefabs.Art("monster_hurt");
		pc.DoubleJumpParticle = Prefabs.Load("double_jump_dust");
		pc.PeachFloatParticle = Prefabs.Load("peach_float_sparkle");

		GameObject waveInfo = new GameObject("WaveInfoSprite");
		waveInfo.AddComponent<SpriteRenderer>().enabled = false;
		waveInfo.AddComponent<WaveInfoManager>().WaveInfoSprites = Prefabs.Art("wave_1", "wave_2", "wave_3", "wave_4", "wave_5", "wave_6", "wave_7", "wave_8");
	}
}
