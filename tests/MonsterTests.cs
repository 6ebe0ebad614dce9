using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The monster's jumps, crushes, shots and damage, played through the physics.
/// </summary>
public class MonsterTests : PlayTest
{
	static Projectile Shoot(float x, float y, Vector2 vDirection)
	{
		Projectile shot = Spawn("player_shot", x, y).GetComponent<Projectile>();
		shot.vDirection = vDirection;
		shot.fSpeed = 6;
		return shot;
	}

	/// <summary>
	/// Breaks a cage above the monster and waits for its ally to fly down and attach.
	/// </summary>
	public static AllyController Attach(string strCage)
	{
		// The cage is spawned above the monster's x of -3, so the ally does not have far to go
		// after Died frees it.
		GameObject cage = Spawn(strCage, -3, 0);
		AllyController ally = cage.GetComponentInChildren<AllyController>();
		Frames(1);
		cage.GetComponent<CageScript>().Died();
		// There is no frame limit here: the loop runs until the ally is attached.
		while (ally.CurrentState != AllyController.AllyState.attached)
			Frames(1);
		return ally;
	}

	[Fact]
	public void UpJumpsAndTheMonsterLandsBackOnTheGround()
	{
		Begin();
		float fGround = Y;
		Frames(1, KeyCode.UpArrow);
		Frames(30);
		Assert.True(Y > fGround + 2);
		Frames(60);
		Assert.Equal(fGround, Y, 2);
		// Exactly 0, because PushOut sets the body's velocity into the ground to zero when it
		// lifts the body out.
		Assert.Equal(0, Velocity.y);
	}

	[Fact]
	public void SecondJumpInTheAirNeedsAJumpPowerAlly()
	{
		Begin();
		Frames(1, KeyCode.UpArrow);
		Frames(20);
		float fBefore = Velocity.y;
		Frames(1, KeyCode.UpArrow);
		Frames(1);
		// Without an ally the second press adds nothing, so gravity keeps lowering the speed.
		Assert.True(Velocity.y < fBefore);

		// These 60 frames let the monster land before the crab is attached and the jump is tried
		// again.
		Frames(60);
		Attach("CagedCrab");
		Frames(1, KeyCode.UpArrow);
		Frames(20);
		fBefore = Velocity.y;
		Frames(1, KeyCode.UpArrow);
		Frames(1);
		Assert.True(Velocity.y > fBefore + 5);
		Assert.Contains(All<Transform>(), t => t.name == "double_jump_dust");
	}

	[Fact]
	public void HoldingUpWhileFallingFloatsWithAFloatAlly()
	{
		Begin();
		Attach("CagedBee");
		Frames(40, KeyCode.UpArrow);
		float fFloat = Y;
		Frames(20, KeyCode.UpArrow);
		Assert.Equal(fFloat, Y, 3);
		// A kinematic body is not moved by the physics step, which is why Y stays where it was.
		Assert.True(Player.GetComponent<Rigidbody2D>().isKinematic);
		// The float lasts one second for one float ally.
		Frames(40, KeyCode.UpArrow);
		Assert.True(Y < fFloat - 0.5f);
	}

	[Fact]
	public void FallingBelowTheBottomPutsTheMonsterBackAtTwo()
	{
		Begin();
		Player.transform.position = new Vector3(-3, -5.5f, 0);
		Frames(1);
		Assert.Equal(2, Y, 1);
	}

	[Fact]
	public void LandingOnBuildingsCrushesThemInAChainThatTheGroundEnds()
	{
		Begin();
		Player.transform.position = new Vector3(-3, 0, 0);
		Spawn("building_babies", -3, -2.75f);
		while (Master.iScore == 0)
			Frames(1);
		Frames(1);
		// The score is read one frame after it first changes.
		Assert.Equal(1100, Master.iScore);
		Assert.Equal(1, Player.iCrushedBuildingsCombo);
		Assert.True(Velocity.y > 0);
		Assert.Empty(All<TextMesh>());

		Player.transform.position = new Vector3(-3, 0, 0);
		Spawn("building_puppies", -3, -2.75f);
		while (Master.iScore == 1100)
			Frames(1);
		// The second crush adds 1100 × 1, with the chain of 1 left by the first crush as the
		// multiplier.
		Assert.Equal(1100 + 1100 * 1, Master.iScore);
		Assert.Contains("Crush Chain: x2", ScreenText);
		TextMesh popup = All<TextMesh>().Single();
		Assert.Equal("x2", popup.text);
		float fPopup = popup.transform.position.y;
		Frames(50);
		Assert.True(popup.transform.position.y > fPopup + 1);
		Assert.Equal(0, Player.iCrushedBuildingsCombo);
		Assert.All(All<CrushableBuilding>(), b => Assert.True(b.bHandledDead));
	}

