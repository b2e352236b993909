/*
 * Builds a Faki tower at (4, 3), then checks the upgrade menu's contents, the range and marker it
 * brings up, the upgrade that replaces the tower on the same tile, and the sale that refunds gold
 * and restores the egg.
 */
using System.Linq;
using UnityEngine.UI;
using Xunit;
using Zensator.DinoTower;

namespace Tests
{
	public class UpgradeTests
	{
		/// <summary>A tapped tower shows the upgrade menu (next icon, costs), range and marker; upgrade replaces it, sell refunds.</summary>
		[Fact]
		public void TappedTowerUpgradesAndSells()
		{
			var game = Play.Stage();
			var actors = DtScene_InGame.Instance.StageManagers.Actor;
			var tile = DtScene_InGame.Instance.StageManagers.GameMap.GetTileMap(4, 3);
			// Gold is set to 200 to cover both the 50 build and the 80 upgrade.
			DtDataCenter.CurrentStage.Gold = 200;
			game.Ok("tap 4 3");
			game.Ok("wait 0");
			game.Ok("click Canvas/ConstructMenu/ButtonRoot/ConstructButton_0");
			var tower = actors.Defenders.Single();

			game.Ok("tap 4 3");
			Assert.True(game.Shown("Canvas/UpgradeMenu/UpgradeButton"));
			Assert.True(game.Shown("Canvas/UpgradeMenu/RemoveButton"));
			Assert.Equal("04. Sprite/Icons/Icon_Faki_2", game.Get<Image>("Canvas/UpgradeMenu/UpgradeButton/Icon").sprite.name);
			Assert.Equal("80", game.Get<Text>("Canvas/UpgradeMenu/UpgradeButton/Cost").text);
			// With 150 gold left after building, the menu offers the upgrade at 80 and a sale
			// worth 25.
			Assert.Equal("25", game.Get<Text>("Canvas/UpgradeMenu/RemoveButton/Cost").text);
			Assert.True(DtTowerRangeUI.Instance.gameObject.activeSelf);
			Assert.Same(tower, DtTowerRangeUI.Instance.Defender);
			Assert.Equal(5, DtTowerRangeUI.Instance.RangeScale);
			Assert.True(DtTowerPoint.Instance.gameObject.activeSelf);
			Assert.Same(tower.gameObject, DtTowerPoint.Instance.Target);

			game.Ok("click Canvas/UpgradeMenu/UpgradeButton");
			// 150 - 80 = 70. The click also hides the menu, marker and range.
			Assert.Equal(70, DtDataCenter.CurrentStage.Gold);
			Assert.False(game.Shown("Canvas/UpgradeMenu"));
			Assert.False(DtTowerPoint.Instance.gameObject.activeSelf);
			Assert.False(DtTowerRangeUI.Instance.gameObject.activeSelf);
			game.Ok("wait 0");
			// The old tower is destroyed once the frame ends and replaced by key 102 on the same
			// tile, with the same MyTile.
			Assert.True(tower == null);
			var upgraded = Assert.Single(actors.Defenders);
			Assert.Equal((102, 4, 3), (upgraded.DataInfo_Defender.Key, upgraded.TileX, upgraded.TileZ));
			Assert.Same(tile, upgraded.MyTile);

			game.Ok("tap 4 3");
			Assert.True(game.Shown("Canvas/UpgradeMenu"));
			// The upgraded tower offers no further upgrade.
			Assert.False(game.Shown("Canvas/UpgradeMenu/UpgradeButton"));
			Assert.Equal("60", game.Get<Text>("Canvas/UpgradeMenu/RemoveButton/Cost").text);
			game.Ok("click Canvas/UpgradeMenu/RemoveButton");
			// Selling adds 60, taking gold from 70 to 130, and puts the egg back on the tile.
			Assert.Equal(130, DtDataCenter.CurrentStage.Gold);
			Assert.True(tile.Egg.activeSelf);
			game.Ok("wait 0.1");
			Assert.Empty(actors.Defenders);
			// The defender list empties and the object is destroyed once 0.1 s has passed.
			Assert.True(upgraded == null);
		}
	}
}
