/*
 * Checks the tower construction menu by driving a loaded stage through the Play host with tap and
 * click commands. The tests cover which tiles open the menu, what each button shows, and how a
 * purchase spends gold, places a defender on the tapped tile and hides only that tile's egg.
 */
using System.Linq;
using Host;
using UnityEngine.UI;
using Xunit;
using Zensator;
using Zensator.DinoTower;

namespace Tests
{
	public class BuildTests
	{
		/// <summary>
		/// The button index 0, 1 or 2 is appended to this prefix, in the order Faki, Gawoo, Uro
		/// that the first test checks.
		/// </summary>
		const string Menu = "Canvas/ConstructMenu/ButtonRoot/ConstructButton_";

		/// <summary>
		/// Reads the tile at grid (x, z) from the current in-game scene's map, so a test can
		/// compare it with a tower's tile.
		/// </summary>
		static DtTileMap Tile(int x, int z) => DtScene_InGame.Instance.StageManagers.GameMap.GetTileMap(x, z);

		/// <summary>A tapped build tile opens one button per level-1 tower with icon and cost; buying places the tower.</summary>
		[Fact]
		public void TappingABuildTileOpensTheMenuAndBuysATower()
		{
			var game = Play.Stage();
			game.Ok("tap 4 3");
			// A zero wait lets one frame run, so the menu opened by the tap exists before it is
			// checked.
			game.Ok("wait 0");
			Assert.True(game.Shown("Canvas/ConstructMenu"));
			Assert.Equal(3, game.Find("Canvas/ConstructMenu/ButtonRoot").transform.childCount);
			var names = new[] { "Faki", "Gawoo", "Uro" };
			var costs = new[] { "50", "60", "70" };
			for (int i = 0; i < 3; i++)
			{
				Assert.Equal($"04. Sprite/Icons/Icon_{names[i]}_1", game.Get<DtConstructButton>(Menu + i).Icon.sprite.name);
				Assert.Equal(costs[i], game.Get<Text>(Menu + i + "/Cost").text);
			}

			game.Ok("click " + Menu + "0");
			Assert.False(game.Shown("Canvas/ConstructMenu"));
			// Buying the 50-gold Faki leaves 50, so the stage starts with 100 gold.
			Assert.Equal(50, DtDataCenter.CurrentStage.Gold);
			var tower = Assert.Single(Play.Actors.Defenders);
			Assert.IsType<DtDefender_Faki_Electric>(tower);
			Assert.Equal((1, 4, 3), (tower.DataInfo_Defender.Level, tower.TileX, tower.TileZ));
			Assert.Same(Tile(4, 3), tower.MyTile);
			// The egg is hidden only on the built tile; (2, 2), another build tile, keeps its egg.
			Assert.False(Tile(4, 3).Egg.activeSelf);
			Assert.True(Tile(2, 2).Egg.activeSelf);
		}

		/// <summary>Without enough gold the menu closes and nothing is built; road and block tiles open no menu.</summary>
		[Fact]
		public void NotEnoughGoldBuildsNothingAndRoadTilesOpenNoMenu()
		{
			var game = Play.Stage();
			game.Ok("tap 4 3");
			// Buys the 70-gold Uro on (4, 3), leaving 30 of the starting 100.
			game.Ok("click " + Menu + "2");
			Assert.Equal(30, DtDataCenter.CurrentStage.Gold);

			// With 30 gold the 50-gold Faki cannot be bought at (2, 2), so the menu closes and the
			// gold and the towers stay as they were.
			game.Ok("tap 2 2");
			game.Ok("click " + Menu + "0");
			Assert.False(game.Shown("Canvas/ConstructMenu"));
			Assert.Equal(30, DtDataCenter.CurrentStage.Gold);
			Assert.Equal(new[] { (4, 3) }, Play.Actors.Defenders.Select(d => (d.TileX, d.TileZ)));
			Assert.True(Tile(2, 2).Egg.activeSelf);

			foreach (var tap in new[] { "tap 1 3", "tap 3 2", "tap 0 4", "tap 6 2" })
			{
				game.Ok(tap);
				// The tap text is passed as the failure message, so a failing case names its tile.
				Assert.False(game.Shown("Canvas/ConstructMenu"), tap);
				Assert.False(game.Shown("Canvas/UpgradeMenu"), tap);
			}
		}
	}
}
