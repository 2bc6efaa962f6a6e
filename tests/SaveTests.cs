/*
 * Checks end to end that a run survives a restart: a prepared run is loaded, one loop is played so
 * the game writes its own save, and after a relaunch Continue must bring back the same board,
 * equipment, loot bar and perks.
 */
using System.Linq;
using loopChamp.Views;
using Plugin.Settings;
using Xunit;

namespace loopChamp.Tests
{
    public class SaveTests
    {
        [Fact]
        public void SaveAndContinue_EveryNewLoopSavesTheRun_AndContinueRestoresIt()
        {
            using (var game = new Game().Launch())
            {
                // Four completed loops make the board open on loop 5, and the path and ethereal
                // slots set below are expected back as the camp and shrine images.
                var run = new SavedRun { CompletedLoops = 4, UnlockedPerks = new[] { "Dual Weild" }, SelectedPerks = new[] { "Dual Weild" } };
                run.PathTypes[5] = "Camp";
                run.EtherealTypes[13] = "Shrine";
                run.Equipment.Add(SavedRun.Item("Boots\r\n", "Boots", "boots_rare.png", avoid: 2));
                run.LootBar.Add(SavedRun.Item("Ring\r\n", "Ring", "ring.png", magic: 0, health: 1));
                run.Continue(game);
                Assert.Equal("Loop:5", game.Text("loopLbl"));
                Assert.Equal("boots_rare.png", game.Source("bootsimgo"));

                game.Tap("pauseBtn");
                game.WaitUntil(() => game.Text("loopLbl") == "Loop:6", "the next loop");
                // The stored count is completed loops, one less than the label, so 5 here matches
                // Loop:6 and proves the save of the new loop has been written.
                game.WaitUntil(() => CrossSettings.Current.GetValueOrDefault("SaveLoopCount", 0) == 5, "the save");
                Assert.True(game.Paused, "loop 6's interstitial pauses the game");
                // All 40 cell images and the loot bar are captured before the relaunch so the
                // restored board can be compared cell by cell.
                var cells = Enumerable.Range(1, 40).Select(n => game.Source("grid" + n)).ToList();
                var bar = game.LootBar();
                Assert.NotEmpty(bar);

                game.Relaunch();
                Assert.True(game.Visible("contGame"));
                game.Tap("contGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
                Assert.Equal("Loop:6", game.Text("loopLbl"));
                Assert.Equal(cells, Enumerable.Range(1, 40).Select(n => game.Source("grid" + n)));
                Assert.Equal("camp.bmp", game.Source("grid5"));
                Assert.Equal("shrine.png", game.Source("grid13"));
                Assert.Equal("boots_rare.png", game.Source("bootsimgo"));
                Assert.Equal(bar, game.LootBar());
                game.Tap("perksLbl");
                Assert.Contains("Dual Weild", game.Text("aperkDesc"));
            }
        }
    }
}
