using System.Linq;
using Host;
using UnityEngine;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class StartTests
	{
		/// <summary>The tables load (counts logged), the quiz rows are verified, the local user is made, the logo scene plays its BGM.</summary>
		[Fact]
		public void StartLoadsDataAndShowsTheTitle()
		{
			Game game = null;
			string log = Play.Log(() => game = Game.Start());

			Assert.Contains("[DataInfo] loaded rows: DtDataInfo_Stage 3, DtDataInfo_Attacker 2, DtDataInfo_Defender 6, DtDataInfo_Combat 10, "
				+ "DtDataInfo_Abnormal 4, DtDataInfo_StageDefender 18, DtDataInfo_StageAttacker 11, DtDataInfo_QuestTable 6", log);
			Assert.Contains("Sound: 05. Sound/BGM_Logo (loop)", log);
			Assert.True(game.Shown("Canvas/Logo/Main/OpenLogIn"));
			Assert.Equal("DtLogoScene", JScene.Current.Name);
			Assert.Equal("BGM_Logo", JSoundManager.Instance.BGMName);

			var user = DtDataCenter.NetUser;
			Assert.Equal(100, user.LastStageClear);
			Assert.Equal((55, 5, 3), (user.Inventory.Crystal, user.Inventory.Lightning, user.Inventory.RouletteCount));
			Assert.Same(user.Inventory, DtDataCenter.NetInventory);
		}

		/// <summary>The start-up verification keeps the five good quiz rows with their choices and rejects row 9 (three choices for an OX question).</summary>
		[Fact]
		public void StartVerifiesTheQuizRows()
		{
			string log = Play.Log(() => Game.Start());

			Assert.Contains("<color=yellow>문제있음[OX]  - 9번 문제</color>", log);
			var rows = DtDataInfoManager.GetDataInfos(eDataInfoType.QuestTable).Values.Cast<DtDataInfo_QuestTable>().ToList();
			Assert.Equal(new[] { 1, 2, 3, 4, 5 }, rows.Where(q => q.QuestDataValidity).Select(q => q.Key).OrderBy(k => k));
			var pick = DtDataInfoManager.FindQusetTableData(2);
			Assert.Equal(new[] { "3", "4", "5", "6" }, pick.ProblemItems);
			Assert.Equal(new[] { "O", "X" }, DtDataInfoManager.FindQusetTableData(1).ProblemItems);
			Assert.Null(pick.GetEx(4));
		}

		/// <summary>P shows the frame checker (its label appears on screen) and P again hides it.</summary>
		[Fact]
		public void KeyPTogglesTheFrameChecker()
		{
			var game = Game.Start();
			var checker = DtRoot.Instance.GameUI.FrameChecker.gameObject;
			Assert.False(checker.activeSelf);
			Assert.DoesNotContain("gui:", game.Do("screen"));

			game.Ok("key P");
			Assert.True(checker.activeSelf);
			game.Ok("wait 3");
			Assert.Contains("gui: [ 30 fps ]", game.Do("screen"));

			game.Ok("key P");
			Assert.False(checker.activeSelf);
			Assert.DoesNotContain("gui:", game.Do("screen"));
		}
	}
}
