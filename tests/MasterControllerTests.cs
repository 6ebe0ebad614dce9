/*
 * Drives the master directly through its public members and through Call, with no play between
 * steps. These tests pin down the score multiplier, the stage cycle, the cap on cages and the ally
 * spawn rate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of MasterControllerScript that the waves and the score rest on.
/// </summary>
public class MasterControllerTests : PlayTest
{
	[Fact]
	public void AddScoreMultipliesByTheCrushChainOnlyWhenThereIsOne()
	{
		Begin();
		Master.AddScore(50);
		Assert.Equal(50, Master.iScore);
		Player.iCrushedBuildingsCombo = 3;
		Master.AddScore(50);
		// With a chain of 3 the 50 points become 150, so the total goes from 50 to 200.
		Assert.Equal(200, Master.iScore);
	}

	[Fact]
	public void FromWaveEightWavesCycleRegularBossBonus()
	{
		Begin(true, 8);
		string strStages = "";
		for (int iWave = 8; iWave <= 15; iWave++)
		{
			Master.iBlockCountThisWave = 0;
			Master.GenerateNewBlockAtTail(new Vector2(20, -4));
			// Before anything else, each wave's count is set to 0 and one block is generated so
			// that the stage flags show which kind of stage this wave is.
			strStages += Master.bIsBossStage ? "B" : Master.bIsBonusStage ? "+" : "r";
			if (Master.bIsBossStage)
				Assert.NotNull(Master.ActiveBoss);
			else if (!Master.bIsBonusStage)
			{
				// A regular stage lasts one block longer each wave: 121 blocks at wave 8.
				Master.iBlockCountThisWave = 120 + iWave - 8;
				Master.GenerateNewBlockAtTail(new Vector2(20, -4));
				Assert.Equal(iWave, Master.iWhatWaveIsIt);
			}
			Master.IncrementWave();
		}
		// Waves 8 to 15 give r B + r r r B +, so bosses come at waves 9 and 14, each followed by a
		// bonus wave.
		Assert.Equal("rB+rrrB+", strStages);
	}

	[Fact]
	public void NoMoreThanThreeCagesAtOnce()
	{
		Begin();
		for (int i = 0; i < 5; i++)
		{
			Call(Master, "SpawnAlly", "CagedCrab", new Vector3(10, -4, 0), 4.0f);
			Frames(1);
		}
		Assert.Equal(3, All<CageScript>().Length);
		Assert.Equal(3, Master.ActiveCages);
	}

	[Fact]
	public void AllySpawnRateFallsWithAttachedAllies()
	{
		Begin();
		List<float> rates = new List<float>();
		foreach (int iAllies in new[] { 3, 4, 10, 11 })
		{
			while (Player.listAttachedAllies.Count < iAllies)
				Player.listAttachedAllies.Add(Spawn("CagedBee", 10, 0).GetComponentInChildren<AllyController>());
			rates.Add((float)Call(Master, "GetAllySpawnRate"));
		}
		// The rate changes between 3 and 4 allies and again between 10 and 11. The floats are
		// compared exactly.
		Assert.Equal(new[] { 0.9f, 0.95f, 0.95f, 0.98f }, rates);
	}
}
