using UnityEngine;

/// <summary>
/// What the Unity editor keeps for the game and the player loads: the project settings, the
/// prefabs and the scene.
/// </summary>
public static class Game
{
	/// <summary>
	/// Starts the player afresh with scene 0 loaded. The seed repeats a run; the wave and the AFK
	/// flag are set on the MasterController, as the scene's inspector would.
	/// </summary>
	public static void Load(int? iSeed, int iWave, bool bAfk)
	{
		Engine.Reset();
		if (iSeed.HasValue)
			Random.seed = iSeed.Value;
		ApplyProjectSettings();
		Prefabs.Build();
		Engine.Levels.Add(() => Scene.Build(iWave, bAfk));
		Engine.LoadLevel(0);
	}

	/// <summary>
	/// The frame's screen text as the start prints it.
	/// </summary>
	public static string ScreenLine
	{
		get { return string.Join(" | ", Engine.ScreenText); }
	}

	/// <summary>
	/// The layer names, and the layers that ignore each other: NoCollide ignores all, player shots
	/// ignore the player and each other, monster shots ignore monsters, cages and each other.
	/// </summary>
	static void ApplyProjectSettings()
	{
		string[] layers = { "Ground", "Player", "PlayerProjectile", "Monster", "MonsterProjectile", "Cage", "NoCollide" };
		LayerMask.LayerNames[0] = "Default";
		for (int i = 0; i < layers.Length; i++)
			LayerMask.LayerNames[8 + i] = layers[i];

		for (int i = 0; i < 32; i++)
			Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer("NoCollide"), i);
		Ignore("PlayerProjectile", "Player");
		Ignore("PlayerProjectile", "PlayerProjectile");
		Ignore("MonsterProjectile", "Monster");
		Ignore("MonsterProjectile", "Cage");
		Ignore("MonsterProjectile", "MonsterProjectile");
	}

	static void Ignore(string strLayer1, string strLayer2)
	{
		Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(strLayer1), LayerMask.NameToLayer(strLayer2));
	}
}
