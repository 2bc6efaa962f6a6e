/*
 * Drives the real game through the Game helper to check the board screen: a new run, the hero's
 * walk around a continued run, the legend and perks views, options that survive a relaunch, the
 * loot tutorial and the back button. Most tests start from NewGame. The others write a run with
 * SavedRun, relaunch, and continue it. WalkTheLoop checks the shape of the drawn path by following
 * each piece's openings from one cell to the next until it comes back to where it started.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using loopChamp.Views;
using Plugin.Settings;
using Xunit;

namespace loopChamp.Tests
{
    public class BoardTests
    {
        /// <summary>
        /// Opens the board for a fresh run from the start page and returns the launched Game, which
        /// the caller must dispose.
        /// </summary>
        static Game NewGame()
        {
            var game = new Game().Launch();
            game.Tap("newGame");
            game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
            return game;
        }

        /// <summary>Follows the path pieces' openings (s top, n bottom, e right, w left) from cell to cell.</summary>
        static List<string> WalkTheLoop(Game game, List<string> cells)
        {
            // Cell names are "grid" followed by a number, so the number starts at index 4. The
            // board has 8 columns and 5 rows, grid1 to grid40.
            Func<string, int> number = c => int.Parse(c.Substring(4));
            Func<string, char, string> step = (cell, way) =>
            {
                int n = number(cell);
                switch (way)
                {
                    // Each direction returns null at the board's edge. For example, grid9 going
                    // 's' is grid1, and grid8 going 'e' is null because 8 % 8 is 0.
                    case 's': return n > 8 ? "grid" + (n - 8) : null;
                    case 'n': return n <= 32 ? "grid" + (n + 8) : null;
                    case 'e': return n % 8 != 0 ? "grid" + (n + 1) : null;
                    default: return (n - 1) % 8 != 0 ? "grid" + (n - 1) : null;
                }
            };
            // The fort shows a tile image rather than a path piece, so it has no openings to read.
            // Single also fails the test unless exactly one fort is drawn.
            string fort = cells.Single(c => game.Source(c) == "fort.bmp");
            // For the fort, its links are the neighbouring path cells whose own openings point
            // back at it. For any other cell, characters 1 and 2 of its image name are its two
            // openings.
            Func<string, IEnumerable<string>> links = cell => cell == fort
                ? "snew".Select(w => step(cell, w)).Where(c => c != null && c != fort && cells.Contains(c) && game.Source(c).Substring(1, 2).Any(w => step(c, w) == fort))
                : game.Source(cell).Substring(1, 2).Select(w => step(cell, w));
            var walked = new List<string>();
            // The walk starts at the first cell that is not the fort. No previous cell is known
            // yet, so the first step keeps both openings and takes whichever comes first.
            string previous = null, current = cells.First(c => c != fort);
            do
            {
                Assert.True(cells.Contains(current), current + " is not a path cell");
                // Dropping the cell just left keeps the walk moving forward instead of bouncing
                // between two neighbours.
                var next = links(current).Where(c => c != previous).ToList();
                Assert.True(next.Count >= 1, current + " leads nowhere");
                walked.Add(current);
                previous = current;
                current = next[0];
            }
            while (current != walked[0] && walked.Count <= cells.Count);
            return walked;
        }

        [Fact]
        public void NewGame_RemovesTheSavedRunButKeepsPerks_AndDrawsAClosedLoopWithTheFort()
        {
            using (var game = new Game().Launch())
            {
                // The saved run exists only to prove that starting a new game deletes it. The
                // relaunch makes the app read it.
                new SavedRun { UnlockedPerks = new[] { "Stride" } }.Write();
                game.Relaunch();
                game.Tap("newGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");

                // Every run key is gone, but SavePerks still holds the unlocked perk.
                foreach (var key in new[] { "SaveVersion2", "SaveLoopCount", "SavePlayer", "SaveArtifacts", "SaveLootBar", "SaveSelPerks" })
                    Assert.False(CrossSettings.Current.Contains(key), key);
                Assert.Equal("Stride", (string)Game.Saved("SavePerks")[0].Name);

                var cells = game.PathCells();
                Assert.Contains("grid1", cells);
                Assert.Contains("grid9", cells);
                Assert.Single(cells, c => game.Source(c) == "fort.bmp");
                var loop = WalkTheLoop(game, cells);
                // Sorting both lists checks that the walk visited every path cell once and no
                // other cell, so the path is one closed loop through the fort.
                Assert.Equal(cells.OrderBy(c => c), loop.OrderBy(c => c));

                Assert.Equal("Loop:1", game.Text("loopLbl"));
                Assert.Equal("25", game.Text("maxHPval"));
                Assert.Equal("3", game.Text("powerval"));
                Assert.Equal("25", game.Text("playerHPVal"));
                Assert.True(game.Creatures().Count >= 5);
                Assert.True(game.Paused);
                Assert.Contains("Tap Crystal Ball", game.Text("tutPauseLbl"));
                Assert.True(game.Visible("assignperkGrid"));
            }
        }

        [Fact]
        public void Explore_TheHeroWalksTheLoop_TilesApplyTheirEffects_AndTheFortBeginsTheNextLoop()
        {
            using (var game = new Game().Launch())
            {
                // Three completed loops make the board open on Loop:4. Health 100 against the
                // default MaxHP of 500 leaves room for the fort's healing to be measured.
                var run = new SavedRun { CompletedLoops = 3, Health = 100 };
                run.PathTypes[4] = "Camp";
                run.EtherealTypes[10] = "Apothecary";
                run.EtherealTypes[12] = "Blacksmith";
                run.Continue(game);
                Assert.Equal("Loop:4", game.Text("loopLbl"));
                Assert.True(game.Paused);
                Assert.NotEmpty(game.Creatures());

                // The board opens paused, so this tap starts the hero walking.
                game.Tap("pauseBtn");
                // Converts each path number into the "row,column" form that Cell returns. For
                // example, 16 becomes "2,8" because (15 / 8) + 1 is 2 and (15 % 8) + 1 is 8.
                var cells = SavedRun.Path.Select(n => (n - 1) / 8 + 1 + "," + ((n - 1) % 8 + 1)).ToList();
                var seen = new HashSet<string>();
                // Wraps a wait condition so that every poll also checks the hero stands on a path
                // cell and records each distinct cell it was seen on.
                Func<Func<bool>, Func<bool>> watching = condition => () =>
                {
                    string at = game.Cell("champ");
                    Assert.Contains(at, cells);
                    seen.Add(at);
                    return condition();
                };
                // Power starts at SavedRun's 1000, so any rise comes from passing next to the
                // blacksmith.
                game.WaitUntil(watching(() => game.Stat("powerval") > 1000), "the blacksmith sharpens the blade");
                game.WaitUntil(watching(() => game.Stat("magicShieldval") >= 1), "the apothecary's shield");
                game.WaitUntil(watching(() => game.Text("loopLbl") == "Loop:5"), "the next loop");
                Assert.True(seen.Count > 5);
                // 35% of the 500 Max HP is 175, added to the starting 100.
                Assert.True(game.Stat("playerHPVal") >= 100 + 175, "the fort heals 35% of Max HP: ");
                Assert.NotEmpty(game.Creatures());
                // Creatures gone from a tile, fought or moved on, leave the board's grid too.
                Assert.Empty(game.Read("pathGrid", g => ((Xamarin.Forms.Grid)g).Children.OfType<Xamarin.Forms.Image>()
                    .Where(i => i.StyleId == null && i.ClassId != null && i.ClassId.StartsWith("mobi") && !i.IsVisible).ToList()));
            }
        }

        [Fact]
        public void LegendAndPerksView_TheTapZonesShowTheLegendAndTheChosenPerks()
        {
            using (var game = NewGame())
            {
                Assert.False(game.Visible("statsExplained"));
                // The same tap zone both shows and hides the legend.
                game.Tap("statsGrid");
                Assert.True(game.Visible("statsExplained"));
                Assert.Contains("Max HP", game.Text("statsExplained"));
                game.Tap("statsGrid");
                Assert.False(game.Visible("statsExplained"));

                game.Tap("perksLbl");
                Assert.True(game.Visible("assignperkGrid"));
                Assert.Equal("Selected Perks are highlighted:", game.Text("aperkText"));
            }
        }

        [Fact]
        public void Options_AreSavedOnClose_AndLoadedByTheNextBoard()
        {
            using (var game = NewGame())
            {
                game.Tap("pauseBtn");
                game.Tap("optionsBtn");
                Assert.True(game.Visible("optionsGrid"));
                Assert.True(game.Paused);
                // Each tap flips one option. The last step shows the same kind of tap flipping
                // walk speed back.
                game.Tap("optionsWalkSpeed");
                game.Tap("optionsPause");
                game.Tap("optionsMute");
                game.Tap("optionsTutorial");
                game.Tap("optionsClose");
                Assert.False(game.Visible("optionsGrid"));

                // Options must come back after the app is closed and opened again, not just stay
                // in memory.
                game.Relaunch();
                game.Tap("newGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
                // The tutorial option is now off, so the pause hint does not appear on the new
                // board.
                Assert.False(game.Visible("tutPauseLbl"));
                game.Tap("optionsBtn");
                Assert.Equal("onBtn.png", game.Source("optionsWalkSpeed"));
                Assert.Equal("offBtn.png", game.Source("optionsPause"));
                Assert.Equal("onBtn.png", game.Source("optionsMute"));
                Assert.Equal("offBtn.png", game.Source("optionsTutorial"));
                game.Tap("optionsWalkSpeed");
                Assert.Equal("offBtn.png", game.Source("optionsWalkSpeed"));
            }
        }

        [Fact]
        public void Tutorial_TheFirstLootOpensTheOverlay_AndCloseStepsThroughItsPages()
        {
            using (var game = NewGame())
            {
                game.Tap("pauseBtn");
                // The tutorial was left on, so the first loot the hero finds opens the overlay.
                game.WaitUntil(() => game.Visible("tutLootLbl"), "the first loot");
                Assert.StartsWith("You found loot!", game.Text("tutLootLbl"));
                Assert.True(game.Visible("tutBack"));
                Assert.True(game.Paused);
                // Phone.Tap is called directly because it reports why a tap failed instead of
                // failing the test like Game.Tap. Here the overlay keeps the pause button from
                // being tapped.
                Assert.Equal("pauseBtn can't be tapped: it is hidden or disabled", game.Phone.Tap("pauseBtn"));

                // The first close moves to the second page and the second close hides the overlay.
                game.Tap("tutCloseBtn");
                Assert.StartsWith("Inventory can hold up to 5 items", game.Text("tutLootLbl"));
                game.Tap("tutCloseBtn");
                Assert.False(game.Visible("tutLootLbl"));
                Assert.False(game.Visible("tutCloseBtn"));
                game.Tap("pauseBtn");
                Assert.False(game.Paused);
            }
        }

        [Fact]
        public void BackButton_DoesNothingOnTheBoard()
        {
            using (var game = NewGame())
            {
                // The board must stay open and paused after the phone's back button.
                game.Phone.Back();
                Assert.Equal(typeof(Explore), game.Page);
                Assert.True(game.Paused);
            }
        }
    }
}
