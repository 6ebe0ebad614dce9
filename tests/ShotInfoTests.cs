using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class ShotInfoTests : PlayTest
{
	/// <summary>
	/// Fires whenever it can, a frame at a time, and gives the frames that fired.
	/// </summary>
	static List<int> FiringFrames(ShotInfo gun, int iFrames, List<bool> autoFire)
	{
		List<int> fired = new List<int>();
		for (int i = 0; i < iFrames; i++)
		{
			gun.Update();
			autoFire.Add(gun.ShouldAutoFire());
			int iBefore = All<Projectile>().Length;
			gun.TryFire(Vector3.zero, new Vector2(1, 0), 12);
			if (All<Projectile>().Length > iBefore)
				fired.Add(i);
		}
		return fired;
	}

	[Fact]
	public void BurstsFireTheirShotsSpacedThenWait()
	{
		Game.Load(1, 0, false);
		ShotInfo gun = Prefabs.Gun((GameObject)Resources.Load("player_shot"), 3, 0.1f, 0.5f, true);
		gun.Start(false);
		List<bool> autoFire = new List<bool>();
		List<int> fired = FiringFrames(gun, 70, autoFire);

		Assert.Equal(6, fired.Count);
		for (int i = 1; i < fired.Count; i++)
		{
			int iGap = fired[i] - fired[i - 1];
			if (i % 3 == 0)
				Assert.InRange(iGap, 25, 26);
			else
				Assert.InRange(iGap, 5, 6);
		}
		// Auto-fire holds between the shots of a burst and not during the wait.
		Assert.True(autoFire[fired[0] + 2]);
		Assert.False(autoFire[fired[2] + 2]);
	}

	[Fact]
	public void WithoutAutoFireNoBurstAsksToFire()
	{
		Game.Load(1, 0, false);
		ShotInfo gun = Prefabs.Gun((GameObject)Resources.Load("player_shot"), 3, 0.1f, 0.5f);
		gun.Start(false);
		List<bool> autoFire = new List<bool>();
		FiringFrames(gun, 40, autoFire);
		Assert.DoesNotContain(true, autoFire);
	}
}
