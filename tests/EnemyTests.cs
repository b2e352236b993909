/*
 * Follows attackers through a running stage. The first test walks the first raptor from spawn to
 * the castle and records each new tile it enters, then follows its hit, death, removal and the
 * next wave. The second test builds one tower near the path, waits for the boss, and checks that
 * its stun bullet freezes the tower for about three seconds before the tower fires again and the
 * boss costs the castle three hearts.
 */
using System.Collections.Generic;
using System.Linq;
using Host;
using Xunit;
using Zensator.DinoTower;

namespace Tests
{
	public class EnemyTests
	{
		/// <summary>Raptors walk the tiles' directions to the End tile, take one heart each from the castle and die.</summary>
		[Fact]
		public void RaptorsWalkThePathAndHitTheCastle()
		{
			var game = Play.Stage();
			// Up to 70 s may pass before the first attacker spawns.
			Play.Until(game, () => Play.Actors.AttackerCount == 1, 70);
			var raptor = Play.Actors.Attackers.Single();
			var tiles = new List<(int, int)>();
			var wave = DtScene_InGame.Instance.StageManagers.Wave;
			while (raptor.AttackerActionState != eAttackerState.Attack)
			{
				// A tile is added only when it differs from the last one recorded, so the list is
				// the path in the order walked.
				if (tiles.Count == 0 || tiles[^1] != (raptor.TileX, raptor.TileZ))
					tiles.Add((raptor.TileX, raptor.TileZ));
				// Every position must lie on the z = 3 row, the x = 3 column or the z = 2 row,
				// which are the three legs of the path.
				Assert.True(raptor.Position.z == 3 || raptor.Position.x == 3 || raptor.Position.z == 2, "off the path at " + raptor.Position);
				game.Ok("wait 0");
			}
			// The path runs east along row 3 to (3, 3), turns to (3, 2), then runs east to the End
			// tile (6, 2).
			Assert.Equal(new[] { (0, 3), (1, 3), (2, 3), (3, 3), (3, 2), (4, 2), (5, 2), (6, 2) }, tiles);
			Assert.Equal(5, DtCastle.Instance.HeartCount);

			// Each raptor hit costs one heart, 5 to 4.
			Play.Until(game, () => DtCastle.Instance.HeartCount == 4, 1);
			Assert.Equal(eAttackerState.Attack, raptor.AttackerActionState);
			Play.Until(game, () => !Play.Actors.Attackers.Contains(raptor), 1);
			Assert.False(raptor.IsLive());
			// Within 3 s the destroyed raptor must compare equal to null.
			Play.Until(game, () => raptor == null, 3);
			Assert.Equal(1, wave.WState.CurrentWaveAttackerDeathCount);
			Play.Until(game, () => wave.CurrentWaveIndex == 1, 10);
			// A second heart is lost by the time wave 1 begins, leaving 3.
			Assert.Equal(3, DtCastle.Instance.HeartCount);
		}

		/// <summary>The boss (wave 1) casts its stun skill at towers in range; a stunned tower fires nothing until the stun ends.</summary>
		[Fact]
		public void BossStunsTowersInRangeAndTheyStopFiring()
		{
			var game = Play.Stage();
			var wave = DtScene_InGame.Instance.StageManagers.Wave;
			// Wave 1 contains the boss.
			Play.Until(game, () => wave.CurrentWaveIndex == 1, 90);
			game.Ok("tap 4 3");
			game.Ok("wait 0");
			game.Ok("click Canvas/ConstructMenu/ButtonRoot/ConstructButton_0");
			var tower = Play.Actors.Defenders.Single();
			Play.Until(game, () => Play.Actors.Attackers.Any(a => a.DataInfo_Attacker.Name == "Boss"), 70);
			var boss = Play.Actors.Attackers.Single(a => a.DataInfo_Attacker.Name == "Boss");

			// Sturn is the enum's own spelling for the stun effect.
			bool Stunned() => tower.Abnormals.Lst.Any(x => x && x.IsLive && x.AbnormalType == eAbnormalType.Sturn);
			var bullets = DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);
			var seen = new HashSet<DtBullet>();
			// All bullets seen before the stun are collected, so the checks below count only
			// bullets fired later.
			Play.Until(game, () =>
			{
				seen.UnionWith(bullets.GetComponentsInChildren<DtBullet>());
				return Stunned();
			}, 20);
			Assert.Equal(eAttackerState.Skill, boss.AttackerActionState);
			Assert.Contains(seen, b => b is DtBullet_AttackerSturn && b.Owner == boss && b.Target == tower);
			// The tower stands inside the boss's skill range and the boss inside the tower's
			// attack range, so both could fire.
			Assert.True(boss.Distance(tower) < boss.DataInfo_Attacker.SkillData.AttackRange);
			Assert.True(boss.Distance(tower) < tower.DataInfo_Defender.CombatData.AttackRange);
			Assert.Equal(eDefenderState.Idle, tower.DefenderActionState);

			// Each loop pass is one frame of 1/30 s, and the stun must last between 2.8 and 3.1 s.
			float stunned = 0;
			while (Stunned())
			{
				// No new bullet owned by the tower may appear, and the tower's current clip must
				// be its stun clip.
				Assert.DoesNotContain(bullets.GetComponentsInChildren<DtBullet>(), b => b.Owner == tower && seen.Add(b));
				Assert.Contains("_Sturn", tower.Animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);
				game.Ok("wait 0");
				stunned += 1 / 30f;
			}
			Assert.InRange(stunned, 2.8f, 3.1f);
			// After the stun, the tower fires a new bullet within 2 s.
			Play.Until(game, () => bullets.GetComponentsInChildren<DtBullet>().Any(b => b.Owner == tower && seen.Add(b)), 2);

			Play.Until(game, () => boss.AttackerActionState == eAttackerState.Attack, 20);
			int hearts = DtCastle.Instance.HeartCount;
			Play.Until(game, () => DtCastle.Instance.HeartCount < hearts, 1);
			// A boss hit costs three hearts at once.
			Assert.Equal(hearts - 3, DtCastle.Instance.HeartCount);
		}
	}
}
