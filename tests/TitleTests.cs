using Host;
using UnityEngine;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class TitleTests
	{
		const string LogIn = "Canvas/Logo/LogIn/LogIn/", Guest = "Canvas/Logo/LogIn/GuestLogIn/", Join = "Canvas/Logo/MemberShip/JoinMemberShip/";

		/// <summary>Login opens and closes, the guest panel opens and closes over it, and guest entry fills the sample user and opens the lobby, which asks for a grade.</summary>
		[Fact]
		public void GuestEntersTheLobbyThroughTheLoginPanels()
		{
			var game = Game.Start();
			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			Assert.True(game.Shown(LogIn + "ID"));
			Assert.False(game.Shown(Guest + "Enter"));
			game.Ok("click " + LogIn + "BackMainPage");
			Assert.False(game.Shown(LogIn + "ID"));

			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("click " + LogIn + "OpenGuestLogIn");
			Assert.True(game.Shown(Guest + "SelectGrade"));
			game.Ok("click " + Guest + "BackLogIn");
			Assert.False(game.Shown(Guest + "Enter"));
			Assert.True(game.Shown(LogIn + "ID"));

			game.Ok("click " + LogIn + "OpenGuestLogIn");
			string log = Play.Log(() => game.Ok("click " + Guest + "Enter"));
			var user = DtRoot.Instance.UserData;
			Assert.Equal(("샘플 학교", -1, 6, "홍길동", 22, "김교사", 999999, 100),
				(user.School, user.Grade, user.Class, user.Name, user.Number, user.MyTeacher, user.Score, user.TopDifficulty));
			Assert.Equal("DtLobbyScene", JScene.Current.Name);
			Assert.Contains("Sound: 05. Sound/BGM_Lobby (loop)", log);
			Assert.False(game.Find("Canvas/Logo").activeSelf);
			Assert.False(game.Find("Canvas/Logo/LogIn").activeSelf);
			Assert.True(game.Shown("Canvas/Lobby/Main/SelectGrade/Confirm"));
		}

		/// <summary>The login panel's enter goes to the lobby.</summary>
		[Fact]
		public void LoginEnterOpensTheLobby()
		{
			var game = Game.Start();
			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("type " + LogIn + "ID kim");
			string log = Play.Log(() => game.Ok("click " + LogIn + "Enter"));

			Assert.Contains("로비 이동", log);
			Assert.Equal("DtLobbyScene", JScene.Current.Name);
			Assert.True(game.Shown("Canvas/Lobby/Main/OpenStageSelect"));
			Assert.False(game.Find("Canvas/Logo/LogIn").activeSelf);
		}

		/// <summary>The sign-up form names the first empty field in order and approves and closes once all are filled.</summary>
		[Fact]
		public void SignUpNamesTheFirstEmptyField()
		{
			var game = Game.Start();
			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("click " + LogIn + "OpenJoinMembership");
			Assert.Contains("학교를 입력하지 않았습니다.", Play.Log(() => game.Ok("click " + Join + "Join")));

			string[] fields = { "School", "Grade", "MyClass", "Name", "Number", "Teacher", "ID", "PW" };
			string[] missing = { "학년을", "반을", "이름을", "번호를", "담임선생님을", "아이디를", "비밀번호 를" };
			for (int i = 0; i < fields.Length - 1; i++)
			{
				game.Ok($"type {Join}{fields[i]} {i + 1}");
				string log = Play.Log(() => game.Ok("click " + Join + "Join"));
				Assert.Contains($"<color=green>{missing[i]} 입력하지 않았습니다.</color>", log);
				Assert.True(game.Shown(Join + "Join"));
			}

			game.Ok($"type {Join}PW secret");
			Assert.Contains("<color=green>가입승인</color>", Play.Log(() => game.Ok("click " + Join + "Join")));
			Assert.False(game.Shown(Join + "Join"));
			Assert.True(game.Shown(LogIn + "ID"));
		}

		/// <summary>With School and PW typed the grade is named (fields checked in form order); back closes the form.</summary>
		[Fact]
		public void SignUpNamesTheGradeAndBackCloses()
		{
			var game = Game.Start();
			game.Ok("click Canvas/Logo/Main/OpenLogIn");
			game.Ok("click " + LogIn + "OpenJoinMembership");
			game.Ok($"type {Join}School 한빛");
			game.Ok($"type {Join}PW secret");
			Assert.Contains("학년을 입력하지 않았습니다.", Play.Log(() => game.Ok("click " + Join + "Join")));
			game.Ok("click " + Join + "BackLogIn");
			Assert.False(game.Shown(Join + "Join"));
			Assert.True(game.Shown(LogIn + "ID"));
		}

		/// <summary>The title's exit quits the game.</summary>
		[Fact]
		public void ExitQuits()
		{
			var game = Game.Start();
			Assert.False(game.Ended);
			game.Ok("click Canvas/Logo/Main/ExitGame");
			Assert.True(game.Ended);
			Assert.True(EngineHost.QuitRequested);
		}
	}
}
