using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss ship: its guns, its nose and its payout.
/// </summary>
public class BossTests : PlayTest
{
	static EnemyController[] Guns(BossNose boss)
	{
		return boss.attachedGuns.Where(g => g != null).Select(g => g.GetComponent<EnemyController>()).ToArray();
	}

	static void ShootAt(Transform target)
	{
		Projectile shot = Spawn("player_shot", target.position.x - 0.6f, target.position.y).GetComponent<Projectile>();
		shot.fSpeed = 6;
	}

	[Fact]
	public void ShotsDestroyTheGunsAndTheShipExplodesForItsBonus()
	{
		Begin(false, 9);
		Frames(300);
		BossNose boss = Master.ActiveBoss.GetComponent<BossNose>();
		boss.transform.position = new Vector3(4, 0, -1);
		Frames(20);
		BossTurret turret = boss.GetComponentInChildren<BossTurret>();
		Vector3 vAim = Player.transform.position - turret.transform.position;
		vAim.Normalize();
		Assert.True((Vector3.Cross(vAim, new Vector3(0, 0, 1)) - turret.transform.right).magnitude < 0.05f);
		Assert.Contains(All<Projectile>(), p => p.name == "enemy_shot" && p.vDirection.x < 0);
		foreach (EnemyController gun in Guns(boss))
			gun.Attacks = new ShotInfo[0];
		Frames(50);

		// A hit on the nose passes to a gun.
		float fGunHealth = Guns(boss).Sum(g => (float)Field(g, "m_health"));
		ShootAt(boss.transform);
		Frames(10);
		Assert.Equal(fGunHealth - 1, Guns(boss).Sum(g => (float)Field(g, "m_health")));
		Assert.Equal(10f, Field(boss, "m_health"));

		// The payout comes with the nose's own Health × 100, and the last gun's when it dies in
		// the same frame.
		int iScore = 0;
		for (int i = 0; Master.ActiveBoss != null; i++)
		{
			iScore = Master.iScore;
			foreach (EnemyController gun in Guns(boss).Where(g => !g.bHandledDead && i % 10 == 0))
				ShootAt(gun.transform);
			Frames(1);
		}
		Assert.InRange(Master.iScore - iScore, 59000 + 1000, 59000 + 1000 + 300 + 10);
		Assert.True(boss.bHandledDead);
		Assert.Contains(All<Transform>(), t => t.name == "boss_boom");
		Frames(5);
		Assert.Equal(10, Master.iWhatWaveIsIt);
	}

	[Fact]
	public void ShipPaysOutOnlyOnce()
	{
		Begin(true, 12);
		Call(Master, "MakeBoss");
		BossNose boss = Master.ActiveBoss.GetComponent<BossNose>();
		Frames(1);
		foreach (GameObject gun in boss.attachedGuns)
			Object.Destroy(gun);
		Frames(10);
		// 50000 + 1000 × wave, and the nose's own Health × 100.
		Assert.Equal(62000 + 1000, Master.iScore);
		Frames(100);
		Assert.Equal(63000, Master.iScore);
		Assert.Null(Master.ActiveBoss);
	}
}
