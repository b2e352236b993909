/*
 * Tests the quiz panel in a stage. Current reads the question the panel is showing and is re-read
 * after every change. Play.Answer clicks a right or wrong answer and returns its index, and
 * Play.QuizReady advances to the next question. The checks cover the panel text, the hint popup's
 * pause, the gold and combo counters, the wrong-key list, and the order in which stage questions
 * come.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Host;
using UnityEngine.UI;
using Xunit;
using Zensator.DinoTower;

namespace Tests
{
	public class QuizTests
	{
		const string Page = "Canvas/InGame/Quest/";

		/// <summary>
		/// This is a property, not a stored value, so each use sees the question that is current at
		/// that moment.
		/// </summary>
		static DtDataInfo_QuestTable Current => Play.Windows.InGame.Quest.Data.CurrentQuest;

		/// <summary>A four-choice question, hint popup, a right answer (+30 gold, combo), then an OX question answered wrong.</summary>
		[Fact]
		public void QuestionsHintRightAndWrongAnswers()
		{
			var game = Play.Stage();
			Assert.Equal(eQuestType.Pick4, Current.QuestType);
			Assert.Equal(Current.Description, game.Get<Text>(Page + "QuestionArea/Question").text);
			for (int i = 0; i < 4; i++)
			{
				Assert.True(game.Shown(Page + "Answer" + i));
				Assert.Equal(Current.GetEx(i), game.Get<Text>($"{Page}Answer{i}/Bt_Text").text);
			}

			game.Ok("click " + Page + "Hint");
			var hint = game.Get<Text>("Canvas/InGame/Hint/Text");
			Assert.True(DtDataCenter.Pause);
			// The hint text is not filled in yet right after opening, and a Close click in that
			// moment leaves the popup open.
			Assert.NotEqual(Current.Hint, hint.text);
			game.Ok("click Canvas/InGame/Hint/Close");
			Assert.True(game.Shown("Canvas/InGame/Hint"));
			game.Ok("wait 1.5");
			// After 1.5 s the hint text is shown, and Close then hides the popup and ends the
			// pause.
			Assert.Equal(Current.Hint, hint.text);
			game.Ok("click Canvas/InGame/Hint/Close");
			Assert.False(game.Shown("Canvas/InGame/Hint"));
			Assert.False(DtDataCenter.Pause);
			Assert.Equal(1, DOTween.timeScale);

			int first = Current.Key;
			int right = Play.Answer(game, true);
			var stage = DtDataCenter.CurrentStage;
			// A right answer takes gold from 100 to 130 and starts the combo at 1.
			Assert.Equal((130, 1, 1, 1), (stage.Gold, stage.Combo, stage.MaxCombo, stage.QuestCollectCount));
			Assert.True(game.Shown($"{Page}Answer{right}/Img_Collect"));
			Assert.False(game.Shown("Canvas/InGame/Production/Warnning"));
			// Once answered, the answer buttons stop responding.
			Assert.Equal("not clickable: " + Page + "Answer0", game.Do("click " + Page + "Answer0"));

			Play.QuizReady(game);
			Assert.NotEqual(first, Current.Key);
			Assert.Equal(eQuestType.OX, Current.QuestType);
			Assert.Equal(Current.Description, game.Get<Text>(Page + "QuestionArea/Question").text);
			Assert.True(game.Shown(Page + "Answer0/Img_O") && game.Shown(Page + "Answer1/Img_X"));
			// An OX question uses only the first two answer buttons.
			Assert.False(game.Shown(Page + "Answer2") || game.Shown(Page + "Answer3"));

			int key = Current.Key;
			int wrong = Play.Answer(game, false);
			Assert.True(game.Shown("Canvas/InGame/Production/Warnning"));
			Assert.True(game.Shown($"{Page}Answer{wrong}/Img_Wrong"));
			Assert.Equal(new[] { key }, Play.Windows.QuestConfirm.MyWrongQuestKey);
			// The wrong answer keeps gold at 130, counts one wrong answer and brings the solved
			// count to 2.
			Assert.Equal((130, 1, 2), (stage.Gold, stage.QuestInCollectCount, stage.QuestSolvedNumber));
			// The warning hides again within 0.6 s.
			game.Ok("wait 0.6");
			Assert.False(game.Shown("Canvas/InGame/Production/Warnning"));
			Play.QuizReady(game);
			Assert.NotEqual(key, Current.Key);
		}

		/// <summary>Each round asks every valid stage question once, then the history clears; key 9 (invalid) never comes; a wrong key is listed once.</summary>
		[Fact]
		public void RoundsAskEachValidQuestionOnceAndWrongKeysListOnce()
		{
			var game = Play.Stage();
			var keys = new List<int>();
			for (int i = 0; i < 6; i++)
			{
				Play.QuizReady(game);
				keys.Add(Current.Key);
				Play.Answer(game, false);
			}
			// The first three questions are keys 1 to 3 in some order, and the next three repeat
			// them once the history clears.
			Assert.Equal(new[] { 1, 2, 3 }, keys.Take(3).OrderBy(k => k));
			Assert.Equal(new[] { 1, 2, 3 }, keys.Skip(3).OrderBy(k => k));
			// Each wrong key is listed only for its first round, so the list holds the first three
			// keys in the order they were asked.
			Assert.Equal(keys.Take(3), Play.Windows.QuestConfirm.MyWrongQuestKey);
			// Six wrong answers leave three wrong entries, six solved and no combo.
			Assert.Equal((3, 6, 0), (DtDataCenter.CurrentStage.QuestInCollectCount, DtDataCenter.CurrentStage.QuestSolvedNumber, DtDataCenter.CurrentStage.Combo));
		}
	}
}
