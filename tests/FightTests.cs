using System.Linq;
using loopChamp.Views;
using Plugin.Settings;
using Xunit;

namespace loopChamp.Tests
{
    public class FightTests
    {
        [Fact]
        public void Fight_SteppingOntoCreaturesPlaysItOut_AndAWinDropsLootAndPauses()
        {
            using (var game = new Game().Launch())
            {
                new SavedRun { CompletedLoops = 1 }.Continue(game, pauseAfterFight: true);
                game.Tap("pauseBtn");
                game.WaitUntil(() => game.Visible("fightGrid"), "a fight");
                Assert.False(game.Paused);
                game.WaitUntil(() => !game.Visible("fightGrid"), "the fight ends");

                Assert.EndsWith("HP:0", game.Text("mobFLbl"));
                Assert.NotEmpty(game.LootBar());
                Assert.True(game.Paused);
            }
        }

        [Fact]
        public void KillCount_EachCreatureKilledCountsOnce_EvenWhenOthersFightOn()
        {
            using (var game = new Game().Launch())
            {
                // Power 1000 kills a creature with each hit (1000 damage), one at a time; the camps
                // attract pairs of mosquitos, so some fights go on after a kill.
                var run = new SavedRun { CompletedLoops = 3, Aoe = 0 };
                run.PathTypes[3] = run.PathTypes[6] = run.PathTypes[21] = "Camp";
                run.Continue(game);
                game.Tap("pauseBtn");
                game.WaitUntil(() => game.Text("loopLbl") == "Loop:5", "the next loop");
                var summary = Game.Saved("SaveSummary");
                Assert.True((int)summary.numberKilled > 0);
                Assert.Equal((int)summary.dmgDealt / 1000, (int)summary.numberKilled);
            }
        }

        [Fact]
        public void LostFight_EndsAsALossOnly_EvenWhenAreaDamageKilledTheLastListedCreature()
        {
            using (var game = new Game().Launch())
            {
                // At loop 15 the camp holds two mosquitos and one more creature. At 89% corruption
                // a mosquito has 1548 HP and any other creature at least 1565, so area damage of
                // 1550 kills only the mosquitos, and the survivor's first blow kills the hero. The
                // creatures' order is random: the case here is a mosquito listed last.
                for (int attempt = 0; ; attempt++)
                {
                    Assert.True(attempt < 20, "no fight listed a mosquito last");
                    var run = new SavedRun { CompletedLoops = 14, Health = 1, MaxHP = 1, Power = 0, Aoe = 1550 };
                    run.PathTypes[2] = "Camp";
                    run.Continue(game);
                    game.Tap("pauseBtn");
                    game.WaitUntil(() => game.Visible("summaryGrid") || game.LootBar().Any(), "the camp's fight");
                    if (!game.Visible("summaryGrid"))
                        continue;
                    Assert.Empty(game.LootBar());
                    Assert.DoesNotMatch("HP:0$", game.Text("mobFLbl"));
                    if (game.Source("mob3F") == "mosqDead.png")
                        break;
                }
            }
        }

        [Fact]
        public void Corruption_AtLoop15BelowTheTopBand_StrengthensTheCreaturesByItsShare()
        {
            using (var game = new Game().Launch())
            {
                // 14 of the 18 path tiles are corrupt, 78%: a vampire's Power factor rises from 0.5
                // to 1.28 and its Magic factor from 0.45 to 1.23, so at loop 15 it deals 76 + 32.
                var run = new SavedRun { CompletedLoops = 14 };
                run.PathTypes[2] = run.PathTypes[3] = run.PathTypes[4] = "Cave";
                run.Continue(game);
                Assert.Equal("78%", game.Text("corruptionVal"));
                game.Tap("pauseBtn");
                game.WaitUntil(() => game.Text("mobFStatsHeader") == "Vampire", "the vampire's fight");
                Assert.Contains("Damage: 108", game.Text("mobFStats"));
            }
        }

        [Fact]
        public void Summary_ALossShowsTheLostAlertAndTheSummary_AndCloseGoesToANewStartPage()
        {
            using (var game = new Game().Launch())
            {
                new SavedRun { CompletedLoops = 4, Health = 1, MaxHP = 1, Power = 0, Aoe = 0, UnlockedPerks = new[] { "Lucky" } }.Continue(game);
                game.Tap("pauseBtn");
                game.WaitUntil(() => game.Visible("summaryGrid"), "the summary");

                Assert.Contains("[alert] LOST: You have been defeated! [OK]", game.Printed);
                Assert.Equal("0", game.Text("playerHPVal"));
                Assert.Equal("4", game.Text("sumLoopsVal"));
                Assert.Equal("0", game.Text("sumKilledVal"));
                Assert.True(game.Stat("sumDmgDealtVal") >= 1);
                Assert.False(CrossSettings.Current.Contains("SaveVersion2"));
                Assert.Equal("Lucky", (string)Game.Saved("SavePerks")[0].Name);

                game.Tap("sumClose");
                Assert.Equal(typeof(StartPage), game.Page);
                Assert.False(game.Visible("contGame"));
            }
        }
    }
}
