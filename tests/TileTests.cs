/*
 * Tests how path tiles change corruption, both through the board screen and through Helper
 * directly. The screen test places tiles from a prepared loot bar and reads the corruption label
 * and the cell images. The other tests build PathTile lists with Tile and compare what Helper
 * returns for corruption, uniqueness and rarity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;
using PathTile = loopChamp.Helper.Artifacts.PathTile;

namespace loopChamp.Tests
{
    public class TileTests
    {
        /// <summary>Taps the first of the cells that the game offers (it turns the equip button into Place or Remove).</summary>
        static string Choose(Game game, IEnumerable<int> cells, string button)
        {
            foreach (string cell in cells.Select(n => "grid" + n))
                if (game.Phone.Tap(cell) == "tapped " + cell && game.Source("equipButton") == button)
                    return cell;
            throw new InvalidOperationException("no cell offered");
        }

        /// <summary>
        /// A cell counts as corrupt when its image name starts with "c" and has seven characters,
        /// as "cew.png" does; "camp.bmp" has eight, so a placed camp never counts.
        /// </summary>
        static bool Corrupt(Game game, string cell) => game.Source(cell).StartsWith("c") && game.Source(cell).Length == 7;

        [Fact]
        public void Tiles_PlacedOnTheBoardChangeCorruption_AUniqueTileCleansItsNeighbours_AndDemolitionRemovesOne()
        {
            using (var game = new Game().Launch())
            {
                var run = new SavedRun();
                run.LootBar.Add(SavedRun.Tile("Camp", "Tile"));
                run.LootBar.Add(SavedRun.Tile("Camp", "Tile"));
                run.LootBar.Add(SavedRun.Tile("Shrine", "eTile"));
                run.LootBar.Add(new { name = "Demolition", slot = "Demo", lootType = "tile", imgSource = "demoPath.png" });
                run.Continue(game);
                Assert.Equal("94%", game.Text("corruptionVal"));

                // Loot1 is tapped every time because each used item leaves the bar and the next
                // one moves up, which is why the bar is empty at the end.
                game.Tap("loot1");
                Assert.StartsWith("Tile: Camp", game.Text("lootDesc"));
                string first = Choose(game, new[] { 3, 4, 5, 20, 21, 22 }, "placeButton.png");
                game.Tap("equipButton");
                Assert.Equal("camp.bmp", game.Source(first));
                int index = Array.IndexOf(SavedRun.Path, int.Parse(first.Substring(4)));
                // Neighbours are the cells one step before and after along SavedRun.Path, not the
                // cells beside it on the grid.
                var neighbours = new[] { SavedRun.Path[index - 1], SavedRun.Path[index + 1] }.Select(n => "grid" + n).ToList();
                Assert.All(neighbours, n => Assert.False(Corrupt(game, n)));
                Assert.Equal("78%", game.Text("corruptionVal"));

                game.Tap("loot1");
                // Cells more than two path steps from the first camp share no neighbour with it;
                // with two camps the type is no longer unique, and the test expects these
                // neighbours to stay corrupt.
                string second = Choose(game, new[] { 18, 19, 6, 7 }.Where(n => Math.Abs(Array.IndexOf(SavedRun.Path, n) - index) > 2), "placeButton.png");
                game.Tap("equipButton");
                Assert.Equal("camp.bmp", game.Source(second));
                int index2 = Array.IndexOf(SavedRun.Path, int.Parse(second.Substring(4)));
                Assert.True(Corrupt(game, "grid" + SavedRun.Path[index2 - 1]) && Corrupt(game, "grid" + SavedRun.Path[index2 + 1]));
                Assert.Equal("72%", game.Text("corruptionVal"));

                game.Tap("loot1");
                // Tapping grid11 with the shrine selected shows the selection frame until the
                // placement is confirmed.
                game.Tap("grid11");
                Assert.Equal("placeButton.png", game.Source("equipButton"));
                Assert.True(game.Visible("eSelect") && game.Visible("esBottom") && game.Visible("esRight") && game.Visible("esLeft"));
                game.Tap("equipButton");
                Assert.Equal("shrine.png", game.Source("grid11"));
                Assert.False(game.Visible("eSelect"));

                game.Tap("loot1");
                // The demolition is offered with the Remove button on the second camp's cell and
                // turns that cell back into the corrupt image.
                Choose(game, new[] { int.Parse(second.Substring(4)) }, "removeButton.png");
                game.Tap("equipButton");
                Assert.Equal("cew.png", game.Source(second));
                Assert.Empty(game.LootBar());
            }
        }

        static PathTile Tile(string type, string image = "cew.png") => new PathTile { tileType = type, saveGameImage = image };

        [Fact]
        public void Corruption_IsTheRoundedShareOfUntypedCorruptTiles_AndAnEmptyPathHasNone()
        {
            Assert.True(Helper.IsCorrupt(Tile(null, "cne.png")));
            Assert.False(Helper.IsCorrupt(Tile(null, "ne.png")));
            Assert.False(Helper.IsCorrupt(Tile(null, "charedGrove.png")));
            Assert.False(Helper.IsCorrupt(Tile("Camp")));

            // One untyped tile in three gives 33. For 1 in 8 and 3 in 8, the shares 12.5 and 37.5
            // are expected as 12 and 38, so halves round to the even neighbour.
            Assert.Equal(33, Helper.UpdateCorruptAmt(new List<PathTile> { Tile(null), Tile("Fort"), Tile("Camp") }));
            Assert.Equal(12, Helper.UpdateCorruptAmt(new[] { Tile(null) }.Concat(Enumerable.Range(0, 7).Select(i => Tile("Camp"))).ToList()));
            Assert.Equal(38, Helper.UpdateCorruptAmt(Enumerable.Range(0, 3).Select(i => Tile(null)).Concat(Enumerable.Range(0, 5).Select(i => Tile("Camp"))).ToList()));
            Assert.Equal(100, Helper.UpdateCorruptAmt(new List<PathTile> { Tile(null) }));
            Assert.Throws<DivideByZeroException>(() => Helper.UpdateCorruptAmt(new List<PathTile>()));
        }

        [Fact]
        public void IsUnique_HoldsForAtMostOneTileOfThatType()
        {
            var path = new List<PathTile> { Tile("Fort"), Tile("Camp"), Tile(null) };
            // A type that is absent counts as unique, and so does one present once; two untyped
            // tiles make null non-unique as well.
            Assert.True(Helper.IsUnique(path, "Bridge"));
            Assert.True(Helper.IsUnique(path, "Camp"));
            path.Add(Tile("Camp"));
            Assert.False(Helper.IsUnique(path, "Camp"));
            path.Add(Tile(null));
            Assert.False(Helper.IsUnique(path, null));
        }

        [Fact]
        public void Rarity_LabelsColoursAndImagesAgree_AndUnknownRaritiesAreCommon()
        {
            var expected = new[]
            {
                ("Common", Xamarin.Forms.Color.AntiqueWhite, ".png"),
                ("Uncommon", Xamarin.Forms.Color.LightGreen, "_uncommon.png"),
                ("Rare", Xamarin.Forms.Color.CornflowerBlue, "_rare.png"),
                ("Legendary", Xamarin.Forms.Color.Goldenrod, "_legendary.png"),
            };
            for (int rarity = -1; rarity <= 4; rarity++)
            {
                // Rarities below 0 or above 3 use the Common row, so -1 and 4 both test the
                // fallback.
                var (label, colour, image) = expected[rarity < 0 || rarity > 3 ? 0 : rarity];
                Assert.Equal(label, Helper.GetRarityString(rarity));
                Assert.Equal(colour, Helper.GetRarityColor(rarity));
                Assert.Equal(image, Helper.GetRarityImage(rarity));
            }
        }
    }
}
