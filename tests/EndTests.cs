/*
 * Plays stages to their end and checks the result window and what follows it. A loss is reached by
 * leaving the stage without towers, a win by killing every attacker each frame after scripted quiz
 * answers. The tests then use the result buttons: the rank window, the wrong-answer notebook and
 * its wrapping pages, the next stage with its reset, and the way back to the lobby.
 */
using System.Linq;
using Host;
using UnityEngine.UI;
using Xunit;
using Zensator.DinoTower;

namespace Tests
{
	public class EndTests
	{
		const string Result = "Canvas/Result/";

		/// <summary>
		/// Reads the five result texts in a fixed order: title, score, right answers, wrong answers
		/// and best combo.
		/// </summary>
		static string[] Texts(Game game) => new[] { "Text_Title", "Text_Score", "Text_AnswerCount", "Text_ErrorCount", "Text_MaxCombo" }.Select(n => game.Get<Text>(Result + n).text).ToArray();

		/// <summary>Hearts run out (no towers) -> "Lose" result that fades in before its buttons work; rank window; next stage restarts, and the next result's frame pulses again.</summary>
		[Fact]
		public void GameOverShowsTheResultRankAndNextStage()
		{
			var game = Play.Stage();
			// With no towers, the attackers reach the castle until the hearts run out; the wait is
			// capped at 160 s.
			Play.Until(game, () => game.Shown("Canvas/Result"), 160);
			Assert.True(DtCastle.Instance.HeartCount <= 0);
			Assert.True(DtDataCenter.Pause);
			Assert.Equal(new[] { "Lose", "획득 점수 :  0", "정답 횟수 :  0 / 0", "틀린 횟수 :  0 / 0", "최대 정답콤보 :  0" }, Texts(game));
			Assert.True(game.Shown(Result + "Lose") && !game.Shown(Result + "Win"));
			// game.Do returns the refusal text rather than failing, since the result window is
			// still fading in and its buttons do not yet respond.
			Assert.StartsWith("not clickable", game.Do("click " + Result + "Rank"));
			game.Ok("wait 1");
			// After one second the fade is complete.
			Assert.Equal(1, game.Get<UnityEngine.CanvasGroup>("Canvas/Result").alpha);

			game.Ok("click " + Result + "Rank");
			var rank = Play.Windows.Rank;
			Assert.True(game.Shown("Canvas/Rank"));
			// The rank list holds 49 rows; row index 48 is rank 49.
			Assert.Equal(49, rank.Setting.ContentGo.transform.childCount);
			Assert.Equal(("1", "ZENSATOR_Star", "999999"), (rank.Setting.MyRank.text, rank.Setting.MyName.text, rank.Setting.MyScore.text));
			Assert.Equal(("49", "ZENSATOR_49", "2"), (rank.RankLst[48].Rank.text, rank.RankLst[48].ID.text, rank.RankLst[48].Score.text));
			game.Ok("click Canvas/Rank/Close");
			Assert.False(game.Shown("Canvas/Rank"));

			// With no quiz answered, there are no wrong answers, so the notebook does not open.
			game.Ok("click " + Result + "QuestConfirm");
			Assert.False(game.Shown("Canvas/QuestConfirm"));

			game.Ok("click " + Result + "NextStage");
			Assert.False(game.Shown("Canvas/Result"));
			Assert.False(DtDataCenter.Pause);
			// The next stage starts over with 5 hearts, 100 gold, no attackers and wave 0.
			Assert.Equal((5, 100, 0, 0), (DtCastle.Instance.HeartCount, DtDataCenter.CurrentStage.Gold, DtScene_InGame.Instance.StageManagers.Actor.AttackerCount, DtScene_InGame.Instance.StageManagers.Wave.CurrentWaveIndex));
			game.Ok("wait 5");
			// After 5 s the stage info panel is shown, and its Skip button starts the stage.
			Assert.True(game.Shown("Canvas/InGame/GameInfo"));

			// The frame pulse that NextStage killed runs again on the next result.
			game.Ok("click Canvas/InGame/GameInfo/Skip");
			Play.Until(game, () => game.Shown("Canvas/Result"), 160);
			game.Ok("wait 1.5");
			var frame = Play.Windows.GameResult.ConrfirmButton.BtFrame;
			// Two alpha samples 0.3 s apart must differ, which shows the frame is pulsing again.
			float alpha = frame.color.a;
			game.Ok("wait 0.3");
			Assert.NotEqual(alpha, frame.color.a);
		}

		/// <summary>Killing the last wave clears ("WIN"); the notebook pages through the wrong answers, wrapping; Back returns to the lobby.</summary>
		[Fact]
		public void ClearShowsWinAndTheWrongAnswerNotebook()
		{
			var game = Play.Stage();
			// Wrong, wrong, then right gives 1 of 3 right, 2 of 3 wrong and a best combo of 1;
			// first is the key of the first wrongly answered quest.
			Play.Answer(game, false);
			int first = Play.Windows.InGame.Quest.Data.CurrentQuest.Key;
			Play.Answer(game, false);
			Play.Answer(game, true);
			var actors = DtScene_InGame.Instance.StageManagers.Actor;
			// Every frame, each live attacker takes 1000 damage, until the last wave is cleared
			// and the result appears.
			Play.Until(game, () =>
			{
				foreach (var a in actors.Attackers.Where(a => a.IsLive()).ToList())
					actors.DamageToActor(null, a, 1000, eDamageType.Single);
				return game.Shown("Canvas/Result");
			}, 160);
			Assert.Equal(new[] { "WIN", "획득 점수 :  0", "정답 횟수 :  1 / 3", "틀린 횟수 :  2 / 3", "최대 정답콤보 :  1" }, Texts(game));
			Assert.True(game.Shown(Result + "Win") && !game.Shown(Result + "Lose"));
			game.Ok("wait 1");

			game.Ok("click " + Result + "QuestConfirm");
			var note = Play.Windows.QuestConfirm;
			Assert.True(game.Shown("Canvas/QuestConfirm"));
			string Page() => note.CurrentPage.Text_NoteIndex.text;
			// Two wrong answers make two pages; the first is shown and the back page reads "0 /
			// 2".
			Assert.Equal("1 / 2", Page());
			Assert.Equal(DtDataInfoManager.FindQusetTableData(first).Description, note.CurrentPage.Text_Quest.text);
			Assert.Equal("0 / 2", note.BackPage.Text_NoteIndex.text);
			// Next from page 2 wraps to 1 and Back from page 1 wraps to 2; each turn is given 0.6
			// s, and the title ends with the page's first digit.
			foreach (var (button, page) in new[] { ("NextQuest", "2 / 2"), ("NextQuest", "1 / 2"), ("BackQuest", "2 / 2") })
			{
				game.Ok("click Canvas/QuestConfirm/" + button);
				game.Ok("wait 0.6");
				Assert.Equal(page, Page());
				Assert.Equal("오답 노트" + page[0], note.CurrentPage.Text_Title.text);
			}
			game.Ok("click Canvas/QuestConfirm/Back");
			Assert.False(game.Shown("Canvas/QuestConfirm"));

			// Back needs one second before the lobby's stage select button is shown and the game
			// windows are gone.
			game.Ok("click " + Result + "Back");
			game.Ok("wait 1");
			Assert.True(game.Shown("Canvas/Lobby/Main/OpenStageSelect"));
			Assert.False(game.Shown("Canvas/Result") || game.Shown("Canvas/InGame"));
		}
	}
}
