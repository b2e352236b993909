// Host playing Unity's part: the prefabs, built in code under an inactive holder, registered under their Resources paths (or kept for the scene's fields).
using UnityEngine;
using UnityEngine.UI;
using Zensator.DinoTower;
using static Host.Scene;

namespace Host
{
	static class Prefabs
	{
		// Prefabs the scene holds in fields rather than loading them.
		internal static GameObject Letter, HealthBar, DamageFont, ScoreFont, ConstructButton, RankItem;

		static Transform _holder;

		/// <summary>Rows z = 0..4 of the forest map: # block, . build, S start (moving right), &gt; v road, E end, K castle.</summary>
		static readonly string[] ForestMap = { "########", ".......#", "...>>>EK", "S>>v...#", "########" };

		internal static void Register()
		{
			var holder = new GameObject("Prefabs");
			holder.SetActive(false);
			_holder = holder.transform;

			Background("Bg_Forest", ForestMap);
			var castle = Res<DtCastle>(DtConstValue.DefaultPath_Castle + "Castle_Tree");
			castle.gameObject.AddComponent<Animator>().runtimeAnimatorController = Looping("Castle_Tree_Idle");
			castle.gameObject.AddComponent<BoxCollider>();
			Defender<DtDefender_Faki_Electric>("Defender_Faki");
			Defender<DtDefender_Gawoo_Posion>("Defender_Gawoo");
			Defender<DtDefender_Uro_Ice>("Defender_Uro");
			Attacker("Attacker_Raptor");
			Attacker("Attacker_Boss");

			Bullet<DtBullet_Electric>("Bullet_Electric");
			Bullet<DtBullet_Single>("Bullet_ElectricChain");
			Bullet<DtBullet_Poison>("Bullet_Poison");
			Bullet<DtBullet_Ice>("Bullet_Ice");
			Bullet<DtBullet_AttackerSturn>("Bullet_BossSturn");
			foreach (var name in new[] { "Effect_Birth", "Effect_Dead", "Effect_Hit", "Effect_CastleHit" })
				Effect<DtEffect_SingleEffect>(name);
			Effect<DtBulletSubEffect>("Effect_Fire");
			Res<DtAbnormal_Poison>(DtConstValue.DefaultPath_Effect + "Abnormal_Poison");
			Res<DtAbnormal_Slow>(DtConstValue.DefaultPath_Effect + "Abnormal_Slow");
			Res<DtAbnormal_Sturn>(DtConstValue.DefaultPath_Effect + "Abnormal_Sturn");

			// One number-font letter serves the countdown, the damage and the score numbers.
			Letter = Go(_holder, "Letter", true, true);
			var letter = Letter.AddComponent<DtUIFontLetter>();
			Letter.AddComponent<CanvasGroup>();
			letter.Shadow = Img(Letter.transform, "Shadow");
			letter.Letter = Img(Letter.transform, "Letter");

			HealthBar = Go(_holder, "HealthBar", true, true);
			var bar = HealthBar.AddComponent<DtHealthBar>();
			bar.PosRoot = HealthBar;
			bar.Bar_Smooth = Img(HealthBar.transform, "Bar_Smooth");
			bar.Bar_Direct = Img(HealthBar.transform, "Bar_Direct");
			bar.HpText = Txt(HealthBar.transform, "HpText");
			foreach (var rt in HealthBar.GetComponentsInChildren<RectTransform>(true))
				rt.sizeDelta = new Vector2(50, 5);

			DamageFont = Go(_holder, "DamageFont", true, true);
			var damage = DamageFont.AddComponent<DtDamageFont>();
			damage.MyRt = (RectTransform)DamageFont.transform;
			damage.MyCanvasGroup = DamageFont.AddComponent<CanvasGroup>();
			damage.ChildLetter = Letter;

			ScoreFont = Go(_holder, "ScoreFont", true, true);
			var score = ScoreFont.AddComponent<DtScoreFont>();
			score.MyRt = (RectTransform)ScoreFont.transform;
			score.MyCanvasGroup = ScoreFont.AddComponent<CanvasGroup>();
			score.ChildLetter = Letter;

			ConstructButton = Go(_holder, "ConstructButton", true, true);
			var build = ConstructButton.AddComponent<DtConstructButton>();
			ConstructButton.AddComponent<Button>().onClick.AddPersistentListener(build, "OnClick_Menu");
			build.Icon = Img(ConstructButton.transform, "Icon");
			build.Text_Cost = Txt(ConstructButton.transform, "Cost");

			RankItem = Go(_holder, "RankItem", true, true);
			var row = RankItem.AddComponent<DtLstItem_Rank>();
			Fill<Text>(row, RankItem.transform);
			foreach (var f in row.GetType().GetFields())
				if (f.FieldType == typeof(GameObject))
					f.SetValue(row, Img(RankItem.transform, f.Name, false).gameObject);
		}

		/// <summary>A prefab object holding T, registered under the Resources path; it is named after the path's last part.</summary>
		static T Res<T>(string path) where T : Component => ResGo(path).AddComponent<T>();

		static GameObject ResGo(string path)
		{
			var go = Go(_holder, path.Substring(path.LastIndexOf('/') + 1));
			EngineHost.RegisterResource(path, go);
			return go;
		}

