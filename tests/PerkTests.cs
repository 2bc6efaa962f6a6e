/*
 * Checks perks across runs. At loop 16 the game offers a new perk and adds it to the unlocked
 * list. Later loops unlock Spellcast when most of the path is built, and a new run chooses up to
 * three unlocked perks. Spellcast gives one cast per run that clears a tile's creatures. Each test
 * continues a SavedRun and then starts a new run to see what was kept.
 */
using System.Linq;
using loopChamp.Views;
using Xunit;

namespace loopChamp.Tests
{
    public class PerkTests
    {
        /// <summary>
        /// Reads the names of the unlocked perks in saved order from the SavePerks JSON array.
        /// </summary>
        static string[] SavedPerks() => ((Newtonsoft.Json.Linq.JArray)Game.Saved("SavePerks")).Select(p => (string)p["Name"]).ToArray();

        [Fact]
        public void Perks_TheTimeLordsOfferOneAtLoop16_ItIsKept_AndANewRunChoosesThreeAtRandom()
        {
            using (var game = new Game().Launch())
            {
                // Fifteen completed loops open the board on Loop:16, where the offer appears.
                new SavedRun { CompletedLoops = 15, UnlockedPerks = new[] { "Stride", "Haste", "Spellcast" } }.Continue(game);
                Assert.Equal("Loop:16", game.Text("loopLbl"));
                Assert.True(game.Visible("perkGrid"));
                Assert.True(game.Paused);
                string offered = game.Text("perk1Text");
                // The offer is never a perk that is already unlocked.
                Assert.DoesNotContain(offered, new[] { "Stride", "Haste", "Spellcast" });
                game.Tap("perk1Btn");
                Assert.False(game.Visible("perkGrid"));
                // The chosen perk is appended after the ones already unlocked.
                Assert.Equal(new[] { "Stride", "Haste", "Spellcast", offered }, SavedPerks());

                game.Relaunch();
                game.Tap("newGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
                Assert.True(game.Visible("assignperkGrid"));
                Assert.Equal("Select up to three perks:", game.Text("aperkText"));
                game.Tap("aRandomPerk");
                // Each description wraps the perk's name in markup. Taking the text between the
                // first '>' and the following '<' turns "<span
                // style='color:#DAA520'>Spellcast</span>" into "Spellcast".
                var chosen = new[] { "aperkDesc", "aperkDesc2", "aperkDesc3" }.Select(d => game.Text(d).Split('>')[1].Split('<')[0]).ToList();
                Assert.Equal(3, chosen.Distinct().Count());
                Assert.All(chosen, p => Assert.Contains(p, SavedPerks()));
                game.Tap("aPerkReady");
                Assert.False(game.Visible("assignperkGrid"));

                game.WaitUntil(() => game.Visible("spellimg"), "the perks apply");
                // The spell icon appears exactly when Spellcast is among the chosen perks.
                Assert.Equal(chosen.Contains("Spellcast"), game.Visible("spellimgo"));
            }
        }

        [Fact]
        public void Spell_AMostlyBuiltPathAfterLoop18UnlocksIt_AndOnceARunItClearsATileOfCreatures()
        {
            using (var game = new Game().Launch())
            {
                var run = new SavedRun { CompletedLoops = 18 };
                // Fills the 13 path cells after the fort with tiles, leaving 4 of the 18 unbuilt.
                foreach (int cell in SavedRun.Path.Skip(1).Take(13))
                    run.PathTypes[cell] = "Cemetary";
                run.Continue(game);
                Assert.Equal("Loop:19", game.Text("loopLbl"));
                Assert.True(game.Visible("perkGrid"));
                Assert.Contains("Secret Perk Unlocked!", game.Text("perkText"));
                game.Tap("perk1Btn");
                Assert.Contains("Spellcast", SavedPerks());

                game.Relaunch();
                game.Tap("newGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
                game.Tap("perkUnkBtn");
                Assert.StartsWith("<span style='color:#DAA520'>Spellcast</span>", game.Text("aperkDesc"));
                game.Tap("aPerkReady");
                game.WaitUntil(() => game.Visible("spellimgo"), "the spell icon");

                game.Tap("spellimgo");
                Assert.True(game.Visible("castButton"));
                Assert.StartsWith("Spell: Time Lord's Boon", game.Text("lootDesc"));
                string creature = game.Creatures().First();
                // The creature's tile is recorded before casting, so the check below can look for
                // any creature still standing on it.
                string tile = game.Cell(creature);
                game.Tap(creature);
                game.Tap("castButton");
                // No creature may remain on the chosen tile, and the spell is used up for the run.
                Assert.DoesNotContain(game.Creatures(), c => game.Cell(c) == tile);
                Assert.False(game.Visible("spellimgo"));
                Assert.False(game.Visible("castButton"));
            }
        }
    }
}
