/*
 * Holds the Explore page's settings, perk and ad logic. Stored booleans are read from application
 * properties into option fields and mirrored onto on/off button images. Perks go from a JSON list
 * saved under the "SavePerks" setting into UnlockedPerks, then into SelectedPerks (at most three),
 * chosen by hand or at random. The Spellcast perk is dropped from that selection once it is cast.
 * Rewarded-video handlers are attached in OnAppearing and detached in OnDisappearing, with
 * _shouldSetAdEvents keeping them from being attached twice; a reward closes the ad panel and
 * calls DropLoot.
 */
using Xamarin.Forms;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;
using Xamarin.Essentials;
using System.Threading.Tasks;
using Plugin.Settings;
using MarcTron.Plugin;
using static loopChamp.Helper.Artifacts;
using Plugin.InAppBilling;
using Plugin.SimpleAudioPlayer;
using System.Diagnostics;
using MarcTron.Plugin.CustomEventArgs;
using Newtonsoft.Json.Linq;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {


        #region Config Controls
        /// <summary>
        /// Each option is overwritten only when its key exists, so a missing key keeps the field's
        /// current value. Being async void, the caller goes on before the purchase check finishes,
        /// and nothing can await it.
        /// </summary>
        async void LoadConfig()
        {

            if (Application.Current.Properties.ContainsKey("_removeAds"))
            {
                removeAds = Convert.ToBoolean(Application.Current.Properties["_removeAds"]);
            }
            if (Application.Current.Properties.ContainsKey("_optionsPause"))
            {
                pauseAfterFight = Convert.ToBoolean(Application.Current.Properties["_optionsPause"]);
            }
            if (Application.Current.Properties.ContainsKey("_optionsTutorial"))
            {
                optionTutorial = Convert.ToBoolean(Application.Current.Properties["_optionsTutorial"]);
            }
            if (Application.Current.Properties.ContainsKey("_optionsWalkSpeed"))
            {
                optionSpeed = Convert.ToBoolean(Application.Current.Properties["_optionsWalkSpeed"]);
            }
            if (Application.Current.Properties.ContainsKey("_optionsMute"))
            {
                optionMute = Convert.ToBoolean(Application.Current.Properties["_optionsMute"]);
            }
            // Images are refreshed before the awaited purchase check, so the options panel is
            // right even if that check is slow.
            UpdateConfigImages();
            // Only asked when no stored flag already turned ads off; the awaited result then
            // replaces removeAds.
            if (!removeAds) { removeAds = await WasItemPurchased(); }
        }
        /// <summary>
        /// Maps each option flag to onBtn.png when true and offBtn.png when false.
        /// </summary>
        void UpdateConfigImages()
        {
            if (pauseAfterFight)
            {
                optionsPause.Source = "onBtn.png";
            }
            else
            {
                optionsPause.Source = "offBtn.png";
            }

            if (optionTutorial)
            {
                optionsTutorial.Source = "onBtn.png";
            }
            else
            {
                optionsTutorial.Source = "offBtn.png";
            }

            if (optionSpeed)
            {
                optionsWalkSpeed.Source = "onBtn.png";
            }
            else
            {
                optionsWalkSpeed.Source = "offBtn.png";
            }

            if (optionMute)
            {
                // Muting is applied here as well as shown, so loading a true mute flag silences
                // audio at once; a false flag only changes the image and does not unmute.
                MuteAll();
                optionsMute.Source = "onBtn.png";
            }
            else
            {
                optionsMute.Source = "offBtn.png";
            }
        }
        #endregion

        #region Actions
        private void closeFightClicked(object sender, EventArgs e)
        {
            closeFightFade();
        }

        /// <summary>
        /// Pauses play and outlines every tile with beings on it, so the player can pick a target
        /// before pressing the cast button.
        /// </summary>
        void CastSpell(object sender, EventArgs e)
        {
            PauseGame(true);
            lootDesc.Text = "Spell: Time Lord's Boon\r\nOnce per run remove all mobs from selected tile";
            lootDesc.IsVisible = true;
            HighlightOccupiedTiles(true);
            castButton.IsVisible = true;
        }

        void CastClicked(object sender, EventArgs e)
        {
            // Nothing happens until a tile has been selected; spellCastPathTile and
            // selectedImageTile are expected to point at that same tile.
            if (selectedTile != null)
            {
                castSp.Play();
                // Clears mobs only at the chosen tile's path coordinates.
                ClearMobImages(spellCastPathTile.pathX, spellCastPathTile.pathY);
                HighlightOccupiedTiles(false);
                selectedImageTile.BorderWidth = 0;
                lootDesc.Text = "";
                lootDesc.IsVisible = false;
                spellimgo.IsVisible = false;
                castButton.IsVisible = false;
                // Taking Spellcast out of SelectedPerks is what keeps the spell to one use per
                // run.
                var cast = SelectedPerks.Find(fp => fp.Name == "Spellcast");
                SelectedPerks.Remove(cast);
            }
        }
        /// <summary>
        /// Passing true gives each occupied tile's button a thin WhiteSmoke border (0.3); false
        /// sets the width back to 0. Tiles without beings are not touched.
        /// </summary>
        void HighlightOccupiedTiles(bool v)
        {
            foreach (var tile in _artifacts.PathTiles.Where(p => p.Beings.Count > 0))
            {
                // btnId must name an ImageButton on this page, or the cast fails.
                ImageButton pathButton = (ImageButton)FindByName(tile.btnId);
                pathButton.BorderColor = Color.WhiteSmoke;

                if (v) { pathButton.BorderWidth = .3; }

                else { pathButton.BorderWidth = 0; }
            }
        }
        /// <summary>
        /// Handles the first choice offered by TimeLordsPerks, whose ClassId holds the perk name or
        /// "none".
        /// </summary>
        private void perk1Clicked(object sender, EventArgs e)
        {
            // The catalogue is rebuilt before the lookup, so the name search runs against a
            // freshly populated list.
            _artifacts.Perks.Clear();
            _artifacts.PopulatePerks();
            // "none" is the OK button shown when no perk was offered; it adds nothing but still
            // saves the list and closes the grid.
            if (perk1Btn.ClassId != "none")
            {
                Perk newPerk;
                if (perk1Btn.ClassId == "Spellcast")
                {
                    // Spellcast is built directly instead of being looked up in the catalogue.
                    newPerk = new Spellcast().Create();
                }
                else
                {
                    newPerk = _artifacts.Perks.Find(p => p.Name == perk1Btn.ClassId);
                }

                UnlockedPerks.Add(newPerk);
            }
            // The whole unlocked list is stored as JSON under "SavePerks"; LoadPerks reads the
            // same key back.
            CrossSettings.Current.AddOrUpdateValue("SavePerks", JsonConvert.SerializeObject(UnlockedPerks));

            perkGrid.IsVisible = false;
        }

        /// <summary>
        /// No "none" check is made here because TimeLordsPerks hides this button whenever no second
        /// perk is given.
        /// </summary>
        private void perk2Clicked(object sender, EventArgs e)
        {
            _artifacts.Perks.Clear();
            _artifacts.PopulatePerks();
            var newPerk = _artifacts.Perks.Find(p => p.Name == perk2Btn.ClassId);
            UnlockedPerks.Add(newPerk);
            CrossSettings.Current.AddOrUpdateValue("SavePerks", JsonConvert.SerializeObject(UnlockedPerks));
            perkGrid.IsVisible = false;
        }
        /// <summary>
        /// Order of steps: build the button list, load saved perks, make sure Spellcast is in the
        /// catalogue if unlocked, copy control names from the catalogue, then write the count
        /// label.
        /// </summary>
        private void LoadPerks()
        {
            perksApplied = false;
            // The nine buttons are listed in a fixed order; FadePerks and AperkClose walk this
            // list.
            PerkButtons.Clear();
            PerkButtons.Add(perkStrideBtn);
            PerkButtons.Add(perkHasteBtn);
            PerkButtons.Add(perkDemoBtn);
            PerkButtons.Add(perkDWBtn);
            PerkButtons.Add(perkWardBtn);
            PerkButtons.Add(perkBalancedBtn);
            PerkButtons.Add(perkBloodBtn);
            PerkButtons.Add(perkLuckyBtn);
            PerkButtons.Add(perkUnkBtn);
            int countPerks;

            if (CrossSettings.Current.Contains("SavePerks"))
            {
                var perkKeys = CrossSettings.Current.GetValueOrDefault("SavePerks", "");
                // The saved JSON fully replaces the current list. Without the key, whatever
                // UnlockedPerks already holds is kept.
                UnlockedPerks = JsonConvert.DeserializeObject<List<Perk>>(perkKeys);
            }

            // With a debugger attached (see isDebugging), the saved list is thrown away and seven
            // named catalogue perks are unlocked.
            if (isDebug)
            {
                UnlockedPerks.Clear();
                Perk debugPerk = _artifacts.Perks.Find(p => p.Name == "Haste");
                UnlockedPerks.Add(debugPerk);
                debugPerk = _artifacts.Perks.Find(p => p.Name == "Dual Weild");
                UnlockedPerks.Add(debugPerk);
                debugPerk = _artifacts.Perks.Find(p => p.Name == "Demolition");
                UnlockedPerks.Add(debugPerk);
                debugPerk = _artifacts.Perks.Find(p => p.Name == "Warden");
                UnlockedPerks.Add(debugPerk);
                debugPerk = _artifacts.Perks.Find(p => p.Name == "Balanced");
                UnlockedPerks.Add(debugPerk);
                debugPerk = _artifacts.Perks.Find(p => p.Name == "Bloodthirst");
                UnlockedPerks.Add(debugPerk);
                debugPerk = _artifacts.Perks.Find(p => p.Name == "Lucky");
                UnlockedPerks.Add(debugPerk);
            }

            // Removes repeated entries by Perk equality before counting.
            UnlockedPerks = UnlockedPerks.Distinct().ToList();
            if (UnlockedPerks.Exists(pe => pe.Name == "Spellcast"))
            {
                // Adds Spellcast to the catalogue so the control lookup below can find it.
                if (!_artifacts.Perks.Exists(pe => pe.Name == "Spellcast"))
                {
                    Perk checkCast = new Spellcast().Create();
                    _artifacts.Perks.Add(checkCast);
                }
            }

            foreach (Perk p in UnlockedPerks)
            {
                var match = _artifacts.Perks.Find(i => i.Name == p.Name);
                // The control name always comes from the catalogue entry with the same Name, so
                // saved perks map to the current buttons.
                p.control = match.control;
            }
            // The total always counts Spellcast, whether or not it is in the catalogue yet. For
            // example, eight catalogue perks without Spellcast give a total of 9, and the same
            // nine after it is added also give 9.
            if (_artifacts.Perks.Exists(pe => pe.Name == "Spellcast"))
            {
                countPerks = _artifacts.Perks.Count;
            }
            else
            {
                countPerks = _artifacts.Perks.Count + 1;
            }

            // The "\\" literal is one backslash, so three unlocked perks out of 9 show as
            // "Perks:3\9".
            perksLbl.Text = "Perks:" + UnlockedPerks.Count.ToString() + "\\" + countPerks.ToString();
        }

        /// <summary>
        /// Shows the art of each unlocked perk on its button. The selection grid opens, and the
        /// earlier selection is cleared, only when a game is not being loaded.
        /// </summary>
        private void DisplayApplyPerks()
        {
            aperkText.Text = "Select up to three perks:";
            if (UnlockedPerks.Count > 0)
            {
                foreach (Perk p in UnlockedPerks)
                {
                    var img = (ImageButton)FindByName(p.control);
                    img.Source = p.imgSrc;
                }
                if (!loadGame)
                {
                    SelectedPerks.Clear();
                    assignperkGrid.IsVisible = true;
                    assignperkGrid.IsEnabled = true;
                    // Random pick is offered only when more than three perks are unlocked, since
                    // AperkRando draws three different perks.
                    if (UnlockedPerks.Count > 3)
                    {
                        aRandomPerk.IsVisible = true;
                    }
                    else
                    {
                        aRandomPerk.IsVisible = false;
                    }
                }



            }
        }

        /// <summary>
        /// Marks the buttons of already selected perks white, matching each button's ClassId
        /// against the perk's control name.
        /// </summary>
        private void SelectedPerkHighlight()
        {
            foreach (Perk p in SelectedPerks)
            {
                var btn = PerkButtons.Find(pb => pb.ClassId == p.control);
                if (btn != null)
                {
                    btn.BackgroundColor = Color.White;
                }
            }
        }
        /// <summary>
        /// Button background colour is the selection state: Transparent means not selected, White
        /// means selected. A fourth selection is ignored because the first branch needs fewer than
        /// three.
        /// </summary>
        private void AperkClicked(object sender, EventArgs e)
        {
            ImageButton btn = sender as ImageButton;

            Perk aPerk = UnlockedPerks.Find(i => i.control == btn.ClassId);
            if (btn.BackgroundColor == Color.Transparent && SelectedPerks.Count < 3)
            {
                btn.BackgroundColor = Color.White;
                // A button with no unlocked perk behind it goes back to Transparent and is never
                // added.
                if (aPerk == null)
                {
                    btn.BackgroundColor = Color.Transparent;
                    return;
                }
                SelectedPerks.Add(aPerk);
                // The new count decides the slot, so descriptions fill slots 1 to 3 in the order
                // perks were picked.
                if (SelectedPerks.Count == 1)
                {
                    aperkDesc.Text = "<span style='color:#DAA520'>" + aPerk.Name + "</span>" + ":\r\n" + aPerk.Desc;
                    aperkDesc.TextType = TextType.Html;
                }
                if (SelectedPerks.Count == 2)
                {
                    aperkDesc2.Text = "<span style='color:#DAA520'>" + aPerk.Name + "</span>" + ":\r\n" + aPerk.Desc;
                    aperkDesc2.TextType = TextType.Html;
                }
                if (SelectedPerks.Count == 3)
                {
                    aperkDesc3.Text = "<span style='color:#DAA520'>" + aPerk.Name + "</span>" + ":\r\n" + aPerk.Desc;
                    aperkDesc3.TextType = TextType.Html;
                }
            }
            else if (btn.BackgroundColor == Color.White)
            {
                btn.BackgroundColor = Color.Transparent;
                // Removing a perk moves the later descriptions up. With A, B and C selected,
                // dropping A leaves slot 1 = B, slot 2 = C and slot 3 empty.
                if (aPerk != null) { SelectedPerks.Remove(aPerk);

                    // The slot is found by matching the perk name inside the description text.
                    if (aperkDesc.Text.Contains(aPerk.Name))
                    {
                        aperkDesc.Text = aperkDesc2.Text;
                        aperkDesc2.Text = aperkDesc3.Text;
                        aperkDesc3.Text = null;
                    }
                    else if (aperkDesc2.Text.Contains(aPerk.Name))
                    {
                        aperkDesc2.Text = aperkDesc3.Text;
                        aperkDesc3.Text = null;
                    }
                    else if (aperkDesc3.Text.Contains(aPerk.Name))
                    {
                        aperkDesc3.Text = null;
                    }
                }
            }
        }

        /// <summary>
        /// Closes the selection grid and makes every perk button visible again, undoing what
        /// FadePerks did.
        /// </summary>
        private void AperkClose(object sender, EventArgs e)
        {
            assignperkGrid.IsVisible = false;
            assignperkGrid.IsEnabled = false;
            foreach (var pb in PerkButtons)
            {
                pb.IsVisible = true;
            }
        }
        /// <summary>
        /// Picks three different unlocked perks at random and selects them through the same click
        /// path a player would use.
        /// </summary>
        private void AperkRando(object sender, EventArgs e)
        {
            Random rand = new Random();
            int randomIndex;
            List<Perk> randomPerks = new List<Perk>();
            if (SelectedPerks.Count > 0)
            {
                // Goes over a copy because AperkClicked removes each perk from SelectedPerks.
                // Deselecting first sets the buttons back to Transparent, so they can be selected
                // again.
                foreach (Perk sp in new List<Perk>(SelectedPerks))
                {
                    var spBtn = (ImageButton)this.FindByName(sp.control);
                    AperkClicked(spBtn, e);
                }
            }

            SelectedPerks.Clear();
            randomPerks.Clear();
            do
            {
                // Draws until three different perks are collected; repeated draws are skipped by
                // the Contains check.
                randomIndex = rand.Next(0, UnlockedPerks.Count);
                if (!randomPerks.Contains(UnlockedPerks[randomIndex]))
                {
                    randomPerks.Add(UnlockedPerks[randomIndex]);
                }
            } while (randomPerks.Count < 3);
            // FadePerks is not awaited, so the random button is hidden while the fades are still
            // running.
            FadePerks(randomPerks, e);
            aRandomPerk.IsVisible = false;
        }

        /// <summary>
        /// Fades each button not among the chosen perks one after another, then clicks each chosen
        /// button through AperkClicked so it turns white and its description is filled.
        /// </summary>
        async Task FadePerks(List<Perk> randoPerks, EventArgs e)
        {
            foreach (ImageButton pb in PerkButtons)
            {
                if (!randoPerks.Exists(sp => sp.control == pb.ClassId))
                {
                    await FadeImage(pb);
                }
            }

            foreach (Perk sp in randoPerks)
            {
                var spBtn = (ImageButton)this.FindByName(sp.control);
                AperkClicked(spBtn, e);
            }

        }
        /// <summary>
        /// Opens the perk grid as a read-only view: buttons are disabled, and the description slots
        /// are filled from SelectedPerks in order.
        /// </summary>
        private void ShowPerks(object sender, EventArgs e)
        {
            foreach (ImageButton pb in PerkButtons)
            {
                pb.IsEnabled = false;
            }
            if (SelectedPerks.Count > 0)
            {
                aperkDesc.Text = "<span style='color:#DAA520'>" + SelectedPerks[0].Name + "</span>" + ":\r\n" + SelectedPerks[0].Desc;

                aperkDesc.TextType = TextType.Html;
            }
            if (SelectedPerks.Count > 1)
            {
                aperkDesc2.Text = "<span style='color:#DAA520'>" + SelectedPerks[1].Name + "</span>" + ":\r\n" + SelectedPerks[1].Desc;
                aperkDesc2.TextType = TextType.Html;
            }
            if (SelectedPerks.Count > 2)
            {
                aperkDesc3.Text = "<span style='color:#DAA520'>" + SelectedPerks[2].Name + "</span>" + ":\r\n" + SelectedPerks[2].Desc;
                aperkDesc3.TextType = TextType.Html;
            }
            aperkText.Text = "Selected Perks are highlighted:";
            assignperkGrid.IsVisible = true;
            assignperkGrid.IsEnabled = true;
            aperkDesc.IsVisible = true;
            aperkDesc2.IsVisible = true;
            aperkDesc3.IsVisible = true;
            aRandomPerk.IsVisible = false;
        }

        /// <summary>
        /// Each click toggles the stats help label. Opening it first closes the loot and equipment
        /// detail panels and clears the loot selection, so only one panel shows at a time.
        /// </summary>
        void StatsClicked(object sender, EventArgs e)
        {
            statsExplained.Text =
                "<span style='color:#ccc4d4'>Max HP</span>: Maximum Health.<br>"
                + "<span style='color:#cc0033'>Power</span>: Damage to deal.<br>"
                + "<span style='color:#bfbfbf'>Defense</span>: Damage defended. <i>Can't reduce damage less than 1.</i><br>"
                + "<span style='color:#7c00ac'>AOE</span>: Area of Effect. Damage dealt to all foes. Can't be avoided or defended.<br>"
                + "<span style='color:#bfbfbf'>Avoid</span>: % chance to avoid all Power damage.<br>"
                + "<span style='color:#32cd32'>Life Gain</span>: % of damage converted to health.<br>"
                + "<span style='color:#3264a8'>Magic</span>: Most creatures can't avoid or defend against this type of damage.<br>"
                + "<span style='color:#d944db'>Magic Shields</span>: Each shield reduces the next magic attack by 25%."
                ;
            statsExplained.TextType = TextType.Html;
            if (statsExplained.IsVisible)
            {
                statsExplained.IsVisible = false;
            }
            else
            {
                UnselectPreviousLoot("9x9x9x9");
                LootDetailShow(false);
                EquipDetailShow(false);
                statsExplained.IsVisible = true;
            }
        }

        /// <summary>
        /// Hides the summary and shows StartPage modally on top of this page.
        /// </summary>
        async void SummaryClosed(object sender, EventArgs e)
        {
            summaryGrid.IsVisible = false;
            await Navigation.PushModalAsync(new StartPage());
        }
        
        #endregion

        #region Lifecycle events
        /// <summary>
        /// SetEvents runs before the rewarded video is requested, so the load and reward events
        /// reach this page.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();
            SetEvents();
            LoadRewardAdVideo();

        }

        /// <summary>
        /// On iOS the ad handlers stay attached while a rewarded video is playing, so the reward
        /// callback can still reach this page while it is hidden. On Android they are always
        /// detached.
        /// </summary>
        protected override void OnDisappearing()
        {
            base.OnDisappearing();

            if (Device.RuntimePlatform == Device.iOS && !rewardAdIsPlaying)
            {
                DisableEvents();
            }
            if (Device.RuntimePlatform == Device.Android)
            {
                DisableEvents();
            }

        }

        /// <summary>
        /// Returning true consumes the hardware back press, so it never leaves this page.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
        #endregion

        #region Ad Actions

        /// <summary>
        /// Only sets isDebug to true; nothing here sets it back to false.
        /// </summary>
        public void isDebugging()
        {
            if (System.Diagnostics.Debugger.IsAttached)
            {
                isDebug = true;
            }
        }

        /// <summary>
        /// Fade and full turn run together; the text appears once the longer one-second fade has
        /// finished.
        /// </summary>
        async Task TimeLordsIntro()
        {
            await Task.WhenAll(
                adImage.FadeTo(1.0, 1000),
                adImage.RotateTo(360, 800, Easing.Linear)
                );
            adText.IsVisible = true;
        }
        /// <summary>
        /// Each offered perk's Name goes into its button's ClassId, and perk1Clicked and
        /// perk2Clicked look it up there. A null first perk becomes an OK button marked "none", and
        /// a null second perk hides its button and text.
        /// </summary>
        async Task TimeLordsPerks(Perk perk1, Perk perk2)
        {
            perkGrid.IsVisible = true;
            await Task.WhenAll(
                perkImage.FadeTo(1.0, 1000),
                perkImage.RotateTo(360, 800, Easing.Linear)
                );
            if (perk1 == null)
            {
                perkText.Text = "You have garnered the attention of the Time Lords. No further perks availble a this time.";
                perk1Btn.Source = "perkNone.png";
                perk1Btn.IsVisible = true;
                perk1Text.Text = "OK";
                perk1Text.IsVisible = true;
                perk1Btn.ClassId = "none";
            }
            else
            {
                perk1Btn.Source = perk1.imgSrc;
                perk1Text.Text = perk1.Desc;
                perk1Text.IsVisible = true;
                perk1Btn.ClassId = perk1.Name;
            }
            if (perk2 == null)
            {
                perk2Btn.IsVisible = false;
                perk2Text.IsVisible = false;
            }
            else
            {
                perk2Btn.Source = perk2.imgSrc;
                perk2Text.Text = perk2.Desc;
                perk2Text.IsVisible = true;
                perk2Btn.ClassId = perk2.Name;
            }
        }

        /// <summary>
        /// Runs only after a reward has been granted; it reverses the intro animation, then hides
        /// and disables the ad panel.
        /// </summary>
        async Task ReleaseTimeLords()
        {
            if (videoAdRewarded)
            {
                await Task.WhenAll(
                    adImage.FadeTo(0.0, 1000),
                    adImage.RotateTo(0, 800, Easing.Linear)
                    );
                adsGrid.IsVisible = false;
                adsGrid.IsEnabled = false;
                adText.IsVisible = false;
            }

        }
        async Task WatchAdClickedAsync()
        {
            await PlayRewarded();
        }
        /// <summary>
        /// Declining just closes the ad panel; no reward flags change.
        /// </summary>
        void RefuseAdClicked(object sender, EventArgs e)
        {
            adsGrid.IsVisible = false;
            adsGrid.IsEnabled = false;
            adText.IsVisible = false;
        }

        /// <summary>
        /// rewardAdIsPlaying is set before the video is shown, so OnDisappearing on iOS keeps the
        /// handlers attached while it plays.
        /// </summary>
        async Task PlayRewarded()
        {
            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                rewardAdIsPlaying = true;
                CrossMTAdmob.Current.ShowRewardedVideo();
            }
            else
            {
                await DisplayAlert("No Internet", "An internet connection is required", "OK");
            }
        }

        /// <summary>
        /// Schedule by loop count: loops 3, 6 and 12 always qualify, loops 9 and 15 only when no
        /// rewarded video is loaded, and every multiple of 3 above 15 qualifies. For example, 18
        /// qualifies and 16 does not.
        /// </summary>
        void LoadAndPlayInterstitial()
        {
            bool playAd = false;
            if (loopCount == 3) { playAd = true; }
            if (loopCount == 6) { playAd = true; }
            if (loopCount == 9 && !videoAdIsLoaded) { playAd = true; }
            if (loopCount == 12) { playAd = true; }
            if (loopCount == 15 && !videoAdIsLoaded) { playAd = true; }
            if (loopCount > 15 && (loopCount % 3) == 0) { playAd = true; }
            // When ads are removed, nothing is loaded or shown, whatever the schedule says.
            if (!removeAds)
            {


                // An interstitial is requested only when none is loaded; the unit id depends on
                // test-device setup and platform.
                if (!CrossMTAdmob.Current.IsInterstitialLoaded())
                {
                    //load placeholder interstitial
                    if (CrossMTAdmob.Current.TestDevices.Contains("YOUR_TEST_DEVICE_ID"))
                    {
                        CrossMTAdmob.Current.LoadInterstitial("ca-app-pub-3940256099942544/1033173712");
                    }
                    else
                    {
                        if (Device.RuntimePlatform == Device.Android)
                        {
                            CrossMTAdmob.Current.LoadInterstitial("YOUR_ANDROID_INTERSTITIAL_AD_UNIT_ID");
                        }
                        if (Device.RuntimePlatform == Device.iOS)
                        {
                            CrossMTAdmob.Current.LoadInterstitial("YOUR_IOS_INTERSTITIAL_AD_UNIT_ID");
                        }
                    }
                }
                // Checked again after a load request, and shown only when the loop count
                // qualified. The game is paused first.
                if (CrossMTAdmob.Current.IsInterstitialLoaded())
                {
                    //ad is ready, play it
                    if (playAd)
                    {
                        PauseGame(true);
                        CrossMTAdmob.Current.ShowInterstitial();
                    }

                }
            }
        }
        #endregion

        #region Monetization Events

        /// <summary>
        /// The flag makes repeated OnAppearing calls attach each handler only once; DisableEvents
        /// sets it again.
        /// </summary>
        void SetEvents()
        {
            if (_shouldSetAdEvents)
            {
                _shouldSetAdEvents = false;
                CrossMTAdmob.Current.OnRewarded += Current_OnRewarded;
                CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad += Current_OnRewardedVideoAdFailedToLoad;
                CrossMTAdmob.Current.OnRewardedVideoAdLoaded += Current_OnRewardedVideoAdLoaded;
                CrossMTAdmob.Current.OnRewardedVideoAdCompleted += Current_OnRewardedVideoAdCompleted;
                CrossMTAdmob.Current.OnRewardedVideoStarted += Current_OnRewardedVideoStarted;
            }
        }

        private void Current_OnRewardedVideoStarted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Asks for a rewarded video only when none is loaded. The test-device branch runs without
        /// a network check; the others need internet access.
        /// </summary>
        void LoadRewardAdVideo()
        {
            if (!CrossMTAdmob.Current.IsRewardedVideoLoaded())
            {
                NetworkAccess accessType = Connectivity.NetworkAccess;

                //load placeholder rewarded
                if (CrossMTAdmob.Current.TestDevices.Contains("YOUR_TEST_DEVICE_ID"))
                {
                    CrossMTAdmob.Current.LoadRewardedVideo("ca-app-pub-3940256099942544/5224354917");
                }
                else if (accessType == NetworkAccess.Internet)
                {
                    if (Device.RuntimePlatform == Device.Android)
                    {
                        CrossMTAdmob.Current.LoadRewardedVideo("YOUR_ANDROID_REWARDED_AD_UNIT_ID");
                    }
                    if (Device.RuntimePlatform == Device.iOS)
                    {
                        CrossMTAdmob.Current.LoadRewardedVideo("YOUR_IOS_REWARDED_AD_UNIT_ID");
                    }
                }
                // Reset only when a new video is requested; an already loaded video leaves the
                // flag as it is.
                rewardAdIsPlaying = false;
            }
        }

        /// <summary>
        /// A granted reward clears the loaded and playing flags, starts the closing animation
        /// without waiting for it, and calls DropLoot.
        /// </summary>
        void Current_OnRewarded(object sender, MTEventArgs e)
        {
            videoAdRewarded = true;
            videoAdIsLoaded = false;
            rewardAdIsPlaying = false;
            ReleaseTimeLords();
            DropLoot();
        }
        /// <summary>
        /// Clearing the playing flag lets OnDisappearing on iOS detach handlers again.
        /// </summary>
        void Current_OnRewardedVideoAdCompleted(object sender, EventArgs e)
        {
            rewardAdIsPlaying = false;
        }

        /// <summary>
        /// A failed load clears both flags, so LoadAndPlayInterstitial treats loops 9 and 15 as
        /// qualifying.
        /// </summary>
        void Current_OnRewardedVideoAdFailedToLoad(object sender, MTEventArgs e)
        {
            videoAdIsLoaded = false;
            rewardAdIsPlaying = false;
        }

        /// <summary>
        /// A loaded video makes LoadAndPlayInterstitial skip its loop 9 and loop 15 interstitials.
        /// </summary>
        void Current_OnRewardedVideoAdLoaded(object sender, EventArgs e)
        {
            videoAdIsLoaded = true;
        }
        void DisableEvents()
        {
            // The flag lets SetEvents add all five handlers again.
            _shouldSetAdEvents = true;
            CrossMTAdmob.Current.OnRewardedVideoStarted -= Current_OnRewardedVideoStarted;
            CrossMTAdmob.Current.OnRewardedVideoAdLoaded -= Current_OnRewardedVideoAdLoaded;
            CrossMTAdmob.Current.OnRewardedVideoAdFailedToLoad -= Current_OnRewardedVideoAdFailedToLoad;
            CrossMTAdmob.Current.OnRewarded -= Current_OnRewarded;
            CrossMTAdmob.Current.OnRewardedVideoAdCompleted -= Current_OnRewardedVideoAdCompleted;
        }

        #endregion
        #region AdButtons

        /// <summary>
        /// Starts the rewarded video without waiting for it; the result comes back through
        /// Current_OnRewarded.
        /// </summary>
        void WatchAdClicked(object sender, EventArgs e)
        {
            WatchAdClickedAsync();
        }

        #endregion
    }
}
