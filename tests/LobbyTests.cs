using System.Linq;
using Host;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class LobbyTests
	{
		const string Main = "Canvas/Lobby/Main/", Levels = "Canvas/Lobby/StageSelect/Levels/";

		/// <summary>The grade prompt sets dropdown index + 3 and hides; a stage and level then enter the stage scene with those indexes.</summary>
		[Fact]
		public void GradeThenStageAndLevelEnterTheStage()
		{
			var game = Game.Start();
			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("click Canvas/Logo/LogIn/LogIn/OpenGuestLogIn");
			game.Ok("click Canvas/Logo/LogIn/GuestLogIn/Enter");
			Assert.True(game.Shown(Main + "SelectGrade"));
			game.Ok($"select {Main}SelectGrade/Grade 3");
			Assert.Contains("학년 선택 : 6학년", Play.Log(() => game.Ok($"click {Main}SelectGrade/Confirm")));
			Assert.Equal(6, DtRoot.Instance.UserData.Grade);
			Assert.False(game.Shown(Main + "SelectGrade"));

			game.Ok($"click {Main}OpenStageSelect");
			Assert.False(game.Shown(Levels + "ButtonsRoot"));
			game.Ok("click Canvas/Lobby/StageSelect/Stages/Stage1");
			Assert.True(game.Shown(Levels + "ButtonsRoot/Level4"));
			game.Ok($"click {Levels}ButtonsRoot/Level0");

			Assert.Equal((1, 0), (DtDataCenter.CurrentStage.StageIndex, DtDataCenter.CurrentStage.StageLevelIndex));
			Assert.Equal("DtInGameScene", JScene.Current.Name);
			game.Ok("wait 3");
			Assert.False(game.Shown("Canvas/Lobby"));
			Assert.True(game.Shown("Canvas/InGame"));
		}

		/// <summary>Stages come in themed pairs (0-1 forest, 2-3 desert, 4-5 ice) on every level button; the close buttons hide the pickers.</summary>
		[Fact]
		public void LevelButtonsTakeTheStageTheme()
		{
			var game = Play.Lobby();
			var levels = JSingleton<DtWindowManager>.Instance.Lobby.Page_StageSelect.LevelSelect;
			Sprite[] normal = { levels.Sprite_ForestStageButton, levels.Sprite_DesertStageButton, levels.Sprite_IceStageButton };
			Sprite[] hover = { levels.Sprite_ForestStageButtonHover, levels.Sprite_DesertStageButtonHover, levels.Sprite_IceStageButtonHover };
			Assert.Equal(6, new System.Collections.Generic.HashSet<Sprite>(normal.Concat(hover)).Count);

			game.Ok($"click {Main}OpenStageSelect");
			for (int stage = 0; stage < 6; stage++)
			{
				game.Ok($"click Canvas/Lobby/StageSelect/Stages/Stage{stage}");
				Assert.Equal(stage, DtDataCenter.CurrentStage.StageIndex);
				for (int level = 0; level < 5; level++)
				{
					var button = game.Find($"{Levels}ButtonsRoot/Level{level}").transform;
					Assert.Same(normal[stage / 2], button.Find("Img_Normal").GetComponent<Image>().sprite);
					Assert.Same(normal[stage / 2], button.Find("Img_Press").GetComponent<Image>().sprite);
					Assert.Same(hover[stage / 2], button.Find("Img_Hover").GetComponent<Image>().sprite);
					Assert.Equal(stage, button.GetComponent<DtButton_UI_LevelSelect>().StageIndex);
				}
				game.Ok($"click {Levels}Close");
				Assert.False(game.Shown(Levels + "ButtonsRoot"));
			}
			game.Ok("click Canvas/Lobby/StageSelect/Stages/Close");
			Assert.False(game.Shown("Canvas/Lobby/StageSelect/Stages/Stage0"));
		}

		/// <summary>Rank and my info open the temporary popup, and its close hides it.</summary>
		[Fact]
		public void RankAndMyInfoShowTheTempPopup()
		{
			var game = Play.Lobby();
			foreach (var open in new[] { "OpenRank", "OpenMyInfo" })
			{
				Assert.False(game.Shown("Canvas/Lobby/PopupTemp"));
				game.Ok($"click {Main}{open}");
				Assert.Contains("Canvas/Lobby/PopupTemp/Text \"준비 중입니다.\"", game.Do("screen"));
				game.Ok("click Canvas/Lobby/PopupTemp/Close");
			}
			Assert.False(game.Shown("Canvas/Lobby/PopupTemp"));
		}

		/// <summary>Back to the title resets the grade, shows the title and closes the lobby; the next lobby visit asks for the grade again.</summary>
		[Fact]
		public void BackToTitleResetsTheGrade()
		{
			var game = Play.Lobby();
			Assert.Equal(4, DtRoot.Instance.UserData.Grade);
			string log = Play.Log(() => game.Ok($"click {Main}BackLogo"));

			Assert.Equal(-1, DtRoot.Instance.UserData.Grade);
			Assert.Equal("DtLogoScene", JScene.Current.Name);
			Assert.True(game.Shown("Canvas/Logo/Main/OpenLogIn"));
			Assert.False(game.Find("Canvas/Lobby").activeSelf);
			Assert.Contains("[Window_Lobby] 닫기!", log);
			Assert.Contains("Sound: 05. Sound/BGM_Logo (loop)", log);

			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("click Canvas/Logo/LogIn/LogIn/Enter");
			Assert.True(game.Shown(Main + "SelectGrade"));
		}

		/// <summary>The lobby's exit opens a blank page (the web build's way out) and leaves the game running.</summary>
		[Fact]
		public void ExitOpensBlankPage()
		{
			var game = Play.Lobby();
			Assert.Contains("OpenURL: about:blank", Play.Log(() => game.Ok($"click {Main}ExitGame")));
			Assert.False(game.Ended);
		}
	}
}
