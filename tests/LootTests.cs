/*
 * Checks equipping from the loot bar on a continued run with SavedRun's default 500 Health and
 * Avoid 1. It covers how stats rise, how the bar closes its gaps, how the oldest items are pushed
 * out when drops overflow a full bar, and how the Avoid and Life Gain caps spill into Defense and
 * Max HP.
 */
using System.Linq;
using Xunit;

namespace loopChamp.Tests
{
    public class LootTests
    {
        [Fact]
        public void LootAndEquipment_EquippingRaisesTheStatsByTheItems_AndClosesTheGapInTheBar()
        {
            using (var game = new Game().Launch())
            {
                // The default run has no equipment, so the hero's saved Avoid is 1.
                var run = new SavedRun();
                run.LootBar.Add(SavedRun.Item("Boots\r\n", "Boots", "boots.png", avoid: 2, defense: 1, health: 3));
                run.LootBar.Add(SavedRun.Item("Helmet\r\n", "Helmet", "helmet.png", health: 4, defense: 1));
                run.Continue(game);

                game.Tap("loot1");
                Assert.StartsWith("Boots", game.Text("lootDesc"));
                Assert.True(game.Visible("equipButton"));
                game.Tap("equipButton");
                // 1 own Avoid plus the boots' 2 makes 3. The boots' 3 Health raises Max HP from
                // 500 to 503.
                Assert.Equal(3, game.Stat("avoidval"));
                Assert.Equal(1, game.Stat("defval"));
                Assert.Equal(503, game.Stat("maxHPval"));
                Assert.Equal("boots.png", game.Source("bootsimgo"));
                // The helmet moves up from loot2 into loot1 once the boots leave the bar.
                Assert.Equal(new[] { "helmet.png" }, game.LootBar());

                game.Tap("loot1");
                Assert.StartsWith("Helmet", game.Text("lootDesc"));
                game.Tap("equipButton");
                Assert.Equal(507, game.Stat("maxHPval"));
                Assert.Equal(2, game.Stat("defval"));
                Assert.Empty(game.LootBar());

                game.Tap("bootsimgo");
                Assert.StartsWith("Boots", game.Text("equipedDesc"));
                Assert.True(game.Visible("equipedDesc"));
            }
        }

        [Fact]
        public void LootBar_WhenItOverflows_TheOldestItemsMakeRoom()
        {
            using (var game = new Game().Launch())
            {
                var run = new SavedRun();
                var old = Enumerable.Range(1, 5).Select(n => "old" + n + ".png").ToList();
                old.ForEach(image => run.LootBar.Add(SavedRun.Item("Ring\r\n", "Ring", image, health: 1)));
                run.Continue(game);
                Assert.Equal(old, game.LootBar());

                game.Tap("pauseBtn");
                // The five old items fill the bar, so any drop changes what loot1 shows.
                game.WaitUntil(() => game.Source("loot1") != "old1.png", "a drop");
                var bar = game.LootBar();
                // The number of old items pushed out equals the number of new drops. For example,
                // with 2 drops the bar is old3, old4, old5 and then the two new items.
                int shifted = old.IndexOf(bar[0]);
                Assert.Equal(5, bar.Count);
                Assert.InRange(shifted, 1, 3);
                // The old items that remain keep their order at the front of the bar.
                Assert.Equal(old.Skip(shifted), bar.Take(5 - shifted));
                // Only new drops follow the remaining old items.
                Assert.DoesNotContain(bar.Skip(5 - shifted), old.Contains);
            }
        }

        [Fact]
        public void StatCaps_AvoidAndLifeGainOverTheCapConvertToDefenseAndHealth_AndUnequipTakesItBack()
        {
            using (var game = new Game().Launch())
            {
                var run = new SavedRun();
                run.LootBar.Add(SavedRun.Item("Dexterous\r\nBoots", "Boots", "boots.png", avoid: 80));
                run.LootBar.Add(SavedRun.Item("Dagger\r\n", "Weapon", "dagger.png", lifeGain: 70));
                run.LootBar.Add(SavedRun.Item("Boots\r\n", "Boots", "boots.png", avoid: 1));
                run.LootBar.Add(SavedRun.Item("Sword\r\n", "Weapon", "sword.png"));
                run.Continue(game);

                game.Tap("loot1");
                game.Tap("equipButton");
                // 1 plus 80 Avoid shows as 50. The 31 over the cap show up as 3 Defense.
                Assert.Equal(50, game.Stat("avoidval"));
                Assert.Equal(3, game.Stat("defval"));
                game.Tap("loot1");
                game.Tap("equipButton");
                Assert.Equal(50, game.Stat("lifeGainval"));
                // 70 Life Gain shows as 50, and the 20 over the cap add 3 to Max HP.
                Assert.Equal(503, game.Stat("maxHPval"));

                // After two equips the plain boots sit in loot1. Equipping them into the boots
                // slot replaces the capped boots.
                game.Tap("loot1");
                game.Tap("equipButton");
                // 1 plus 1 Avoid is under the cap, so the 3 Defense from the overflow is gone.
                Assert.Equal(2, game.Stat("avoidval"));
                Assert.Equal(0, game.Stat("defval"));
                game.Tap("loot1");
                game.Tap("equipButton");
                // The sword replaces the dagger in the weapon slot, removing its Life Gain and the
                // 3 Max HP it gave.
                Assert.Equal(0, game.Stat("lifeGainval"));
                Assert.Equal(500, game.Stat("maxHPval"));
            }
        }
    }
}
