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
                game.Tap("newGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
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
