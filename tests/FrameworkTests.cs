/*
 * Drives the shared framework layer through a running game host. It covers the scene and window
 * managers, button locks and button groups, list items and window focus, loading progress, the
 * loggers, inventory rules, tile maths, and actor search and damage inside a played stage. Each
 * test builds its own state with Game.Start, Play.Lobby or Play.Stage and acts through text
 * commands such as click, tap, wait and screen. It reads results back with Find, Get and Shown.
 * Play.Log returns only what is written while its action runs, so every log assertion depends on
 * the call being made inside that action.
 */
using System.Linq;
using System.Threading.Tasks;
using Host;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class FrameworkTests
	{
		/// <summary>Scenes change by name and by type; the same scene again and a null or unknown one give false (the latter logged); windows open and close by type.</summary>
		[Fact]
		public async Task SceneAndWindowManagers()
		{
			var game = Game.Start();
			var scenes = JSceneManager.Instance;
			Assert.True(await scenes.ChangeScene("DtLobbyScene"));
			Assert.Equal("DtLobbyScene", JScene.Current.Name);
			Assert.True(game.Shown("Canvas/Lobby/Main/OpenStageSelect"));
			// Once another scene is current, the logo scene's object under DtRoot/SceneManager is
			// inactive.
			Assert.False(game.Find("DtRoot/SceneManager/DtLogoScene").activeSelf);
			Assert.False(await scenes.ChangeScene("DtLobbyScene"));

			Task<bool>[] tasks = null;
			// The three calls are started inside Play.Log but awaited only after it returns. The
			// error count below still finds all three lines, so each failure is written while its
			// call is being made.
			string log = Play.Log(() => tasks = new[] { scenes.ChangeScene("NoScene"), scenes.ChangeScene((JScene)null), scenes.ChangeScene<DtScene_Logo>() });
			Assert.Equal(new[] { false, false, false }, await Task.WhenAll(tasks));
			// Splitting on the error text gives one more piece than there are occurrences, so
			// three errors give four pieces and the count is 3. The unknown name, the null scene
			// and the unregistered type all write this same error.
			Assert.Equal(3, log.Split("Error: <color=red>NULL scene</color>").Length - 1);
			// A failed change leaves the current scene where it was.
			Assert.Equal("DtLobbyScene", JScene.Current.Name);

			// The generic call failed above and succeeds once a scene carrying the type's name is
			// registered. The test therefore renames the found logo scene to nameof(DtScene_Logo)
			// before passing it to AddScene.
			var logo = scenes.FindScene("DtLogoScene");
			logo.Name = nameof(DtScene_Logo);
			scenes.AddScene(logo);
			Assert.True(await scenes.ChangeScene<DtScene_Logo>());
			Assert.Same(logo, JScene.Current);
			Assert.True(game.Shown("Canvas/Logo/Main/OpenLogIn"));

			log = Play.Log(() => Play.Windows.OpenUI(eUIType.Window_Rank));
			Assert.True(game.Shown("Canvas/Rank/Close"));
			// Opening a window writes a green line with the window type in brackets.
			Assert.Contains("<color=green>[Window_Rank] 열기!</color>", log);
			Play.Windows.CloseUI(eUIType.Window_Rank);
			Assert.False(game.Shown("Canvas/Rank"));
		}

		/// <summary>A button lock disables the window's active buttons until its timeout (then the error action runs) or its unlock.</summary>
		[Fact]
		public void ButtonLockAndUnlock()
		{
			var game = Play.Lobby();
			var page = Play.Windows.Lobby.Page_Main;
			var confirm = game.Get<Button>("Canvas/Lobby/Main/SelectGrade/Confirm");
			int errors = 0;

			// The timed overload is given 1 second and an error action. Confirm lies under
			// SelectGrade and stays interactable through the lock.
			page.ButtonLock(1f, () => errors++);
			Assert.False(game.Get<Button>("Canvas/Lobby/Main/OpenRank").interactable);
			Assert.StartsWith("not clickable", game.Do("click Canvas/Lobby/Main/OpenStageSelect"));
			Assert.True(confirm.interactable);
			// At 0.8 s the lock is still inside its 1 s timeout, so the error action has not run
			// yet.
			game.Ok("wait 0.8");
			Assert.Equal(0, errors);
			game.Ok("wait 0.3");
			// At 1.1 s in total the timeout has passed, and the error action has run exactly once.
			Assert.Equal(1, errors);
			// After the timeout, clicks work again without any unlock call.
			game.Ok("click Canvas/Lobby/Main/OpenStageSelect");

			// The overload without a time returns an id, which is what ButtonUnlock takes.
			long id = page.ButtonLock(() => errors++);
			Assert.False(game.Get<Button>("Canvas/Lobby/Main/BackLogo").interactable);
			// The first unlock with the id re-enables the buttons yet returns false, and a second
			// unlock with the same id returns true. The test pins both results.
			Assert.False(page.ButtonUnlock(id));
			Assert.True(game.Get<Button>("Canvas/Lobby/Main/BackLogo").interactable);
			Assert.True(page.ButtonUnlock(id));
			// Waiting 11 s after the unlock does not run the error action, so errors stays at the
			// 1 counted from the timed lock.
			game.Ok("wait 11");
			Assert.Equal(1, errors);
		}

		/// <summary>A click's selected button disables its group (the buttons under the same parent) until the group is enabled again.</summary>
		[Fact]
		public void GroupButtonsFollowTheClickedButton()
		{
			var game = Play.Lobby();
			var lobby = Play.Windows.Lobby;
			// DisableGroupButton works from the button of the click that is running. It is hooked
			// to Stage2's onClick before Stage2 is clicked, so it runs during that click.
			game.Get<Button>("Canvas/Lobby/StageSelect/Stages/Stage2").onClick.AddListener(lobby.DisableGroupButton);
			game.Ok("click Canvas/Lobby/Main/OpenStageSelect");
			game.Ok("click Canvas/Lobby/StageSelect/Stages/Stage2");

			var stages = game.Find("Canvas/Lobby/StageSelect/Stages").GetComponentsInChildren<Button>();
			Assert.Equal(7, stages.Length);
			// All seven siblings under Stages, Stage2 included, are disabled.
			Assert.All(stages, b => Assert.False(b.interactable));
			// Buttons under other parents, such as Levels/ButtonsRoot and Main, are untouched.
			Assert.True(game.Get<Button>("Canvas/Lobby/StageSelect/Levels/ButtonsRoot/Level0").interactable);
			Assert.True(game.Get<Button>("Canvas/Lobby/Main/OpenRank").interactable);

			lobby.EnableGroupButton();
			Assert.All(stages, b => Assert.True(b.interactable));
			// Called with no click in progress, DisableGroupButton leaves the group enabled.
			lobby.DisableGroupButton();
			Assert.All(stages, b => Assert.True(b.interactable));
		}

		/// <summary>List items through the rank window: Init makes 49 rows (medals for the top three), then add, find, remove and clear; a pointer down focuses the window.</summary>
		[Fact]
		public void ListItemsAndFocus()
		{
			var game = Game.Start();
			var rank = Play.Windows.Rank;
			Play.Windows.OpenUI(eUIType.Window_Rank);
			// The rows that follow show the first entry as rank 1, ZENSATOR_Star, 999999 and the
			// fourth as rank 4 with score 47. The name passed here appears on the My/MyName label.
			rank.Init(7, "나", 1234);
			var content = rank.Setting.ContentGo.transform;
			var rows = JWindow_base.GetListItems<DtLstItem_Rank>(content).ToList();
			Assert.Equal(49, rows.Count);
			Assert.Equal(("1", "ZENSATOR_Star", "999999"), (rows[0].Rank.text, rows[0].ID.text, rows[0].Score.text));
			Assert.True(rows[0].GoldMedal.activeSelf && rows[2].BronzeMedal.activeSelf && !rows[3].GoldMedal.activeSelf);
			Assert.Equal(("4", "47"), (rows[3].Rank.text, rows[3].Score.text));
			Assert.Contains("Canvas/Rank/My/MyName \"나\"", game.Do("screen"));

			// The new row is parented under content and reset to zero local position and unit
			// scale. As a result, the template's own transform does not leak into the layout.
			var added = JWindow_base.AddListItem<DtLstItem_Rank>(rank.Setting.LstItem, content);
			added.Init(50, "", 1);
			Assert.Same(content, added.transform.parent);
			Assert.Equal((Vector3.zero, Vector3.one), (added.transform.localPosition, added.transform.localScale));
			// An empty ID turns MyBoxMark on, and the next Init with a non-empty ID turns it off
			// again.
			Assert.True(added.MyBoxMark.activeSelf);
			added.Init(50, "ZENSATOR_50", 1);
			Assert.False(added.MyBoxMark.activeSelf);
			Assert.True(rank.ToggleOpenClose(added.MyBoxMark));
			// This removes every row whose RankIndex is above 10, the added row 50 included.
			JWindow_base.RemoveListItem<DtLstItem_Rank>(content, r => r.RankIndex > 10);
			// Removed rows leave the hierarchy only when the frame ends, so a zero wait runs a
			// frame before the rows are read again.
			game.Ok("wait 0");
			Assert.Equal(Enumerable.Range(1, 10), JWindow_base.GetListItems<DtLstItem_Rank>(content).Select(r => r.RankIndex));
			JWindow_base.ClearListItem(content);
			game.Ok("wait 0");
			Assert.Equal(0, content.childCount);

			JWindow_base focused = null;
			// OnFocusWindow is static, so it is reset to null before the final assertion and a
			// later test does not inherit this handler.
			JWindow_base.OnFocusWindow = w => focused = w;
			// With UsingFocusWindow off, a pointer down never reaches the handler.
			rank.UsingFocusWindow = false;
			rank.OnPointerDown(new PointerEventData(EventSystem.current));
			Assert.Null(focused);
			rank.UsingFocusWindow = true;
			rank.OnPointerDown(new PointerEventData(EventSystem.current));
			JWindow_base.OnFocusWindow = null;
			Assert.Same(rank, focused);
		}

		/// <summary>The loading window starts at "0 %" and shows the progress as a whole percent.</summary>
		[Fact]
		public void LoadingWindowShowsPercent()
		{
			Game.Start();
			var go = new GameObject("Loading");
			// The object is created inactive so the slider and text can be assigned first.
			// Activation then registers Instance and writes the initial "0 %".
			go.SetActive(false);
			var loading = go.AddComponent<JWindow_Loading>();
			loading.LoadingSlider = new GameObject("Slider").AddComponent<Slider>();
			loading.LoadingPercent = new GameObject("Percent").AddComponent<Text>();
			go.SetActive(true);
			Assert.Same(loading, JWindow_Loading.Instance);
			Assert.Equal("0 %", loading.LoadingPercent.text);
			// 0.456 is 45.6 %, shown as "46 %", so the text is rounded rather than truncated. The
			// slider keeps the raw 0.456.
			loading.SetProgress(0.456f);
			Assert.Equal(("46 %", 0.456f), (loading.LoadingPercent.text, loading.LoadingSlider.value));
		}

		/// <summary>The loggers format their arguments inside the colour tags; errors go to the error log.</summary>
		[Fact]
		public void LoggersColourTheirLines()
		{
			string log = Play.Log(() =>
			{
				// The arguments are substituted into the format string first, and the result is
				// then wrapped in the colour tag.
				JLogger.ColorWrite(eLogColor.BLUE, "{0}웨이브 {1}", 2, "시작");
				// CLEAR becomes the fully transparent colour #00000000.
				JLogger.ColorWrite(eLogColor.CLEAR, "숨김");
				// WriteError puts "Error: " outside the red tag.
				JLogger.WriteError("실패");
				DtLogger.Write_ERROR("오류 {0}", 7);
				DtLogger.Write_TEST("테스트");
				DtLogger.Write_NORMAL("보통");
			});
			// The log is split on '\n' and each line is stripped of '\r', so the comparison holds
			// for either line ending. DtLogger's ERROR, TEST and NORMAL map to red, cyan and
			// black.
			Assert.Equal(new[] { "<color=blue>2웨이브 시작</color>", "<color=#00000000>숨김</color>", "Error: <color=red>실패</color>",
				"<color=red>오류 7</color>", "<color=cyan>테스트</color>", "<color=black>보통</color>" }, log.TrimEnd().Split('\n').Select(l => l.TrimEnd('\r')));
		}

		/// <summary>Upgrade bands (0 at or below the band start, 3 at or above its end, else level % 3), the bonuses they index, defaults and card slots.</summary>
		[Fact]
		public void InventoryRules()
		{
			Game.Start();
			var inv = new JNetData_Inventory();
			// Before any upgrade, defender 101 reads level 0 for every property.
			Assert.Equal(0, inv.Defender_get_upgradeLevel(101, eDefenderUpgradeProperty.ConstructionCost));
			// FindOrDefaultDefender builds a level 1 entry without storing it, so FindDefender
			// still returns null afterwards.
			var fresh = inv.FindOrDefaultDefender(101);
			Assert.Equal((101, 1, "Faki"), (fresh.DefenderType, fresh.UpgradeLevel, fresh.DataInfo.Name));
			Assert.Null(inv.FindDefender(101));

			// Sets the stored upgrade level of defender 101, then reads its band level for one
			// property.
			int Level(int upgrade, eDefenderUpgradeProperty prop)
			{
				inv.UpgradeDefender(101, upgrade);
				return inv.Defender_get_upgradeLevel(101, prop);
			}
			// AttackPower for upgrades 3 to 7 gives 0, 1, 2, 3, 3. Upgrade 3 is at or below the
			// band start, 4 % 3 = 1 and 5 % 3 = 2, and 6 has reached the band end, so it gives 3
			// rather than 6 % 3 = 0; 7 stays at 3.
			Assert.Equal(new[] { 0, 1, 2, 3, 3 }, new[] { 3, 4, 5, 6, 7 }.Select(l => Level(l, eDefenderUpgradeProperty.AttackPower)));
			// ConstructionCost for upgrades 0 to 3 gives 0, 1, 2, 3: 0 is at the start, 1 and 2
			// are taken modulo 3, and 3 is at the band end.
			Assert.Equal(new[] { 0, 1, 2, 3 }, new[] { 0, 1, 2, 3 }.Select(l => Level(l, eDefenderUpgradeProperty.ConstructionCost)));
			// Once UpgradeDefender has run, the entry is stored, and both lookups return the same
			// object.
			Assert.Same(inv.FindDefender(101), inv.FindOrDefaultDefender(101));

			inv.UpgradeDefender(101, 5);
			// At upgrade 5 the bonuses are -40 for ConstructionCost and 3, 1 and 1 for
			// AttackPower, AttackSpeed and DotDamage. Max yields 0.
			Assert.Equal(new[] { -40f, 3f, 1f, 1f, 0f }, new[] { eDefenderUpgradeProperty.ConstructionCost, eDefenderUpgradeProperty.AttackPower,
				eDefenderUpgradeProperty.AttackSpeed, eDefenderUpgradeProperty.DotDamage, eDefenderUpgradeProperty.Max }.Select(p => inv.Ingame_defender_get_upgradeProp(101, p)));

			var card = inv.InsertCard(12);
			Assert.Null(inv.GetCardSlot(eSkillSlot.Active2));
			// Slot index 2 is the slot that eSkillSlot.Active2 reads.
			inv.ChangeCardSlot(2, card);
			Assert.Same(card, inv.GetCardSlot(eSkillSlot.Active2));
			card.Level = 3;
			// Inserting card 12 again yields a card at level 0, not the level 3 card already held.
			Assert.Equal(0, inv.InsertCard(12).Level);
			Assert.NotSame(card, inv.GetCardSlotIndex(2));
			inv.ChangeCardSlot(inv.InsertSkinCard(40));
			// A skin card is slotted by storing its id 40 in CardSlots at the Skin position.
			// GetCardSlot for Skin still returns null.
			Assert.Equal(40, inv.CardSlots[(int)eSkillSlot.Skin]);
			Assert.Null(inv.GetCardSlot(eSkillSlot.Skin));
		}

		/// <summary>World to tile rounds by adding half a unit and truncating toward zero; tile to world scales by the tile size and adds the start offset back.</summary>
		[Fact]
		public void TileConversions()
		{
			// On x, 2.6 + 0.5 = 3.1 truncates to 3. On z, -0.8 + 0.5 = -0.3 truncates toward zero
			// to 0. The y of 5 comes out as 0.
			Assert.Equal(new Vector3(3, 0, 0), DtBase.WorldToTile(new Vector3(2.6f, 5f, -0.8f)));
			// With the default width and start, tile (2, 4) lands on world (2, 0, 4).
			Assert.Equal(new Vector3(2, 0, 4), DtBase.TileToWorld(2, 4));
			// TileWidth and TileStartX are static, so they are saved here and restored in finally.
			// Without that, the defaults other tests rely on would change.
			float width = DtBase.TileWidth;
			try
			{
				DtBase.TileWidth = 2;
				// At width 2, tile 3 is at world x 6.
				Assert.Equal(6f, DtBase.TileToWorldX(3));
				Assert.Equal(1f, DtBase.WorldToTileX(2.6f));
				DtBase.TileStartX = 1;
				// With start 1 and width 2, world 3 is 2 past the start, which is tile 1, and tile
				// 1 maps back to 1 * 2 + 1 = 3.
				Assert.Equal(3f, DtBase.TileToWorldX(DtBase.WorldToTileX(3f)));
			}
			finally
			{
				DtBase.TileWidth = width;
				// Reset to 0, the start that the default conversion above relies on.
				DtBase.TileStartX = 0;
			}
		}

		/// <summary>In a played stage: actor searches by range, type and cone, and damage that scores only for a defender's killing hit, with its number HUD.</summary>
		[Fact]
		public void StageActorSearchesAndDamage()
		{
			var game = Play.Stage();
			// Tapping a tile and choosing the first construct button builds a tower at (4, 3); the
			// next two steps build one at (2, 2).
			game.Ok("tap 4 3");
			game.Ok("click Canvas/ConstructMenu/ButtonRoot/ConstructButton_0");
			game.Ok("tap 2 2");
			game.Ok("click Canvas/ConstructMenu/ButtonRoot/ConstructButton_0");
			var actors = DtScene_InGame.Instance.StageManagers.Actor;
			// Three attackers are made straight from the factory using the first attacker entry of
			// stage 0, level 0. They all appear near the start tile, as the search further down
			// shows.
			var raptors = Enumerable.Range(0, 3).Select(_ => DtActorFactory.MakeAttacker(DtDataInfoManager.CollectStageAttacker(0, 0)[0])).ToList();
			var tower = actors.Defenders.Single(d => d.TileX == 4);
			var castle = DtCastle.Instance;

			// Radius 1.5 around (4, 3) finds only the tower on that tile, since the one at (2, 2)
			// is about 2.24 away.
			Assert.Equal(new DtActor[] { tower }, actors.SearchActors(new Vector3(4, 0, 3), 1.5f));
			Assert.Equal(2, actors.SearchActors(new Vector3(4, 0, 3), 10f, eActorType.Defender).Count());
			Assert.Same(castle, actors.SearchActor(new Vector3(4, 0, 3), 10f, eActorType.Castle));
			Assert.Null(actors.SearchActor(new Vector3(4, 0, 2), 1f, eActorType.Defender));
			// From (3.2, 3), the tower at (4, 3) is 0.8 away and the one at (2, 2) about 1.56, so
			// the first is the nearest.
			Assert.Same(tower, actors.SearchNearestActor(new Vector3(3.2f, 0, 3), 10f, eActorType.Defender));
			Assert.Null(actors.SearchNearestActor(new Vector3(4, 0, 0), 1f, eActorType.Defender));
			// Looking along +x from (3, 3), the tower at (4, 3) lies straight ahead, while the one
			// at (2, 2) is behind and is excluded despite the 10 radius.
			Assert.Equal(new DtActor[] { tower }, actors.SearchActors(new Vector3(3, 0, 3), 10f, eActorType.Defender, new Vector3(1, 0, 0), 90f));
			Assert.Equal(3, actors.SearchActors(new Vector3(0, 0, 3), 0.5f, eActorType.Attacker).Count());

			int score = DtDataCenter.CurrentStage.Score;
			actors.DamageToActor(tower, raptors[0], 10, eDamageType.Single);
			actors.DamageToActor(castle, raptors[1], 100, eDamageType.Single);
			// 10 damage leaves raptors[0] at 20, and a non-killing hit adds no score. The castle's
			// 100 damage kills raptors[1] without scoring either, since the castle is not a
			// defender.
			Assert.Equal((20f, score), (raptors[0].Hp, DtDataCenter.CurrentStage.Score));
			// Only the killing hit is captured in the log, and it plays the reward sound.
			string log = Play.Log(() => actors.DamageToActor(tower, raptors[2], 30, eDamageType.Single));
			// A second 30 damage on the already dead raptor adds no further score, so the total
			// rises by exactly 10.
			actors.DamageToActor(tower, raptors[2], 30, eDamageType.Single);
			Assert.Equal((score + 10, 0f), (DtDataCenter.CurrentStage.Score, raptors[2].Hp));
			Assert.Contains("Sound: 05. Sound/Effect_AnswerReward", log);
			Assert.Contains("ScoreFont(Clone) +10", game.Do("screen"));
			// Dead attackers are no longer found, so only raptors[0] remains near the start.
			Assert.Equal(new DtActor[] { raptors[0] }, actors.SearchActors(new Vector3(0, 0, 3), 0.5f, eActorType.Attacker));
		}

		/// <summary>Damage and score numbers are built from number-font letters and destroy themselves after their tweens; effects end when their particles stop.</summary>
		[Fact]
		public void NumbersAndEffectsEndThemselves()
		{
			var game = Play.Stage();
			var hud = DtHudManager.Instance;
			Play.Log(() =>
			{
				hud.CreateDamageFont(DtCastle.Instance, 123);
				hud.CreateScoreFont(DtCastle.Instance, "+45");
			});
			// Last() takes the fonts just created, since the lists may already hold others.
			var damage = hud.Lst_DamageFont.Last();
			var score = hud.Lst_ScoreFont.Last();
			// Damage digits use the orange number font; score letters use yellow, with the shadow
			// sharing the letter's sprite.
			Assert.All(damage.Letters, l => Assert.StartsWith("04. Sprite/NumberFont/01. Orange/", l.Letter.sprite.name));
			Assert.All(score.Letters, l => Assert.Same(l.Letter.sprite, l.Shadow.sprite));
			Assert.Equal("04. Sprite/NumberFont/02. Yellow/+", score.Letters[0].Shadow.sprite.name);
			string screen = game.Do("screen");
			Assert.Contains("DamageFont(Clone) 123", screen);
			Assert.Contains("ScoreFont(Clone) +45", screen);

			var hit = DtPrefabManager.Instance.NewEffect("Effect_Hit");
			var fire = DtPrefabManager.Instance.NewEffect("Effect_Fire", Vector3.zero, Quaternion.identity, null);
			game.Ok("wait 0.4");
			// Unity objects compare as false once destroyed, which is what these boolean checks
			// rely on. At 0.4 s the damage font and both effects still exist.
			Assert.True(damage && hit && fire);
			game.Ok("wait 0.2");
			// By 0.6 s the damage font and both effects are gone, while the score font is still
			// alive.
			Assert.False(damage || hit || fire);
			Assert.True(score);
			game.Ok("wait 1");
			// By 1.6 s the score font has destroyed itself as well.
			Assert.False(score);
		}
	}
}
