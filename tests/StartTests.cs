using Host;
using Xunit;
using Zensator.DinoTower;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartLoadsDataAndShowsTheTitle()
		{
			Game game = null;
			string log = Play.Log(() => game = Game.Start());

			Assert.Contains("DtDataInfo_QuestTable 6", log);
			Assert.Contains("Sound: 05. Sound/BGM_Logo (loop)", log);
			Assert.True(game.Shown("Canvas/Logo/Main/OpenLogIn"));
		}
	}
}
