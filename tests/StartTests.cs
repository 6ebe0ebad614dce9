/*
 * Checks the start of a run and the systems built on the ground, driving the game either through
 * Program.Run with a scripted input or frame by frame through the PlayTest helpers. Both routes
 * share the static Game, Engine and MasterController state, so each test reloads before checking
 * the title, HUD, scrolling, waves, bonus and boss stages, movement, AFK play and prefab names.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The start and the jobs that rest on the ground, the waves, the title, the HUD and the keys.
/// </summary>
public class StartTests : PlayTest
{
	/// <summary>
	/// Feeds strInput to Program.Run as its input and splits what it printed into lines, dropping
	/// empty entries so a trailing newline adds no line.
	/// </summary>
	static string[] Run(string strInput, params string[] args)
	{
		StringWriter output = new StringWriter();
		Program.Run(args, new StringReader(strInput), output);
		return output.ToString().Split('\n', System.StringSplitOptions.RemoveEmptyEntries);
	}

	[Fact]
	public void TitleShowsAndSpaceStartsTheRun()
	{
		// Only two lines come out: frame 1 still shows the title, and by frame 3 the title is gone
		// and WAVE 1 shows, so the Space press has started the run.
		string[] lines = Run("2\nSpace 1\n5\n", "--seed", "1");
		Assert.StartsWith("frame 1: ", lines[0]);
		Assert.Contains("Press Space to | BE THE MONSTER!", lines[0]);
		Assert.StartsWith("frame 3: ", lines[1]);
		Assert.DoesNotContain("BE THE MONSTER!", lines[1]);
		Assert.EndsWith("| WAVE 1", lines[1].TrimEnd());
		Assert.False(Master.bAttractScreen);
	}

	[Fact]
	public void EscapeEndsTheRun()
	{
		// Escape stops the run at frame 4, so the later 100 frames and the Space press never play
		// and only one line is printed.
		string[] lines = Run("3\nEscape 1\n100\nSpace 1\n");
		Assert.Equal(4, Engine.FrameCount);
		Assert.True(Application.hasQuit);
		Assert.Single(lines);
	}

	[Fact]
	public void HudShowsHeartsScoreChainAndWave()
	{
		Begin();
		Assert.Equal("heart | heart | heart | Score: 0 | Crush Chain: x0 | Wave: 1 | WAVE 1", ScreenText);
	}

	[Fact]
	public void GroundScrollsIsLaidAheadAndScoresAfterTheLeadIn()
	{
		Game.Load(1, 0, false);
		Frames(1, KeyCode.Space);
		GroundBlockMovementScript first = All<GroundBlockMovementScript>()[0];
		float x = first.transform.position.x;
		Frames(100);
		// At a ground speed of 5 and 0.02 per frame, each block moves 0.1 a frame, so 100 frames
		// move it 10 to the left.
		Assert.Equal(x - 100 * 5 * 0.02f, first.transform.position.x, 3);
		Assert.True(All<GroundBlockMovementScript>().Max(b => b.transform.position.x) >= 23);
		Assert.Equal(0, Master.iScore);

		// After the lead-in of 15 plain blocks each block adds 10.
		Frames(320 - Engine.FrameCount);
		Assert.InRange(Master.iBlockCountThisWave, 0, 2);
		// A count of 0 already means one scored block, so 0 gives a score of 10 and 2 gives 30.
		Assert.Equal(10 * (Master.iBlockCountThisWave + 1), Master.iScore);
	}

	[Fact]
	public void WaveAdvancesAtItsBlockCountAndShowsItsNumber()
	{
		Begin(false);
		// Begin(false) leaves the counter live, so setting 40 pushes the wave to its block count
		// within a few frames.
		Master.iBlockCountThisWave = 40;
		Frames(25);
		Assert.Equal(2, Master.iWhatWaveIsIt);
		Assert.Contains("Wave: 2 | WAVE 2", ScreenText);
	}

	[Fact]
	public void BonusStageShowsAndDoublesTheGroundSpeed()
	{
		Begin(false, 5);
		Frames(300);
		Assert.True(Master.bIsBonusStage);
		Assert.EndsWith("BONUS STAGE!", ScreenText);
		Assert.Equal(10, Master.GetGroundMoveSpeed());
	}

	[Fact]
	public void BossStageBringsTheShipWithItsWarningAndName()
	{
		Begin(false, 9);
		Frames(300);
		Assert.True(Master.bIsBossStage);
		BossNose boss = Master.ActiveBoss.GetComponent<BossNose>();
		Assert.Contains("WARNING! | The UN Peacekeeping | Medical Delivery Dreadnaught | " + boss.strShipName + " | is approaching!", ScreenText);
		Assert.Contains(boss.strShipName, boss.ShipNameList);
		Assert.NotEmpty(boss.attachedGuns);
	}

	[Fact]
	public void RightAndLeftMoveWithinOneOfTheRootAndChangeTheGroundSpeed()
	{
		Begin();
		Frames(80, KeyCode.RightArrow);
		// The root is at -3; one unit to the right raises the ground speed from 5 to 7, and one
		// unit to the left lowers it to 3.
		Assert.Equal(-2, Player.transform.position.x, 3);
		Assert.Equal(7, Master.GetGroundMoveSpeed(), 3);
		Frames(150, KeyCode.LeftArrow);
		Assert.Equal(-4, Player.transform.position.x, 3);
		Assert.Equal(3, Master.GetGroundMoveSpeed(), 3);
		// With no key the monster eases back to the root.
		Frames(120);
		Assert.Equal(-3, Player.transform.position.x, 3);
	}

	[Fact]
	public void AfkMonsterJumpsAndFiresByItself()
	{
		Begin(true, 0, true);
		float fLowest = Y;
		float fHighest = Y;
		for (int i = 0; i < 150; i++)
		{
			Frames(1);
			fHighest = System.Math.Max(fHighest, Y);
			fLowest = System.Math.Min(fLowest, Y);
		}
		Assert.True(fHighest > fLowest + 1);
		Assert.Contains(All<Projectile>(), p => p.name == "player_shot");
	}

	[Fact]
	public void EveryNameTheScriptsLoadIsAPrefab()
	{
		Game.Load(1, 0, false);
		string[] names = { "building_babies", "building_justice", "building_medicine", "building_puppies", "CrushComboText", "MineWarning", "MineExplosion", "BombedOutHurtTrigger", "LaserImpact", "CagedCrab", "CagedBlood", "CagedBee", "CagedPoot", "CagedFlappy", "CagedMouth", "CagedPurpleonian", "enemy_spike_wall", "enemy_tank", "enemy_chopper", "enemy_robot", "enemy_mortar", "enemy_jet", "boss_nose", "boss_body_01", "boss_body_02", "boss_body_03", "boss_turret", "boss_bomb_hatch" };
		Assert.All(names, name => Assert.NotNull(Resources.Load(name)));
		// Resources.Load only finds the prefab, so none of them ends up in the scene.
		Assert.Null(GameObject.Find("enemy_tank"));
	}
}
