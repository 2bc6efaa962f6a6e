using System.Linq;
using loopChamp.Views;
using Plugin.InAppBilling;
using Xunit;

namespace loopChamp.Tests
{
    public class AdTests
    {
        [Fact]
        public void Ads_InterstitialsPlayOnTheirLoops_AndTheLoop9VideoRewardsOneLegendaryItem()
        {
            using (var game = new Game().Launch())
            {
                // Five completed loops put the run on loop 6, where an interstitial is expected.
                new SavedRun { CompletedLoops = 5 }.Continue(game);
                Assert.Equal("Loop:6", game.Text("loopLbl"));
                Assert.Contains("[ads] interstitial showed", game.Printed);
                Assert.True(game.Paused);

                new SavedRun { CompletedLoops = 7 }.Continue(game);
                Assert.Equal("Loop:8", game.Text("loopLbl"));
                Assert.False(game.Visible("adsGrid"));
                // After pauseBtn is tapped the run plays on, and the wait ends when the offer grid
                // shows on loop 9.
                game.Tap("pauseBtn");
                game.WaitUntil(() => game.Visible("adsGrid"), "the Time Lords' offer");
                Assert.Equal("Loop:9", game.Text("loopLbl"));
                Assert.True(game.Visible("adText"));
                Assert.True(game.Paused);
                Assert.DoesNotContain(game.LootBar(), l => l.Contains("_legendary"));

                game.Tap("watchAdBtn");
                Assert.Contains("[ads] rewarded video showed", game.Printed);
                Assert.False(game.Visible("adsGrid"));
                Assert.Single(game.LootBar(), l => l.EndsWith("_legendary.png"));
                Assert.Contains("Legendary", game.Text("lootDesc"));
            }
        }

        [Fact]
        public void RemoveAds_TheStoreAnswersUnpaid_AndOnceATestMarksItPaidTheAdsAreRemovedAndTheFlagStored()
        {
            using (var game = new Game().Launch())
            {
                game.Tap("newGame");
                game.WaitUntil(() => game.Page == typeof(Explore), "the board opens");
                game.Tap("optionsBtn");
                game.Tap("removeAdsBtn");
                game.WaitUntil(() => game.Printed.Contains("[alert] Issue: There was an error with the purchase. [OK]"), "the store's answer");

                try
                {
                    CrossInAppBilling.SetOwned("hl_removeads", true);
                    game.Tap("removeAdsBtn");
                    game.WaitUntil(() => game.Printed.Contains("[alert] Unlocked: Ads have been removed! [OK]"), "the store's answer");
                    game.Tap("optionsClose");
                }
                finally
                {
                    // SetOwned changes a store shared by the whole test process, so the finally
                    // puts it back even when a step fails.
                    CrossInAppBilling.SetOwned("hl_removeads", false);
                }

                // Loop 6 would show an interstitial, so its absence from Printed and the hidden
                // removeAdsBtn show that the purchase took effect.
                new SavedRun { CompletedLoops = 5 }.Continue(game);
                Assert.Equal("Loop:6", game.Text("loopLbl"));
                Assert.DoesNotContain("[ads] interstitial showed", game.Printed);
                game.Tap("optionsBtn");
                Assert.False(game.Visible("removeAdsBtn"));
            }
        }
    }
}
