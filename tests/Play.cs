// Test helpers: drive the game through the host's scene and typed commands, as a player would.
using System;
using System.IO;
using Host;
using UnityEngine;
using Xunit;
using Zensator;
using Zensator.DinoTower;

// The engine stand-in is one world per process, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	static class Play
	{
		/// <summary>Runs a command that must be accepted ("ok ..." for clicks).</summary>
		public static string Ok(this Game game, string command)
		{
			string result = game.Do(command);
			Assert.False(result.StartsWith("not clickable") || result.StartsWith("no object") || result.StartsWith("bad") || result.StartsWith("unknown"), result);
			return result;
		}

		public static T Get<T>(this Game game, string path) where T : Component
		{
			var go = game.Find(path);
			Assert.True(go != null, "no object at " + path);
			return go.GetComponent<T>();
		}

		public static bool Shown(this Game game, string path)
		{
			var go = game.Find(path);
			return go != null && go.activeInHierarchy;
		}

		/// <summary>Guest login and grade 4: the lobby's main page.</summary>
		public static Game Lobby()
		{
			var game = Game.Start();
			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("click Canvas/Logo/LogIn/LogIn/OpenGuestLogIn");
			game.Ok("click Canvas/Logo/LogIn/GuestLogIn/Enter");
			game.Ok("select Canvas/Lobby/Main/SelectGrade/Grade 1");
			game.Ok("click Canvas/Lobby/Main/SelectGrade/Confirm");
			return game;
		}

		/// <summary>Enters a stage-level from the lobby and waits out the fade and the opening help (skipped).</summary>
		public static Game Stage(int stage = 0, int level = 0)
		{
			var game = Lobby();
			game.Ok("click Canvas/Lobby/Main/OpenStageSelect");
			game.Ok($"click Canvas/Lobby/StageSelect/Stages/Stage{stage}");
			game.Ok($"click Canvas/Lobby/StageSelect/Levels/ButtonsRoot/Level{level}");
			game.Ok("wait 5");
			game.Ok("click Canvas/InGame/GameInfo/Skip");
			game.Ok("wait 1");
			return game;
		}

		public static DtStageActor Actors => DtScene_InGame.Instance.StageManagers.Actor;

		public static DtWindowManager Windows => JSingleton<DtWindowManager>.Instance;

		/// <summary>Taps a build tile and buys the tower of that menu button.</summary>
		public static void Build(Game game, string tile, int button = 0)
		{
			game.Ok("tap " + tile);
			game.Ok("wait 0");
			game.Ok("click Canvas/ConstructMenu/ButtonRoot/ConstructButton_" + button);
		}

		/// <summary>Runs frames until done, failing after that many seconds.</summary>
		public static void Until(Game game, Func<bool> done, float seconds)
		{
			for (float t = 0; !done(); t += 1 / 30f)
			{
				Assert.True(t < seconds, "timed out");
				game.Ok("wait 0");
			}
		}

		/// <summary>Waits until the quiz buttons are unlocked (the question is shown).</summary>
		public static void QuizReady(Game game)
		{
			Until(game, () => !Windows.WindowImage.Lock_QuestButtons.gameObject.activeSelf, 10);
		}

		/// <summary>Once the quiz is ready, clicks the first shown answer button that is right (or wrong); returns its index.</summary>
		public static int Answer(Game game, bool right)
		{
			QuizReady(game);
			var quest = Windows.InGame.Quest;
			int i = Array.FindIndex(quest.UI.Answers, b => b.gameObject.activeSelf && (b.Data.TextValue == quest.Data.CurrentQuest.Answer) == right);
			game.Ok("click Canvas/InGame/Quest/Answer" + i);
			return i;
		}

		/// <summary>What the game and the engine write to the console while the action runs.</summary>
		public static string Log(Action action)
		{
			var old = Console.Out;
			var writer = new StringWriter();
			Console.SetOut(writer);
			try
			{
				action();
			}
			finally
			{
				Console.SetOut(old);
			}
			return writer.ToString();
		}
	}
}