		static AnimatorController Looping(string clip)
		{
			var c = new AnimatorController { name = clip };
			c.AddState(clip, 1f, loop: true);
			return c;
		}

		/// <summary>Rows named Line0.. at z, each with DtTileMap tiles at x; build tiles carry an egg.</summary>
		static void Background(string name, string[] map)
		{
			var bg = ResGo(DtConstValue.DefaultPath_Background + name).transform;
			for (int z = 0; z < map.Length; z++)
			{
				var line = Go(bg, "Line" + z);
				line.transform.localPosition = new Vector3(0, 0, z);
				for (int x = 0; x < map[z].Length; x++)
				{
					var tile = Add<DtTileMap>(line.transform, "Tile" + x);
					tile.transform.localPosition = new Vector3(x, 0, 0);
					char ch = map[z][x];
					tile.TileType = ch switch
					{
						'#' => eTileMapType.Block, '.' => eTileMapType.Construct, 'S' => eTileMapType.Start,
						'E' => eTileMapType.End, 'K' => eTileMapType.Castle, _ => eTileMapType.Road
					};
					tile.MoveDirection = ch == 'S' || ch == '>' ? eTileMoveDirection.Right : ch == 'v' ? eTileMoveDirection.Down : eTileMoveDirection.None;
					if (ch == '.')
					{
						var egg = Add<DtConsturctEgg>(tile.transform, "ConstructEgg");
						Add<Animator>(egg.transform, "Egg").runtimeAnimatorController = Looping("Egg_Idle");
					}
				}
			}
		}

		/// <summary>A tower: animator with the clips and events DtDefender reads, HUD and effect bones, mesh, and a collider on the tower layer.</summary>
		static void Defender<T>(string name) where T : DtDefender
		{
			var go = Res<T>(DtConstValue.DefaultPath_Defender + name).gameObject;
			var c = new AnimatorController { name = name };
			c.AddState(name + "_ReadyMotion", 0.5f);
			c.AddState(name + "_Idle", 1f, loop: true);
			c.AddState(name + "_Attack", 1f, next: name + "_Idle").AddEvent(0.5f, "OnAttack");
			c.AddState(name + "_Sturn", 1f, loop: true);
			Transitions(c, name, "ReadyMotion Ready Idle", "Idle Attack Attack", "Attack AttackStop Idle", "* Abnormal_Sturn Sturn", "Sturn Stop_Abnormal Idle");
			go.AddComponent<Animator>().runtimeAnimatorController = c;
			Go(go.transform, "Bone_HUD").transform.localPosition = new Vector3(0, 1.2f, 0);
			Go(go.transform, "Att_Distance").transform.localPosition = new Vector3(0, 0.8f, 0);
			Add<SkinnedMeshRenderer>(go.transform, "Mesh");
			var box = Add<BoxCollider>(go.transform, "Collider");
			box.gameObject.layer = Game.TowerLayer;
			box.center = new Vector3(0, 0.5f, 0);
			box.size = new Vector3(0.8f, 1f, 0.8f);
		}

		/// <summary>An enemy: animator with the clips and events DtAttacker reads, mesh, collider one unit high.</summary>
		static void Attacker(string name)
		{
			var go = Res<DtAttacker>(DtConstValue.DefaultPath_Attacker + name).gameObject;
			var c = new AnimatorController { name = name };
			c.AddState(name + "_ReadyMotion", 1f);
			c.AddState(name + "_Idle", 1f, loop: true);
			c.AddState(name + "_Move", 1f, loop: true);
			c.AddState(name + "_Attack", 1f).AddEvent(0.5f, "OnAttack");
			c.AddState(name + "_Skill", 1f).AddEvent(0.5f, "OnSkill");
			c.AddState(name + "_DeathMotion", 1f);
			Transitions(c, name, "ReadyMotion Ready Idle", "Idle Move Move", "Skill Move Move", "Move MoveStop Idle", "Idle Attack Attack",
				"Move Attack Attack", "Move Skill Skill", "Idle Skill Skill", "* DeadMotion DeathMotion");
			go.AddComponent<Animator>().runtimeAnimatorController = c;
			var box = go.AddComponent<BoxCollider>();
			box.center = new Vector3(0, 0.5f, 0);
			box.size = new Vector3(0.8f, 1f, 0.8f);
			Add<SkinnedMeshRenderer>(go.transform, "Mesh");
		}

		/// <summary>Each "from trigger to" names states by their suffix after the prefab name; from "*" is any state.</summary>
		static void Transitions(AnimatorController c, string name, params string[] list)
		{
			foreach (var s in list)
			{
				var p = s.Split(' ');
				c.AddTransition(p[0] == "*" ? null : name + "_" + p[0], p[1], name + "_" + p[2]);
			}
		}

		static void Bullet<T>(string name) where T : DtBullet
		{
			var bullet = Res<T>(DtConstValue.DefaultPath_Effect + name);
			Add<ParticleSystem>(bullet.transform, "Particle");
		}

		/// <summary>A short particle burst with the component that ends it.</summary>
		static void Effect<T>(string name) where T : MonoBehaviour
		{
			var fx = Res<ParticleSystem>(DtConstValue.DefaultPath_Effect + name);
			fx.duration = 0.5f;
			fx.gameObject.AddComponent<T>();
		}
	}
}