	[Fact]
	public void SpaceFiresBurstsThatHurtTheFirstEnemyInTheirWay()
	{
		Begin();
		EnemyController near = Spawn("enemy_tank", 1, -2.9f).GetComponent<EnemyController>();
		EnemyController far = Spawn("enemy_tank", 3, -2.9f).GetComponent<EnemyController>();
		near.Attacks = far.Attacks = new ShotInfo[0];
		Attach("CagedCrab");
		while (!near.bHandledDead && Engine.FrameCount < 200)
			Frames(1, KeyCode.Space);
		Assert.True(near.bHandledDead);
		// The physics step sends no enter message for a pair in which either object has a Destroy
		// pending, so a shot destroyed on its first hit cannot also reach the far tank.
		Assert.Equal(3f, Field(far, "m_health"));
		Assert.Contains(All<Projectile>(), p => p.name == "ally_shot");
		// The near tank had 3 health, and 3 × 100 gives 300.
		Assert.Equal(300, Master.iScore);
	}

	[Fact]
	public void ShotIsGoneOnTheGroundOrAfterItsLifetime()
	{
		Begin();
		// This shot starts at -3 heading down, so 5 frames are enough for the ground to remove it.
		Projectile down = Shoot(0, -3, new Vector2(0, -1));
		Projectile up = Shoot(0, -2, new Vector2(-0.1f, 1));
		Projectile bare = Shoot(0, -2, new Vector2(0.1f, 1));
		bare.idleSprites = new Sprite[0];
		Frames(5);
		Assert.True(down == null);
		Assert.False(up == null);
		Assert.True(bare.transform.position.y > -2);
		Frames(100);
		Assert.True(up == null);
		Assert.True(bare == null);
	}

	[Fact]
	public void HitsGiveASecondOfFlickeringImmunityAndTheLastHeartKills()
	{
		Begin();
		SpriteRenderer sprite = Player.GetComponent<SpriteRenderer>();
		Player.injuredSprites = new Sprite[0];
		bool bHidden = false;
		string strHealth = "";
		foreach (float x in new[] { 0, 0.5f, 0, 0 })
		{
			Projectile shot = Spawn("enemy_shot", x, -3).GetComponent<Projectile>();
			shot.fSpeed = 12;
			// The shot at 0.5 skips the wait, so it and the next shot at 0 arrive together.
			if (x > 0)
				continue;
			for (int i = 0; i < 60; i++)
			{
				Frames(1);
				bHidden |= !sprite.enabled;
			}
			strHealth += Field(Player, "fHealthRemaining");
		}
		// Two quick hits take one heart.
		Assert.Equal("210", strHealth);
		Assert.True(bHidden);
		Assert.True(sprite.enabled);
		Assert.True(Player.IsDead());
		Assert.Equal(LayerMask.NameToLayer("NoCollide"), Player.gameObject.layer);
		Assert.Equal(0, Master.GetGroundMoveSpeed());
		Frames(60);
		Assert.True(Y < -5);
	}

	[Fact]
	public void TakeDamageLosesAnAttachedAllyBeforeAHeart()
	{
		Begin();
		AllyController ally = Attach("CagedCrab");
		Player.TakeDamage(1);
		Assert.True(ally.bHandledDead);
		Assert.Empty(Player.listAttachedAllies);
		Assert.Equal(3f, Field(Player, "fHealthRemaining"));
		Player.TakeDamage(1);
		Assert.Equal(3f, Field(Player, "fHealthRemaining"));
		// 51 frames outlast the immunity that blocked the second hit.
		Frames(51);
		Player.TakeDamage(1);
		Assert.Equal(2f, Field(Player, "fHealthRemaining"));
	}

	[Fact]
	public void GameOverShowsScoreAndWaveAndSpaceStartsOver()
	{
		Begin();
		Master.iScore = 1234;
		Player.TakeDamage(3);
		Frames(200);
		Assert.DoesNotContain("GAME OVER", ScreenText);
		Frames(5);
		// The screen text shows its parts joined with " | ", in the order the GUI calls drew them.
		Assert.Equal("GAME OVER | A WINNER IS U.N. | Final Score | 1234 | You Crushed Your Way To | Wave 1 | Press Space to | Try Again!", ScreenText);
		Frames(1, KeyCode.Space);
		Frames(1);
		Assert.Contains("Score: 0 | Crush Chain: x0 | Wave: 1 | ", ScreenText);
		Assert.Contains("Press Space to | BE THE MONSTER!", ScreenText);
		Assert.True(Master.bAttractScreen);

		// SpawnNewPlayer holds the new monster, not the old one that is destroyed at the frame's end.
		Master.PlayerPrefab = Player.gameObject;
		Master.SpawnNewPlayer();
		Frames(1);
		// After one frame, the monster that the test reads is the same object the master holds.
		Assert.Same(Player, Field(Master, "playerScript"));
	}
}
