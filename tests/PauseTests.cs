/*
 * Checks in-stage UI during play: the top bar labels, the pause page actions, and the marker and
 * range display that follow a tapped tower. Play.Stage enters a stage, Play.Build places a tower
 * on the given tile, and Play.Until advances play until its condition holds, within the limit
 * given. The Bar prefix and the TopBar helper read the five bar labels in a fixed order, so an
 * index picks one label.
 */
using System.Linq;
using DG.Tweening;
using Host;
using UnityEngine.UI;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class PauseTests
	{
		const string Bar = "Canvas/InGame/TopBar/";

		/// <summary>
		/// The order is Wave, Score, KillMonster, Gold, Heart, so index 2 is the monster count and
		/// index 3 is gold.
		/// </summary>
		static string[] TopBar(Game game) => new[] { "Wave", "Score", "KillMonster", "Gold", "Heart" }.Select(n => game.Get<Text>(Bar + n).text).ToArray();

		/// <summary>The top bar shows wave, score, monsters, gold and hearts and follows the play.</summary>
		[Fact]
		public void TopBarFollowsThePlay()
		{
			var game = Play.Stage();
			Assert.Equal(new[] { "웨이브 : 1", "획득점수 : 0", "남은몬스터 :  0/2", "골드 : 100", "체력 : 5" }, TopBar(game));
			// Building at (5, 3) costs 50, taking gold from 100 to 50. The zero wait lets the bar
			// refresh before it is read.
			Play.Build(game, "5 3");
			game.Ok("wait 0");
			Assert.Equal("골드 : 50", TopBar(game)[3]);
			Assert.True(game.Shown(Bar + "Hover/Gold"));
			// The limit of 70 covers the countdown before the first attacker appears.
			Play.Until(game, () => Play.Actors.AttackerCount == 1, 70);
			game.Ok("wait 0");
			Assert.Equal("남은몬스터 :  1/2", TopBar(game)[2]);
			var wave = DtScene_InGame.Instance.StageManagers.Wave;
			Play.Until(game, () => wave.CurrentWaveIndex == 1, 30);
			game.Ok("wait 0");
			// A score of 20 after the first wave matches two defender kills of 10 each, with gold
			// and hearts unchanged.
			Assert.Equal(new[] { "웨이브 : 2", "획득점수 : 20", "남은몬스터 :  0/2", "골드 : 50", "체력 : 5" }, TopBar(game));
		}

		/// <summary>Pause stops the stage and shows the pause page; GamePlay resumes, Replay rebuilds the stage, BackLobby (pause page or top bar) leaves.</summary>
		[Fact]
		public void PausePageResumesReplaysAndGoesBackToTheLobby()
		{
			var game = Play.Stage();
			var wave = DtScene_InGame.Instance.StageManagers.Wave;
			Play.Build(game, "4 3");
			game.Ok("click " + Bar + "Pause");
			Assert.True(game.Shown("Canvas/InGame/Pause"));
			Assert.Equal("스테이지 1-1", game.Get<Text>("Canvas/InGame/Pause/StageName").text);
			// Pausing sets the DOTween time scale to 0 and freezes the wave timer, so two seconds
			// later it reads the same.
			Assert.True(DtDataCenter.Pause);
			Assert.Equal(0, DOTween.timeScale);
			float timer = wave.WTimer.NextWaveTimer;
			game.Ok("wait 2");
			Assert.Equal(timer, wave.WTimer.NextWaveTimer);

			game.Ok("click Canvas/InGame/Pause/GamePlay");
			Assert.False(game.Shown("Canvas/InGame/Pause"));
			Assert.False(game.Get<Toggle>(Bar + "Pause").isOn);
			Assert.False(DtDataCenter.Pause);
			Assert.Equal(1, DOTween.timeScale);
			game.Ok("wait 2");
			// After resuming, two seconds of waiting take at least 1.9 off the timer.
			Assert.True(wave.WTimer.NextWaveTimer < timer - 1.9f);

			game.Ok("click " + Bar + "Pause");
			game.Ok("click Canvas/InGame/Pause/Replay");
			Assert.False(game.Shown("Canvas/InGame/Pause"));
			// Replay restores a fresh stage: 100 gold, no towers, the egg back on the tile, wave
			// 0, a 60 timer and 5 hearts.
			Assert.Equal(100, DtDataCenter.CurrentStage.Gold);
			Assert.Empty(Play.Actors.Defenders);
			Assert.True(DtScene_InGame.Instance.StageManagers.GameMap.GetTileMap(4, 3).Egg.activeSelf);
			Assert.Equal((0, 60f, 5), (wave.CurrentWaveIndex, wave.WTimer.NextWaveTimer, DtCastle.Instance.HeartCount));
			// The replayed stage opens its help again, and skipping it lets play continue.
			game.Ok("wait 5");
			Assert.True(game.Shown("Canvas/InGame/GameInfo"));
			game.Ok("click Canvas/InGame/GameInfo/Skip");
			game.Ok("wait 1");

			game.Ok("click " + Bar + "Pause");
			game.Ok("click Canvas/InGame/Pause/BackLobby");
			game.Ok("wait 1");
			Assert.True(game.Shown("Canvas/Lobby/Main/OpenStageSelect"));
			Assert.False(game.Shown("Canvas/InGame"));
			// Leaving through the pause page clears the pause flag.
			Assert.False(DtDataCenter.Pause);

			// The stage is entered again so the top bar's BackLobby can be tested without the
			// pause page.
			game.Ok("click Canvas/Lobby/Main/OpenStageSelect");
			game.Ok("click Canvas/Lobby/StageSelect/Stages/Stage0");
			game.Ok("click Canvas/Lobby/StageSelect/Levels/ButtonsRoot/Level0");
			game.Ok("wait 5");
			game.Ok("click Canvas/InGame/GameInfo/Skip");
			game.Ok("wait 1");
			Assert.True(game.Shown(Bar + "BackLobby"));
			game.Ok("click " + Bar + "BackLobby");
			game.Ok("wait 1");
			Assert.True(game.Shown("Canvas/Lobby/Main/OpenStageSelect"));
			Assert.False(game.Shown("Canvas/InGame"));
		}

		/// <summary>The tower marker and range display go to the tapped tower and hide on the next tap.</summary>
		[Fact]
		public void MarkerAndRangeFollowTheTappedTower()
		{
			var game = Play.Stage();
			Play.Build(game, "4 3");
			Play.Build(game, "2 2");
			var towers = Play.Actors.Defenders.ToList();
			var marker = DtTowerPoint.Instance;
			var range = DtTowerRangeUI.Instance;
			// The first tower is hidden by tapping an empty tile at (1, 3), and the second by
			// tapping its own tile again. Both taps also leave the upgrade menu closed.
			foreach (var (tower, tap) in new[] { (towers[0], "tap 4 3"), (towers[1], "tap 2 2") })
			{
				game.Ok(tap);
				game.Ok("wait 0");
				Assert.True(marker.gameObject.activeSelf && range.gameObject.activeSelf);
				Assert.Same(tower.gameObject, marker.Target);
				Assert.Same(tower, range.Defender);
				// Only x and z are compared for the marker, while the range display sits exactly
				// at the tower's position.
				Assert.Equal((tower.Position.x, tower.Position.z), (marker.transform.position.x, marker.transform.position.z));
				Assert.Equal(tower.Position, range.transform.position);
				game.Ok(tap == "tap 4 3" ? "tap 1 3" : tap);
				Assert.False(marker.gameObject.activeSelf || range.gameObject.activeSelf);
				Assert.False(game.Shown("Canvas/UpgradeMenu"));
			}
		}
	}
}
