/*
 * Runs whole stages, or sets up single bullets and effects, to check combat. The first test builds
 * one tower of each kind and samples every 1/30 s frame until the result window appears,
 * collecting bullets, effects, damage and score popups, boss step lengths and health bar widths.
 * The other two tests spawn attackers directly, fire an electric bullet by hand, and add abnormal
 * effects by table key to check chaining, poison ticks and replacement by level.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class CombatTests
	{
		static Transform Effects => DtObjectManager.Instance.GetGroupObject(DtObjectManager.eObjectType.Effect);

		/// <summary>
		/// Rebuilds a shown number from the last character of each letter's sprite name; letters
		/// whose names end in '+', '1' and '0' give "+10".
		/// </summary>
		static string Number(Component font) => string.Concat(font.GetComponentsInChildren<DtUIFontLetter>().Select(l => l.Letter.sprite.name[^1]));

		/// <summary>
		/// Takes the upper median: for four values it returns the third after sorting (index 4 / 2
		/// = 2).
		/// </summary>
		static float Median(List<float> l) => l.OrderBy(x => x).ElementAt(l.Count / 2);

		/// <summary>The three tower kinds shoot their bullets, hurt with numbers, poison and slow, kill for score; bars follow HP, the smooth bar trailing.</summary>
		[Fact]
		public void TowersShootPoisonSlowAndKillForScore()
		{
			var game = Play.Stage();
			// 180 is exactly the cost of one Gawoo, Faki and Uro (60 + 50 + 70), so the gold must
			// end at 0.
			DtDataCenter.CurrentStage.Gold = 180;
			Play.Build(game, "0 2", 1);
			Play.Build(game, "4 3", 0);
			Play.Build(game, "6 1", 2);
			Assert.Equal(0, DtDataCenter.CurrentStage.Gold);

			var shots = new HashSet<string>();
			var abnormals = new HashSet<eAbnormalType>();
			var damage = new HashSet<string>();
			var scores = new List<string>();
			var seen = new HashSet<Component>();
			var slowSteps = new List<float>();
			var steps = new List<float>();
			var last = new Dictionary<DtAttacker, Vector3>();
			var hud = DtHudManager.Instance;
			bool barChecked = false;
			// Each pass is one "wait 0" frame of 1/30 s; the assert fails the test if no result
			// appears within 160 simulated seconds.
			for (float t = 0; !game.Shown("Canvas/Result"); t += 1 / 30f)
			{
				Assert.True(t < 160, "no result");
				game.Ok("wait 0");
				// seen.Add is true only the first time an object is met, so a bullet or popup
				// alive over many frames is counted once.
				foreach (var b in Effects.GetComponentsInChildren<DtBullet>().Where(b => b.Owner is DtDefender && seen.Add(b)))
					shots.Add(b.GetType().Name + " " + b.Owner.GetType().Name);
				// The last character of the first letter's sprite name is cut off, leaving the
				// font folder, which must always be the orange one.
				foreach (var f in hud.Root_DamageFont.GetComponentsInChildren<DtDamageFont>().Where(f => seen.Add(f)))
					damage.Add(f.Letters[0].Letter.sprite.name[..^1]);
				foreach (var f in hud.Root_ScoreFont.GetComponentsInChildren<DtScoreFont>().Where(f => seen.Add(f)))
				{
					scores.Add(Number(f));
					Assert.All(f.Letters, l => Assert.StartsWith("04. Sprite/NumberFont/02. Yellow/", l.Letter.sprite.name));
				}
				foreach (var a in Play.Actors.Attackers)
				{
					// An effect counts as active only while its object still exists, IsLive holds
					// and some lifetime remains.
					var live = a.Abnormals.Lst.Where(x => x && x.IsLive && x._lifeTime > 0).Select(x => x.AbnormalType).ToList();
					abnormals.UnionWith(live);
					// Step lengths are measured only for the moving boss, from the previous
					// frame's position, and sorted by whether it is slowed; last is still updated
					// for every attacker on every frame.
					if (a.AttackerActionState == eAttackerState.Move && last.TryGetValue(a, out var p) && a.DataInfo_Attacker.Name == "Boss")
						(live.Contains(eAbnormalType.Slow) ? slowSteps : steps).Add(Vector3.Distance(a.Position, p));
					last[a] = a.Position;
					var bar = a.HudSetting.HealthBar;
					// The direct bar width is checked once, on the first hurt attacker: at 30 of
					// 40 HP it must be 30 / 40 * 50 = 37.5, to three decimal places.
					if (!barChecked && a.Hp < a.MaxHp)
					{
						Assert.Equal(a.Hp / a.MaxHp * 50, bar.Bar_Direct.GetComponent<RectTransform>().sizeDelta.x, 3);
						barChecked = true;
					}
					// The bar object may already be gone, hence the check; while it exists the
					// smooth bar is never narrower than the direct one, because it trails it down.
					if (bar)
						Assert.True(bar.Bar_Smooth.GetComponent<RectTransform>().sizeDelta.x >= bar.Bar_Direct.GetComponent<RectTransform>().sizeDelta.x);
				}
				// There must be exactly one health bar per live attacker whose target is still
				// live.
				Assert.Equal(Play.Actors.Attackers.Count(a => a.IsLive()), hud.Root_HealthBar.GetComponentsInChildren<DtHealthBar>().Count(b => b.TargetGo && b.TargetGo.IsLive()));
			}

			// Faki is expected to fire both single and electric bullets; the ordered list has one
			// entry per bullet type and owner pair.
			Assert.Equal(new[] { "DtBullet_Electric DtDefender_Faki_Electric", "DtBullet_Ice DtDefender_Uro_Ice", "DtBullet_Poison DtDefender_Gawoo_Posion", "DtBullet_Single DtDefender_Faki_Electric" }, shots.OrderBy(s => s));
			Assert.Equal(new[] { eAbnormalType.Poison, eAbnormalType.Slow }, abnormals.OrderBy(a => a));
			Assert.Equal(new[] { "04. Sprite/NumberFont/01. Orange/" }, damage);
			// An unslowed boss step per frame is 0.6 * √2 / 30, about 0.0283; the slowed median
			// must be half of the unslowed one.
			Assert.Equal(0.6f * MathF.Sqrt(2) / 30, Median(steps), 3);
			Assert.Equal(Median(steps) / 2, Median(slowSteps), 3);
			Assert.NotEmpty(scores);
			Assert.All(scores, s => Assert.Equal("+10", s));
			// The stage score must equal 10 for each score popup seen.
			Assert.Equal(10 * scores.Count, DtDataCenter.CurrentStage.Score);
			Assert.True(barChecked);
			// Once the result window is up, no health bar is left.
			Assert.Empty(hud.Root_HealthBar.GetComponentsInChildren<DtHealthBar>());
		}

		/// <summary>EmitSecondEffect: chain bullets go to live attackers within the effect range of the target, at most ProjectileCnt (2).</summary>
		[Fact]
		public void ElectricChainGoesToLiveAttackersAroundTheTarget()
		{
			var game = Play.Stage();
			Play.Build(game, "6 1", 0);
			var faki = Play.Actors.Defenders.Single();
			var info = DtScene_InGame.Instance.StageManagers.Wave.WSetting.StageAllAttackers[0];
			// Five attackers of the first stage type; the bullet is fired by hand, so only these
			// five can be hit.
			var r = Enumerable.Range(0, 5).Select(_ => DtActorFactory.MakeAttacker(info)).ToList();
			// The fifth attacker is moved away from the others so that it lies outside the chain's
			// reach.
			r[4].Position = new Vector3(6, 0, 2);

			// Records every attacker's HP, fires an electric bullet from the Faki at the target,
			// runs 0.5 s, requires all bullets to be gone, and returns the HP each attacker lost.
			float[] Shoot(DtAttacker target)
			{
				var hp = r.Select(a => a.Hp).ToArray();
				var bullet = DtPrefabManager.Instance.NewBullet("Bullet_Electric");
				bullet.Initialize(faki, target.Position, target, target.Position, faki.DataInfo_Defender.CombatData, Effects);
				game.Ok("wait 0.5");
				Assert.Empty(Effects.GetComponentsInChildren<DtBullet>());
				return r.Select((a, i) => hp[i] - a.Hp).ToArray();
			}

			// Two chains (ProjectileCnt) to the nearest-listed others; none to the one out of range.
			var hit = Shoot(r[0]);
			// The target takes 8 to 12 and each of the two chained attackers 4 to 6, so the chain
			// damage is about half of the direct hit.
			Assert.InRange(hit[0], 8, 12);
			Assert.InRange(hit[1], 4, 6);
			Assert.InRange(hit[2], 4, 6);
			Assert.Equal(0, hit[3]);
			Assert.Equal(0, hit[4]);

			// A dead attacker is skipped.
			Play.Actors.DamageToActor(null, r[1], 100, eDamageType.Single);
			// With r[1] killed by the 100 damage above, the two chains fall to r[2] and r[3]
			// instead.
			hit = Shoot(r[0]);
			Assert.InRange(hit[2], 4, 6);
			Assert.InRange(hit[3], 4, 6);
			Assert.Equal(0, hit[4]);
		}

		/// <summary>Poison deals its fixed Damage each DotApplyTime; AddAbnormal keeps the stronger of one type (higher level replaces, same or lower is dropped) and leaves other types alone.</summary>
		[Fact]
		public void PoisonTicksFixedDamageAndAbnormalsReplaceByLevel()
		{
			var game = Play.Stage();
			var info = DtScene_InGame.Instance.StageManagers.Wave.WSetting.StageAllAttackers[0];
			var a = DtActorFactory.MakeAttacker(info);
			var b = DtActorFactory.MakeAttacker(info);

			DtAbnormal_Base Add(DtAttacker target, int key)
			{
				// Builds the effect object named by the abnormal row's ResourceName, adds it with
				// that row, and runs 0.1 s; the effect is returned so the test can see whether it
				// was kept.
				var ab = DtPrefabManager.Instance.NewEffect(DtDataInfoManager.FindAbnormal(key).ResourceName).GetComponent<DtAbnormal_Base>();
				target.AddAbnormal(ab, DtDataInfoManager.FindAbnormal(key));
				game.Ok("wait 0.1");
				return ab;
			}

			Add(a, 1);
			var drops = new List<float>();
			// 120 frames of 1/30 s cover 4 seconds; within them the poison must tick exactly six
			// times for 2 HP and then leave the list.
			for (int i = 0; i < 120; i++)
			{
				float hp = a.Hp;
				game.Ok("wait 0");
				if (a.Hp != hp)
					drops.Add(hp - a.Hp);
			}
			Assert.Equal(new float[] { 2, 2, 2, 2, 2, 2 }, drops);
			Assert.Empty(a.Abnormals.Lst);

			var p1 = Add(b, 1);
			Assert.Equal(new[] { p1 }, b.Abnormals.Lst);
			var again = Add(b, 1);
			// Row 1 again has the same level, so the new effect is dropped: it compares equal to
			// null and the list keeps p1.
			Assert.True(again == null);
			Assert.Equal(new[] { p1 }, b.Abnormals.Lst);
			var p2 = Add(b, 4);
			// Row 4 is a stronger effect of the same type, so it removes p1 and takes its place.
			Assert.True(p1 == null);
			Assert.Equal(new[] { p2 }, b.Abnormals.Lst);
			var weaker = Add(b, 1);
			Assert.True(weaker == null);
			Assert.Equal(new[] { p2 }, b.Abnormals.Lst);
			// Row 4 is level 2, which is why the level of row 1 could not replace it.
			Assert.Equal(2, p2.AbnormalLevel);
			var slow = Add(b, 2);
			// Row 2 is another effect type, so it is added next to p2 and nothing is replaced.
			Assert.Equal(new[] { p2, slow }, b.Abnormals.Lst);
		}
	}
}
