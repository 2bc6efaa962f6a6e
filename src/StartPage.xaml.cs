/*
 * Drives the game's start screen: the constructor loads a click sound from an embedded resource,
 * checks for a saved game in the settings store, styles the menu labels and decides whether to
 * show the update notification. The click handlers play that sound, move the cursor image to the
 * chosen menu row and then start a new game, continue, open a web page or open a modal page.
 * Starting a new game first deletes every saved key. The notification panel pages through several
 * messages, using the close button's StyleId as its page counter.
 */
using System;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SimpleAudioPlayer;
using Xamarin.Essentials;
using System.Diagnostics;
using Plugin.Settings;

namespace loopChamp
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : ContentPage
    {
        /// <summary>
        /// Set once in the constructor from whether the "SaveVersion2" key exists; startGameClicked
        /// reads it to decide whether saved keys need deleting.
        /// </summary>
        bool saveExists;
        int saveVersion;
        bool hideNotes;
        /// <summary>
        /// Captured before notiClose_Clicked overwrites notifText, so newsClicked can bring back
        /// the first message.
        /// </summary>
        string origNotifText;
        ISimpleAudioPlayer startPageAudio = CrossSimpleAudioPlayer.Current;

        public StartPage()
        {
            InitializeComponent();

            VersionTracking.Track();

            startPageAudio = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            // GetStreamFromFile prefixes "loopChamp.", so this reads the embedded resource
            // "loopChamp.Audio.Start.mp3" from App's assembly.
            startPageAudio.Load(GetStreamFromFile("Audio.Start.mp3"));


            // Figure out if save exists
            saveExists = CrossSettings.Current.Contains("SaveVersion2");

            newGameLbl.FontFamily = "Pixel";
            newGameLbl.TextColor = Color.FromHex("EFD69C");
            contGameLbl.FontFamily = "Pixel";
            contGameLbl.TextColor = Color.FromHex("EFD69C");
            tutorialLbl.FontFamily = "Pixel";
            tutorialLbl.TextColor = Color.FromHex("EFD69C");
            copyRight.FontFamily = "Pixel";
            copyRight.TextColor = Color.FromHex("EFD69C");

            // With no save, the continue button is hidden and the cursor goes to row 2, the
            // new-game row; with a save it goes to row 3, the continue row.
            ToggleContinueGame(saveExists);

            string currentVersion = VersionTracking.CurrentVersion;
            vNumber.Text = "v" + currentVersion;

            // Check if version has been updated, show notification of items to note.
            origNotifText = notifText.Text;
            // The notice appears on the first launch of each new build, and on every launch while
            // a debugger is attached.
            if (VersionTracking.IsFirstLaunchForCurrentBuild || Debugger.IsAttached)
            { openingNotification.IsVisible = true; }
            else { openingNotification.IsVisible = false; }

        }

        private void ToggleContinueGame(bool v)
        {
            contGame.IsEnabled = v;
            contGame.IsVisible = v;

            contGameLbl.IsEnabled = v;
            contGameLbl.IsVisible = v;

            // Reset cursor
            var cursManRef = (Image)FindByName("cursorMan");
            // Rows match the click handlers: 2 is new game, 3 is continue and 4 is tutorial.
            if (v) { Grid.SetRow(cursManRef, 3); }
            else { Grid.SetRow(cursManRef, 2); }

        }

        // Start new game
        void startGameClicked(object sender, EventArgs e)
        {

            startPageAudio.Play();

            if (saveExists)
            {
                // Clear hero if one exists
                CrossSettings.Current.Remove("SaveLoopCount");
                CrossSettings.Current.Remove("SavePlayer");
                CrossSettings.Current.Remove("SaveEquipment");
                CrossSettings.Current.Remove("SaveSummary");
                CrossSettings.Current.Remove("SaveLootBar");
                CrossSettings.Current.Remove("SaveArtifacts");
                CrossSettings.Current.Remove("SaveVersion2");
                CrossSettings.Current.Remove("SaveSelPerks");
                CrossSettings.Current.Remove("SaveModifier");
            }

            var cursManRef = (Image)FindByName("cursorMan");
            Grid.SetRow(cursManRef, 2);
            StartGame();

        }

        void contClicked(object sender, EventArgs e)
        {

            startPageAudio.Play();

            var cursManRef = (Image)FindByName("cursorMan");
            Grid.SetRow(cursManRef, 3);

            StartGame();
        }

        void tutorialClicked(object sender, EventArgs e)
        {
            startPageAudio.Play();

            var cursManRef = (Image)FindByName("cursorMan");
            Grid.SetRow(cursManRef, 4);
            // The call is not awaited, so the handler returns at once while the page opens outside
            // the app.
            Launcher.OpenAsync("https://www.symevik.com/basics");

        }

        async void StartGame()
        {

            loading.IsVisible = true;
            loading.FontFamily = "Pixel";
            loading.Text = "PREPARING LOOP";

            // The grid and overlay are hidden only after the modal push finishes, so "PREPARING
            // LOOP" stays on screen while Explore is built and shown.
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Navigation.PushModalAsync(new loopChamp.Views.Explore());
                startScreenGrid.IsVisible = false;
                loading.IsVisible = false;

            });

        }

        async Task StopAudio()
        {
            do
            {
                if (!startPageAudio.IsPlaying)
                {
                    startPageAudio.Stop();
                    startPageAudio.Dispose();
                }
            }
            while (startPageAudio.IsPlaying);

        }

        private Stream GetStreamFromFile(string v)
        {
            return typeof(App).GetTypeInfo().Assembly.GetManifestResourceStream("loopChamp." + v);

        }

        private void notiClose_Clicked(object sender, EventArgs e)
        {
            // StyleId acts as a page counter: "1" shows the second message, "2" shows the third,
            // and any other value closes the panel. For example, after newsClicked sets "1", two
            // taps show the two later messages and the third tap hides the panel.
            if (notiClose.StyleId == "1")
            {
                notifText.Text = "New Apothecary tile grants a magic shield reducing the next magic attack by 40%. Each swamp increases reduction by 3%.";
                notiClose.StyleId = "2";
            }
            else if (notiClose.StyleId == "2")
            {
                notifText.Text = "Support continued development by purchasing remove-ads or simply interacting with ads.";
                notiClose.StyleId = "3";
            }
            else
            {
                openingNotification.IsVisible = false;
                openingNotification.IsEnabled = false;
            }


        }

        private void ksClicked(object sender, EventArgs e)
        {

            startPageAudio.Play();

            // Opened in the system browser through Launcher; the task is not awaited.
            Launcher.OpenAsync("https://www.kickstarter.com/projects/creator/hero-loop-mobile");
        }

        private void discordClicked(object sender, EventArgs e)
        {

            startPageAudio.Play();

            Launcher.OpenAsync("https://discord.gg/INVITE_CODE");
        }

        private void creditsClicked(object sender, EventArgs e)
        {
         	// Opens the Backers page modally on top of the start screen.
         	Navigation.PushModalAsync(new loopChamp.Views.Backers());
        }

        private void newsClicked(object sender, EventArgs e)
        {
            // Resets both the text and the counter, so the message sequence replays from the
            // beginning.
            notifText.Text = origNotifText;
            notiClose.StyleId = "1";
            openingNotification.IsVisible=true;
            openingNotification.IsEnabled=true;
        }
    }
}
