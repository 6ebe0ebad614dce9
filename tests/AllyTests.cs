/*
 * Plays cages and their allies through the engine: each test starts a game with Begin, spawns cage
 * prefabs, runs Frames and then checks the ally's state, its parent and its place beside the
 * monster. StillCage keeps a cage in place, and MonsterTests.Attach supplies allies that are
 * already attached. A destroyed cage compares equal to null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Cages and the allies freed from them.
/// </summary>
public class AllyTests : PlayTest
{
	/// <summary>
	/// Spawns the cage at height -3 with its speed toward the player set to zero, so it stays under
	/// the given x, then runs one frame before the caller checks it.
	/// </summary>
	static CageScript StillCage(string strCage, float x)
	{
		CageScript cage = Spawn(strCage, x, -3).GetComponent<CageScript>();
		cage.MoveTowardPlayerSpeed = 0;
		Frames(1);
		return cage;
	}

	[Fact]
	public void LandingOnACageFreesItsAllyWhichSticksToTheMonster()
	{
		Begin();
		Player.transform.position = new Vector3(-3, 0, 0);
		CageScript cage = StillCage("CagedCrab", -3);
		AllyController ally = cage.AllyTrappedInMe.GetComponent<AllyController>();
		Assert.Equal(AllyController.AllyState.caged, ally.CurrentState);
		Assert.Equal(1, Master.ActiveCages);
		// The monster starts at (-3, 0), right above the cage at x -3, so 40 frames are long
		// enough for it to fall onto the cage.
		Frames(40);
		Assert.True(cage == null);
		Assert.Equal(0, Master.ActiveCages);
		Assert.Contains(All<Transform>(), t => t.name == "cage_shrapnel");
		Assert.Equal(AllyController.AllyState.attached, ally.CurrentState);
		Assert.Same(Player.transform, ally.transform.parent);
		Assert.Contains(ally, Player.listAttachedAllies);
	}

	[Fact]
	public void ShootingACageFreesItsAllyToFlyToTheMonster()
	{
		Begin();
		AllyController ally = StillCage("CagedBlood", 0).AllyTrappedInMe.GetComponent<AllyController>();
		Frames(30, KeyCode.Space);
		Assert.NotEqual(AllyController.AllyState.caged, ally.CurrentState);
		Frames(30);
		Assert.Equal(AllyController.AllyState.attached, ally.CurrentState);
		Assert.Null(ally.transform.parent);
	}

	[Fact]
	public void StackingAlliesRideOnTheHeadAndOrbitersAboveIt()
	{
		Begin();
		AllyController stacked = MonsterTests.Attach("CagedPoot");
		AllyController orbiter = MonsterTests.Attach("CagedFlappy");
		Frames(200);
		Vector3 vHead = Player.transform.position + new Vector3(0, 1.25f, 0);
		Assert.InRange((stacked.transform.position - vHead).magnitude, 0, 0.6f);
		Vector2 vOrbit = orbiter.transform.position - Player.transform.position;
		Assert.InRange(vOrbit.y, 0, 2.5f);
		Assert.InRange(vOrbit.magnitude, 0, 2.5f);
	}

	[Fact]
	public void PurpleAllyStrikesEnemiesWithLightning()
	{
		Begin();
		AllyPurpleonian purple = (AllyPurpleonian)MonsterTests.Attach("CagedPurpleonian");
		EnemyController robot = Spawn("enemy_robot", 2, -2.8f).GetComponent<EnemyController>();
		robot.Attacks = new ShotInfo[0];
		robot.MoveTowardPlayerSpeed = 0;
		MeshRenderer laser = purple.GetComponentInChildren<MeshRenderer>();
		bool bLaserShown = false;
		// Stops at 400 frames, or as soon as the robot is dead.
		for (int i = 0; i < 400 && !robot.bHandledDead; i++)
		{
			Frames(1);
			// OR-ed in each frame because the laser only has to show at some point, and it may
			// already be off when the loop ends.
			bLaserShown |= laser.enabled;
		}
		Assert.True(robot.bHandledDead);
		Assert.True(bLaserShown);
		Assert.Contains(All<ExplosionScript>(), e => e.name == "LaserImpact");
	}

	[Fact]
	public void FullHeadStackSendsTheNextAllyToOrbit()
	{
		Begin();
		// Eleven allies are stacked: ten fill the head and the eleventh goes to orbit.
		AllyController[] allies = Enumerable.Range(0, 11).Select(i => Spawn("CagedPoot", 10, 0).GetComponentInChildren<AllyController>()).ToArray();
		foreach (AllyController ally in allies)
			Player.StackAllyOnHead(ally.gameObject);
		Assert.Equal(-1, Player.GetNextSpotForStackingOnHead());
		Assert.Equal(10, allies.Count(a => a.AttachToPlayerStyle == AllyController.AttachStyle.stack_on_head));
		Assert.Equal(AllyController.AttachStyle.orbit_player, allies[10].AttachToPlayerStyle);
		// The range 12.3 to 12.7 is centred on 12.5, which is ten times the 1.25 head height
		// checked in the stacking test.
		Assert.InRange(allies[9].vStackOnHeadPosition.y - Player.transform.position.y, 12.3f, 12.7f);
	}
}
