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
