/*
 * Exercises the start screen: the version label, when Continue and the news panel appear, paging
 * through the news notes, the credits page and the two outside links. Each test launches a fresh
 * game and disposes of it when it ends.
 */
using loopChamp.Views;
using Plugin.Settings;
using Xunit;

namespace loopChamp.Tests
{
    public class StartPageTests
    {
        [Fact]
        public void Launch_ShowsVersion_ContinueOnlyWithSave_NewsOnFirstLaunchOfBuild()
        {
            using (var game = new Game().Launch())
            {
                Assert.Equal(typeof(StartPage), game.Page);
                Assert.Equal("v1.3", game.Text("vNumber"));
                Assert.True(game.Visible("openingNotification"));
                Assert.False(game.Visible("contGame"));
                Assert.False(game.Visible("contGameLbl"));

                // Any save, even an empty run, is enough to show Continue; the relaunch is also a
                // second launch of the same build, so the news panel stays closed.
                new SavedRun().Write();
                game.Relaunch();
                Assert.False(game.Visible("openingNotification"));
                Assert.True(game.Visible("contGame"));
                Assert.True(game.Visible("contGameLbl"));
            }
        }

        [Fact]
        public void News_PagesThroughThreeNotes_ThenCloses_AndReopensAtTheFirst()
        {
            using (var game = new Game().Launch())
            {
                string first = game.Text("notifText");
                Assert.StartsWith("v1.3", first);
                // Each close tap moves to the next note, and the tap on the third note closes the
                // panel.
                game.Tap("notiClose");
                Assert.Contains("Apothecary", game.Text("notifText"));
                game.Tap("notiClose");
                Assert.Contains("remove-ads", game.Text("notifText"));
                game.Tap("notiClose");
                Assert.False(game.Visible("openingNotification"));

                // Reopening from the news button starts again at the first note rather than where
                // paging stopped.
                game.Tap("news");
                Assert.True(game.Visible("openingNotification"));
                Assert.Equal(first, game.Text("notifText"));
                game.Tap("notiClose");
                Assert.Contains("Apothecary", game.Text("notifText"));
            }
        }

        [Fact]
        public void Credits_OpensBackers_AndCloseGoesBack()
        {
            using (var game = new Game().Launch())
            {
                // The credits button moves to the backers page, and its close button returns to
                // the start page.
                game.Tap("credits");
                Assert.Equal(typeof(Backers), game.Page);
                Assert.Equal("Tomas Rell", game.Text("backerTomas"));
                game.Tap("closeBackers");
                Assert.Equal(typeof(StartPage), game.Page);
            }
        }

        [Fact]
        public void Links_OpenHowToPlayAndDiscordInTheBrowser()
        {
            using (var game = new Game().Launch())
            {
                // Neither tap leaves the app; each hands its address to the browser, which the
                // harness records in the printed lines checked below.
                game.Tap("tutorial");
                game.Tap("discord");
                Assert.Contains("[browser] opening https://www.symevik.com/basics", game.Printed);
                Assert.Contains("[browser] opening https://discord.gg/", game.Printed);
            }
        }
    }
}
