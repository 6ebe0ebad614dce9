/*
 * Checks enemies in play: tanks, robots, spike walls, choppers and jets are spawned at set points,
 * with their attacks or idle sprites emptied where a test needs that, and then frames are run.
 * Health reads a private field through Field, and an enemy that has been destroyed compares equal
 * to null.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Enemies: how they move, fire, hurt, get hurt and die.
/// </summary>
public class EnemyTests : PlayTest
{
	/// <summary>
	/// The monster keeps its health in fHealthRemaining and enemies keep theirs in m_health, and
	/// the value is read through Field.
	/// </summary>
	static float Health(object target)
	{
		return (float)Field(target, target is PlayerController ? "fHealthRemaining" : "m_health");
	}

	[Fact]
	public void TankWalksOnTheGroundAndItsShotsHurtTheMonster()
	{
		Begin();
		EnemyController tank = Spawn("enemy_tank", 4, -2).GetComponent<EnemyController>();
		tank.idleSprites = new Sprite[0];
		Frames(60);
		// Precision 1 compares after rounding to one decimal place, so any height that rounds to
		// -2.9 passes.
		Assert.Equal(-2.9f, tank.transform.position.y, 1);
		Assert.True(tank.transform.position.x < 3);
		Frames(100);
		Assert.True(Health(Player) < 3);
	}

	[Fact]
	public void EnemyAtNoHealthDiesFallsThroughAndScoresItsHealth()
	{
		Begin();
		EnemyController robot = Spawn("enemy_robot", 2, -2.8f).GetComponent<EnemyController>();
		Frames(1);
		robot.TakeDamage(2);
		Assert.False(robot.bHandledDead);
		robot.TakeDamage(2);
		Assert.True(robot.bHandledDead);
		// Two hits of 2 use up 4 health, and the score is 400, which is 4 × 100.
		Assert.Equal(400, Master.iScore);
		Assert.Equal(LayerMask.NameToLayer("NoCollide"), robot.gameObject.layer);
		Frames(100);
		Assert.True(robot.transform.position.y < -5);
		Frames(100);
		Assert.True(robot == null);
		// The score is still 400 after the body is gone, so the death paid out only once.
		Assert.Equal(400, Master.iScore);
	}

	[Fact]
	public void LandingOnAnEnemyHurtsItByThree()
	{
		Begin();
		EnemyController robot = Spawn("enemy_robot", -3, -2.8f).GetComponent<EnemyController>();
		robot.Attacks = new ShotInfo[0];
		Player.transform.position = new Vector3(-3, 0, 0);
		Frames(30);
		// The landing takes the robot from 4 to 1 while the monster keeps all 3 hearts.
		Assert.Equal(1, Health(robot));
		Assert.Equal(3, Health(Player));
	}

	[Fact]
	public void TouchingAnEnemyFromTheSideHurtsTheMonsterAndBreaksASpikeWall()
	{
		Begin();
		EnemyController tank = Spawn("enemy_tank", -1.5f, -2.9f).GetComponent<EnemyController>();
		tank.Attacks = new ShotInfo[0];
		Frames(40);
		Assert.Equal(2, Health(Player));
		Assert.Equal(3, Health(tank));

		EnemyController spikes = Spawn("enemy_spike_wall", -1.2f, -2.5f).GetComponent<EnemyController>();
		Frames(60, KeyCode.RightArrow);
		Assert.Equal(1, Health(Player));
		Assert.True(spikes.bHandledDead);
	}

	[Fact]
	public void ChopperFliesInDroppingBombsAndAJetShowsItsAlertAtTheEdge()
	{
		Begin();
		EnemyController chopper = Spawn("enemy_chopper", -12, 5).GetComponent<EnemyController>();
		EnemyJet jet = Spawn("enemy_jet", 70, 3).GetComponent<EnemyJet>();
		Frames(100);
		Assert.True(chopper.transform.position.x > -7);
		Assert.Equal(5, chopper.transform.position.y, 3);
		Assert.Contains(All<Projectile>(), p => p.name == "bomb");

		AlartScript alert = All<AlartScript>().Single();
		Assert.InRange(Camera.main.WorldToViewportPoint(alert.transform.position).x, 0.85f, 0.9f);
		Assert.Equal(3, alert.transform.position.y, 3);
		while (jet.transform.position.x > 19)
			Frames(1);
		Frames(1);
		Assert.Empty(All<AlartScript>());
	}
}
