/*
 * Tests blocks on the ground: a mine placed after the tail block, and a mortar shell that lands.
 * Blocks are fetched through Field and Call on the master, and IsBombedOut decides which block has
 * been cratered.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Mines and craters in the ground.
/// </summary>
public class GroundTests : PlayTest
{
	static bool IsBombedOut(GroundBlockMovementScript block)
	{
		// Compares sprite references, so the test passes only if the block uses the exact
		// BombedOutSprite object.
		return block.GetComponent<SpriteRenderer>().sprite == block.BombedOutSprite;
	}

	[Fact]
	public void MineBlockWarnsHurtsTheMonsterAndBlowsUp()
	{
		Begin();
		GroundBlockMovementScript tail = (GroundBlockMovementScript)Field(Master, "LastPlacedBlock");
		Call(Master, "SpawnNewBlock", 1, tail.transform.position);
		GroundBlockMovementScript mine = (GroundBlockMovementScript)Field(Master, "LastPlacedBlock");
		AlartScript warning = mine.GetComponentInChildren<AlartScript>();
		Assert.True(warning.GetComponent<Rigidbody2D>().isKinematic);
		// Waits for the first heart to be lost, or for death, and stops at frame 500.
		while (Player.IsDead() == false && (float)Field(Player, "fHealthRemaining") == 3 && Engine.FrameCount < 500)
			Frames(1);
		Assert.Equal(2f, Field(Player, "fHealthRemaining"));
		Assert.True(IsBombedOut(mine));
		Assert.Contains(All<ExplosionScript>(), e => e.transform.parent == mine.transform);
		Assert.Equal(2, All<HurtTrigger>().Count(h => h.transform.parent == mine.transform));
		Frames(20);
		Assert.True(warning.GetComponent<Rigidbody2D>().velocity.y > 0);
		Assert.Equal(LayerMask.NameToLayer("NoCollide"), mine.gameObject.layer);
		Frames(200);
		Assert.True(mine == null);
		Assert.Equal(-3, Y, 1);
	}

	[Fact]
	public void MortarShellThatLandsCratersTheBlockItHits()
	{
		Begin();
		Projectile shell = Spawn("mortar_shell", 2, -1).GetComponent<Projectile>();
		Frames(40);
		// Within 40 frames the shell has landed and been destroyed, and Single requires exactly
		// one block to be cratered.
		Assert.True(shell == null);
		GroundBlockMovementScript crater = All<GroundBlockMovementScript>().Single(IsBombedOut);
		Assert.Contains(All<ExplosionScript>(), e => e.transform.parent == crater.transform);
		Assert.Contains(All<HurtTrigger>(), h => h.transform.parent == crater.transform);
	}
}
