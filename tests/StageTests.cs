/*
 * Follows stage entry from the lobby through the board build, the help pages and the countdown to
 * the first spawns, then the rule that ends each wave. Countdown reads the digits shown on screen
 * from the sprite names of the red number-font letters. Play.Until advances play until its
 * condition holds, within a limit. Killing attackers with a null source lets the test end waves
 * without towers.
 */
using System.Linq;
using DG.Tweening;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class StageTests
	{
		/// <summary>
		/// Strips the red number-font path from each letter's sprite name, leaving the digits. The
		/// result is an empty string when no letters are shown.
		/// </summary>
		static string Countdown(Game game) => string.Concat(game.Find("Canvas/InGame/Production/CountLetterRoot").GetComponentsInChildren<DtUIFontLetter>()
			.Select(l => l.Letter.sprite.name.Replace("04. Sprite/NumberFont/00. Red/", "")));

		/// <summary>Entering stage 0-0 builds the board and castle, opens the help, counts down and spawns the first wave.</summary>
		[Fact]
		public void StageStartBuildsTheBoardShowsHelpAndStartsTheFirstWave()
		{
			var game = Play.Lobby();
			game.Ok("click Canvas/Lobby/Main/OpenStageSelect");
			game.Ok("click Canvas/Lobby/StageSelect/Stages/Stage0");
			game.Ok("click Canvas/Lobby/StageSelect/Levels/ButtonsRoot/Level0");

			var wm = JSingleton<DtWindowManager>.Instance;
			var managers = DtScene_InGame.Instance.StageManagers;
			// Right after the level click the fade is running and InGame is still hidden; it
			// appears only after the 5 s wait.
			Assert.True(wm.WindowImage.FadeInOut.gameObject.activeInHierarchy);
			// The board is 8 by 5, with the start at (0, 3), the end at (6, 2) and the castle at
			// (7, 2) holding 5 hearts.
			Assert.Equal((8, 5), (DtBase.TileCountX, DtBase.TileCountZ));
			Assert.Equal(eTileMapType.Start, managers.GameMap.GetTileMap(0, 3).TileType);
			Assert.Equal(eTileMapType.End, managers.GameMap.GetTileMap(6, 2).TileType);
			Assert.Equal(eTileMapType.Castle, managers.GameMap.GetTileMap(7, 2).TileType);
			Assert.Equal((5, 7, 2), (DtCastle.Instance.HeartCount, DtCastle.Instance.TileX, DtCastle.Instance.TileZ));
			Assert.True(managers.Wave && managers.Actor && managers.UserInput && managers.GameMap);
			Assert.False(game.Shown("Canvas/InGame"));

			game.Ok("wait 5");
			Assert.True(game.Shown("Canvas/InGame/TopBar"));
			Assert.False(game.Shown("Canvas/Lobby"));
			Assert.Equal("BGM_Stage1", JSoundManager.Instance.BGMName);
			Assert.True(game.Shown("Canvas/InGame/GameInfo/Pictures/Page1/NextTalk"));
			// The help opens with play paused and DOTween's time scale at 0.
			Assert.True(DtDataCenter.Pause);
			Assert.Equal(0, DOTween.timeScale);

			var info = wm.InGame.GameInfo;
			game.Ok("click Canvas/InGame/GameInfo/Pictures/Page1/NextTalk");
			Assert.Equal(2, info.PageIndex);
			Assert.True(game.Shown("Canvas/InGame/GameInfo/Pictures/Page2"));
			game.Ok("click Canvas/InGame/GameInfo/Prev");
			// Prev does not move back from page 2.
			Assert.Equal(2, info.PageIndex);
			for (int i = 0; i < 6; i++)
				game.Ok("click Canvas/InGame/GameInfo/Next");
			// Six Next clicks from page 2 stop at page 6, and only the current page is shown.
			Assert.Equal(6, info.PageIndex);
			Assert.True(game.Shown("Canvas/InGame/GameInfo/Pictures/Page6"));
			Assert.False(game.Shown("Canvas/InGame/GameInfo/Pictures/Page5"));
			game.Ok("click Canvas/InGame/GameInfo/Prev");
			Assert.True(game.Shown("Canvas/InGame/GameInfo/Pictures/Page5"));

			// The countdown waits while the help is open.
			game.Ok("wait 3");
			// The wave timer stays at 60 through 3 s of open help, and no countdown digits are
			// shown.
			Assert.Equal(60, managers.Wave.WTimer.NextWaveTimer);
			Assert.Equal("", Countdown(game));
			game.Ok("click Canvas/InGame/GameInfo/Skip");
			game.Ok("wait 1");
			Assert.False(game.Shown("Canvas/InGame/GameInfo"));
			Assert.False(DtDataCenter.Pause);
			Assert.Equal(1, DOTween.timeScale);

			int first = int.Parse(Countdown(game));
			game.Ok("wait 10");
			// Ten seconds take exactly 10 off the countdown, and no attacker has spawned yet.
			Assert.Equal(first - 10, int.Parse(Countdown(game)));
			Assert.Equal(0, managers.Actor.AttackerCount);

			Play.Until(game, () => game.Shown("Canvas/InGame/Production/GameStartNotice"), 60);
			Assert.Equal("1 웨이브", wm.InGame.Production.Text_GameStartNotice.text);
			Play.Until(game, () => wm.InGame.Production.Text_GameStartNotice.text == "시 작 !", 3);
			// The first attacker's spawn writes a log line naming the wave, its index and Raptor.
			string log = Play.Log(() => Play.Until(game, () => managers.Actor.AttackerCount == 1, 3));
			Assert.Contains("몬스터 생성 - 1웨이브 0번째 몬스터 Raptor", log);
			game.Ok("wait 1.9");
			Assert.Equal(1, managers.Actor.AttackerCount);
			game.Ok("wait 0.2");
			// The second raptor appears between 1.9 s and 2.1 s after the first, at the start tile
			// (0, 3).
			Assert.Equal(2, managers.Actor.AttackerCount);
			Assert.Equal((0, 3), (managers.Actor.Attackers.Last().TileX, managers.Actor.Attackers.Last().TileZ));

			// Stage 1, level 0 plays BGM_Stage2 and starts with 150 gold.
			Play.Stage(1, 0);
			Assert.Equal("BGM_Stage2", JSoundManager.Instance.BGMName);
			Assert.Equal(150, DtDataCenter.CurrentStage.Gold);
		}

		/// <summary>Wave end rule: the next wave starts only after all its attackers died; the last wave's deaths clear the stage.</summary>
		[Fact]
		public void NextWaveWaitsForEveryDeathAndTheLastWaveClears()
		{
			var game = Play.Stage();
			var managers = DtScene_InGame.Instance.StageManagers;
			var wave = managers.Wave;
			Play.Until(game, () => managers.Actor.AttackerCount == 2, 70);

			var raptors = managers.Actor.Attackers.ToList();
			// A null source kills the raptor without any defender.
			managers.Actor.DamageToActor(null, raptors[0], 100, eDamageType.Single);
			game.Ok("wait 3");
			// After one of two deaths the wave index stays at 0 with one death counted, and the
			// next wave is not readied.
			Assert.Equal((0, 1, 1), (wave.CurrentWaveIndex, wave.WState.CurrentWaveAttackerDeathCount, managers.Actor.AttackerCount));
			Assert.False(wave.WState.UpdateReadyWave);

			managers.Actor.DamageToActor(null, raptors[1], 100, eDamageType.Single);
			// The second death advances the wave index to 1 within 3 s.
			Play.Until(game, () => wave.CurrentWaveIndex == 1, 3);
			Assert.True(wave.WState.UpdateReadyWave);
			game.Ok("wait 1");
			Assert.Equal("웨이브 : 2", game.Get<Text>("Canvas/InGame/TopBar/Wave").text);

			Play.Until(game, () => managers.Actor.AttackerCount == 2, 70);
			var last = managers.Actor.Attackers.ToList();
			// The last wave brings a Raptor and a Boss, and 500 damage kills each.
			Assert.Equal(new[] { "Raptor", "Boss" }, last.Select(a => a.DataInfo_Attacker.Name));
			managers.Actor.DamageToActor(null, last[0], 500, eDamageType.Single);
			game.Ok("wait 3");
			// One death out of the last wave does not end the stage.
			Assert.False(game.Shown("Canvas/Result"));
			managers.Actor.DamageToActor(null, last[1], 500, eDamageType.Single);
			Play.Until(game, () => game.Shown("Canvas/Result"), 3);
			Assert.True(JSingleton<DtWindowManager>.Instance.GameResult.IsWin);
			// The cleared stage shows a winning result and stays paused.
			Assert.True(DtDataCenter.Pause);
		}
	}
}
