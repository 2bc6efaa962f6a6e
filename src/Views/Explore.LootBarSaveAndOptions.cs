/*
 * Manages the Explore page's loot bar, saving and loading a run, the end-of-run summary, pausing,
 * the tutorial steps and the options panel. Loot flows from GrabRandomLoot, which picks entries
 * from allItems, into PopulateLootBar, which shifts older loot out with FindLootToRemove and
 * renumbers it with ReseedLootContainer so that lootBarContainer and LootBarImages stay matched by
 * position. SaveGame writes the run state as JSON under fixed CrossSettings keys, LoadSaveGame
 * reads the same keys back and redraws the grid, equipment and loot bar, and EndGame clears them
 * all but the unlocked perks. Tutorial progress lives in tutCloseBtn.ClassId: TutCloseClicked
 * advances it, and GrabRandomLoot and TutorialLoot read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Plugin.SimpleAudioPlayer;
using Newtonsoft.Json;
using Plugin.Settings;
using static loopChamp.Helper;
using Xamarin.Essentials;
using Item = loopChamp.Helper.Artifacts.Item;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {       
        /// <summary>
        /// Returns numberOfLootItems drops, each the result of Clone on a catalogue entry in
        /// allItems. PopulateLootBar later writes imageButtonId onto each returned object. A count
        /// of zero gives an empty list.
        /// </summary>
        private List<Artifacts.Item> GrabRandomLoot(int numberOfLootItems)
        {
            List <Artifacts.Item> lootToDrop = new List<Artifacts.Item>();
            Artifacts.Item loot;
            Random random = new Random();
            int randLootItem = 0;
            int tutIndex = 0;
            // After the first loop, and when no video ad reward is pending, any catalogue entry
            // can drop, tiles included. Otherwise the other branch draws with a narrower bound.
            if (loopCount > 1 && videoAdRewarded == false)
            {
                //get random items
                for (int i = 0; i < numberOfLootItems; i++)
                {

                    // Tutorial step "2" replaces only the first drop with the Camp item. It then
                    // forces a pause, disables the pause button so the player cannot resume, and
                    // shows the tutorial panel. allItems must contain an item named Camp, because
                    // FindIndex returns -1 otherwise.
                    if (tutCloseBtn.ClassId == "2" && i == 0)
                    {
                        tutIndex = allItems.FindIndex(x => x.name == "Camp");

                        loot = (Item)allItems[tutIndex].Clone();


                        lootToDrop.Add(loot);
                        PauseGame(true);
                        pauseBtn.IsEnabled = false;
                        ShowTutorial(true);
                    }
                    else
                    {
                        // random.Next has an exclusive upper bound, so each index lies from 0 to
                        // allItems.Count - 1.
                        randLootItem = random.Next(0, allItems.Count());

                        loot = (Item)allItems[randLootItem].Clone();


                        lootToDrop.Add(loot);
                    }
                }
                return lootToDrop;

            }
            else
            {
                for (int i = 0; i < numberOfLootItems; i++)
                {
                    // The upper bound is the number of entries whose slot is not Tile, eTile or
                    // Demo, but the index is applied to the full allItems list. Only the first
                    // that many entries of the list can be drawn.
                    randLootItem = random.Next(0, allItems.Where(item => (item.slot != "Tile") && (item.slot != "eTile") && (item.slot != "Demo")).Count());

                    loot = (Item)allItems[randLootItem].Clone();


                    lootToDrop.Add(loot);
                }
                return lootToDrop;
            }
        }
        /// <summary>
        /// Shows or hides the tutorial close button, its backdrop and its text together.
        /// </summary>
        private void ShowTutorial(bool v)
        {
            tutCloseBtn.IsVisible = v;
            tutBack.IsVisible = v;
            tutLootLbl.IsVisible = v;
            tutCloseBtn.IsVisible = v;
            
        }

        /// <summary>
        /// Appends lootDrops to the right end of the loot bar and pushes the oldest loot off the
        /// left end when there is not enough room. A slot counts as filled when its StyleId is
        /// non-null. Example: with 5 buttons, 4 filled and 3 drops, 1 slot is empty, so 2 are
        /// removed. The images shift left by 2, the first 2 container entries are dropped and the
        /// rest renumbered, and j becomes 2, so the drops land on buttons 2, 3 and 4. lootDrops
        /// must be no longer than LootBarImages, or j + i runs past the end.
        /// </summary>
        private void PopulateLootBar(List<Artifacts.Item> lootDrops)
        {
            // Clears any selection first, because the buttons are about to change contents
            // underneath it.
            UnselectPreviousLoot("9x9x9x");
            int filledLootBarSlots = 0;
            int lootToRemove = 0;
            int emptyLootBarSlots = 0;
            foreach (ImageButton lootImage in LootBarImages)
            {

                if (lootImage.StyleId != null)
                {

                    filledLootBarSlots++;
                }
            }
            emptyLootBarSlots = LootBarImages.Count - filledLootBarSlots;

            lootToRemove = lootDrops.Count - emptyLootBarSlots;


            if (lootToRemove > 0)
            {
                // The image shift and the container trim must remove the same count from the front
                // so that button positions and list positions keep matching.
                FindLootToRemove(lootToRemove);
                lootBarContainer.RemoveRange(0, lootToRemove);


                // After the trim, the surviving entries still carry their old button ids.
                // Renumbering them from loot1 points them back at the buttons they now occupy.
                ReseedLootContainer();
                DebugLootBars("reseedLootContainer");
            }
            else
            {
                lootToRemove = 0;
            }

            //update empty btns with new loot
            int j = 0;
            if (lootBarContainer.Count > 0)
            {

                // New loot starts at the first free position, which is the container's length,
                // because filled slots are kept packed to the left.
                j = lootBarContainer.Count;

            }
            for (int i = 0; i < lootDrops.Count; i++)
            {

                Item loot = lootDrops[i];
                ImageButton lootImage = LootBarImages[j + i];
                // StyleId carries the item's slot. The filled-slot count above and
                // FindLootToRemove read it as the marker of an occupied button.
                lootImage.StyleId = loot.slot;
                lootImage.Source = loot.imgSource;
                lootImage.IsVisible = true;
                // LoadSaveGame later finds the button again by this id through FindByName.
                loot.imageButtonId = lootImage.ClassId;
                lootBarContainer.Add(loot);

                DebugLootBars("lootBarContainer.Add");
                if (videoAdRewarded == true)
                {

                    // With a video ad reward pending, each new drop is passed to LootClicked at
                    // once, as though the player had tapped it.
                    LootClicked(lootImage, EventArgs.Empty);
                }
            }
            if (optionTutorial == true)
            {
                TutorialLoot();
            }
            
        }

        /// <summary>
        /// Shows the loot tutorial panel only on its first step. Later steps leave it hidden here.
        /// </summary>
        private void TutorialLoot()
        {
            if (tutCloseBtn.ClassId == "0")
            {
                // The pause button stays disabled until TutCloseClicked reaches step "1" or "3"
                // and turns it back on.
                pauseBtn.IsEnabled = false;
                tutBack.IsVisible = true;
                tutLootLbl.IsVisible = true;
                tutCloseBtn.IsVisible = true;
            }
        }

        /// <summary>
        /// Builds "id:source" strings for the container entries and for the buttons, stripping the
        /// "File: " prefix from button sources so both lists use the same form. It then counts the
        /// container entries that have no exact match among the buttons.
        /// </summary>
        private void DebugLootBars(string dbsender)
        {
            List<string> ibIds = new List<string>();
            List<string> ibSources = new List<string>();
            foreach (var i in lootBarContainer)
            {
                ibSources.Add(i.imageButtonId + ":" + i.imgSource);

            }
            foreach (var ib in LootBarImages)
            {
                ibIds.Add(ib.ClassId + ":" + ib.Source?.ToString().Replace("File: ", ""));
            }
            var result = ibSources.Except(ibIds).ToList().Count();
        }


        /// <summary>
        /// Numbers the entries loot1, loot2 and so on in list order, so the entry at position k
        /// points at the k-th button.
        /// </summary>
        private void ReseedLootContainer()
        {
            int loopint = 1;
            foreach (var i in lootBarContainer)
            {
                i.imageButtonId = "loot" + loopint.ToString();
                loopint++;
            }
        }

        /// <summary>
        /// Shifts each button's image and slot StyleId left by numberToRemove positions and empties
        /// the last numberToRemove buttons. Example: with 5 buttons and 2 removed, buttons 0 to 2
        /// take the contents of buttons 2 to 4, and buttons 3 and 4 are cleared. The loop reads
        /// only indexes greater than the one it writes, so no value is overwritten before it is
        /// copied.
        /// </summary>
        private void FindLootToRemove(int numberToRemove)
        {
            //move them down one
            int i = 0;
            foreach (ImageButton lootImage in LootBarImages)
            {

                if (i < (LootBarImages.Count - numberToRemove))
                {
                    if (LootBarImages[i + numberToRemove].Source == null)
                    {
                        lootImage.Source = null;
                    }
                    else
                    {
                        // The source text is copied with its "File: " prefix stripped, so it can
                        // be assigned back as a plain file name.
                        string imagenametoset = LootBarImages[i + numberToRemove].Source.ToString().Replace("File: ", "");
                        lootImage.Source = imagenametoset;
                    }
                    if (LootBarImages[i + numberToRemove].StyleId == null)
                    {
                        lootImage.StyleId = null;
                    }
                    else
                    {
                        string slottoSet = LootBarImages[i + numberToRemove].StyleId.ToString().Replace("File: ", "");
                        lootImage.StyleId = slottoSet;
                    }
                }
                else
                {
                    lootImage.Source = null;
                    lootImage.StyleId = null;

                }
                i++;
            }
        }
        /// <summary>
        /// Removes the loot on the button whose ClassId matches by sliding every later button one
        /// place left and clearing loot5. An id that matches none of the five buttons changes
        /// nothing but the selection.
        /// </summary>
        private void FindLootToRemove(string imageButtonId)
        {
            if (loot1.ClassId == imageButtonId)
            {
                loot1.Source = loot2.Source;
                loot1.StyleId = loot2.StyleId;
                loot2.Source = loot3.Source;
                loot2.StyleId = loot3.StyleId;
                loot3.Source = loot4.Source;
                loot3.StyleId = loot4.StyleId;
                loot4.Source = loot5.Source;
                loot4.StyleId = loot5.StyleId;
                loot5.StyleId = null;
                loot5.Source = null;
            }
            else if (loot2.ClassId == imageButtonId)
            {
                loot2.Source = loot3.Source;
                loot2.StyleId = loot3.StyleId;
                loot3.Source = loot4.Source;
                loot3.StyleId = loot4.StyleId;
                loot4.Source = loot5.Source;
                loot4.StyleId = loot5.StyleId;
                loot5.StyleId = null;
                loot5.Source = null;
            }
            else if (loot3.ClassId == imageButtonId)
            {
                loot3.Source = loot4.Source;
                loot3.StyleId = loot4.StyleId;
                loot4.Source = loot5.Source;
                loot4.StyleId = loot5.StyleId;
                loot5.StyleId = null;
                loot5.Source = null;
            }
            else if (loot4.ClassId == imageButtonId)
            {
                loot4.Source = loot5.Source;
                loot4.StyleId = loot5.StyleId;
                loot5.StyleId = null;
                loot5.Source = null;
            }
            else if (loot5.ClassId == imageButtonId)
            {
                loot5.Source = null;
                loot5.StyleId = null;
            }
            // Clears the selection in every case, because the selected button's contents may have
            // moved.
            UnselectPreviousLoot("9x9x9x");
        }

        /// <summary>
        /// Ends the run. It forces a pause, clears every stored setting and fills in the summary
        /// panel.
        /// </summary>
        private void EndGame()
        {
            PauseGame(true);
            //delete save
            CrossSettings.Current.Clear();
            // Clear removes the perks along with the save, so they are written back at once to
            // survive into the next run.
            CrossSettings.Current.AddOrUpdateValue("SavePerks", JsonConvert.SerializeObject(UnlockedPerks));
            sumKilledVal.Text = summary.numberKilled.ToString();
            // loopCount is one ahead of the number of completed loops, the same offset SaveGame
            // applies.
            sumLoopsVal.Text = (loopCount - 1).ToString();
            sumMobVal.Text = "Level " + summary.strongMobLevel.ToString() + " " + summary.strongMobName;
            sumDmgDealtVal.Text = summary.dmgDealt.ToString();
            if (summary.strongMobName != null)
            {
                // Find returns null if no being in allBeings has this name, so allBeings must
                // already be filled by GetAllBeings.
                string imagePath = allBeings.Find(b => b.Name == summary.strongMobName).fightDead;
                if (imagePath != null)
                {
                    sumMobI.Source = imagePath.Replace("File: ", "");
                }
            } 
            else
            {
                // The level label above was built before this default is set, so the name part of
                // that text is still empty.
                summary.strongMobName = "none";
            }

            //show summary
            summaryGrid.IsVisible = true;
        }
        /// <summary>
        /// Adds one instance of each of the ten being types to allBeings. Calling it again adds the
        /// same set a second time.
        /// </summary>
        private void GetAllBeings()
        {
            Artifacts.Being being;

            being = new Artifacts.Bat().Create();
            allBeings.Add(being);
            being = new Artifacts.Mosquitos().Create();
            allBeings.Add(being);
            being = new Artifacts.Plant().Create();
            allBeings.Add(being);
            being = new Artifacts.Skeleton().Create();
            allBeings.Add(being);
            being = new Artifacts.Slime().Create();
            allBeings.Add(being);
            being = new Artifacts.Vampire().Create();
            allBeings.Add(being);
            being = new Artifacts.Troll().Create();
            allBeings.Add(being);
            being = new Artifacts.Cultist().Create();
            allBeings.Add(being);
            being = new Artifacts.Ent().Create();
            allBeings.Add(being);
            being = new Artifacts.MageTroll().Create();
            allBeings.Add(being);

        }

        /// <summary>
        /// Each piece of state is stored as JSON, or as a plain number, under its own key.
        /// LoadSaveGame reads back the same keys.
        /// </summary>
        private void SaveGame()
        {
            // The value stored is loopCount - 1, while LoadSaveGame assigns it straight back to
            // loopCount. A reloaded run therefore resumes one lower than when it was saved.
            CrossSettings.Current.AddOrUpdateValue("SaveLoopCount", (loopCount - 1));
            CrossSettings.Current.AddOrUpdateValue("SavePlayer", JsonConvert.SerializeObject(player));
            CrossSettings.Current.AddOrUpdateValue("SavePerks", JsonConvert.SerializeObject(UnlockedPerks));
            CrossSettings.Current.AddOrUpdateValue("SaveSelPerks", JsonConvert.SerializeObject(SelectedPerks));
            CrossSettings.Current.AddOrUpdateValue("SaveEquipment", JsonConvert.SerializeObject(equipped));
            CrossSettings.Current.AddOrUpdateValue("SaveSummary", JsonConvert.SerializeObject(summary));
            CrossSettings.Current.AddOrUpdateValue("SaveLootBar", JsonConvert.SerializeObject(lootBarContainer));


            CrossSettings.Current.AddOrUpdateValue("SaveArtifacts", JsonConvert.SerializeObject(_artifacts));
            CrossSettings.Current.AddOrUpdateValue("SaveModifier", upgradeModifier);
            // Writes a fixed marker, the JSON form of the string "1", under its own key.
            CrossSettings.Current.AddOrUpdateValue("SaveVersion2", JsonConvert.SerializeObject("1"));
        }
        

        /// <summary>
        /// Restores the run from the keys SaveGame writes and redraws the board from them. It
        /// expects a save to exist, since missing keys yield empty strings that deserialize to
        /// null, and the loops below then read through those nulls.
        /// </summary>
        private void LoadSaveGame()
        {
            

            loopCount = CrossSettings.Current.GetValueOrDefault("SaveLoopCount", 0);
            string sPlayer = CrossSettings.Current.GetValueOrDefault("SavePlayer", "");
            player = JsonConvert.DeserializeObject<Artifacts.Being>(sPlayer);
            string sPerks = CrossSettings.Current.GetValueOrDefault("SavePerks", "");
            UnlockedPerks = JsonConvert.DeserializeObject<List<Artifacts.Perk>>(sPerks);
            string sSelPerks = CrossSettings.Current.GetValueOrDefault("SaveSelPerks", "");
            SelectedPerks = JsonConvert.DeserializeObject<List<Artifacts.Perk>>(sSelPerks);
            // Called right after SelectedPerks is assigned, because it reads that list.
            SelectedPerkHighlight();
            string sEquip = CrossSettings.Current.GetValueOrDefault("SaveEquipment", "");
            equipped = JsonConvert.DeserializeObject<List<Artifacts.Item>>(sEquip);
            string sSummary = CrossSettings.Current.GetValueOrDefault("SaveSummary", "");
            summary = JsonConvert.DeserializeObject<Artifacts.Summary>(sSummary);
            string sLootBar = CrossSettings.Current.GetValueOrDefault("SaveLootBar", "");
            lootBarContainer = JsonConvert.DeserializeObject<List<Artifacts.Item>>(sLootBar);
            upgradeModifier = CrossSettings.Current.GetValueOrDefault("SaveModifier", 0);
            string sArtifacts = CrossSettings.Current.GetValueOrDefault("SaveArtifacts", "");
            _artifacts = JsonConvert.DeserializeObject<Artifacts>(sArtifacts);

            // Indexes run from 1 through maxCol * maxRow, matching buttons named grid1 upward. For
            // example, a 7 by 5 grid clears grid1 to grid35 before the saved tiles are drawn.
            for (int index = 1; index < maxCol * maxRow + 1; index++)
            {
                var ib = (ImageButton)FindByName("grid" + index);
                ib.Source = null;
                ib.Aspect = Aspect.Fill;
                
            }

            foreach (var p in _artifacts.PathTiles)
            {
                ImageButton ib = (ImageButton)FindByName(p.btnId);
                // The saved path image is drawn first. If a tile was placed there, the placed
                // tile's own image replaces it and the button is locked.
                ib.Source = p.saveGameImage;
                if (p.tileType != null)  
                {
                    ib.Source = _artifacts.Items.Find(i => i.name == p.tileType).imgSource;
                    ib.IsEnabled = false;
                    ib.IsVisible = true;
                }
               
                // Beings on a path tile are not restored. Each path tile starts the loaded run
                // empty.
                p.Beings.Clear();
              
            }


            foreach (var p in _artifacts.EtherealTiles)
            {
                ImageButton ib = (ImageButton)FindByName(p.btnId);
                ib.Source = null;
                if (p.tileType != null)
                {
                    ib.Source = _artifacts.Items.Find(i => i.name == p.tileType).imgSource;
                    ib.IsEnabled = false;
                    ib.IsVisible = true;
                }

            }
            // Each equipped item's image goes to the slot button that matches its slot. Items
            // whose slot matches none of the six cases are not drawn.
            foreach (var e in equipped)
            {
                switch (e.slot)
                {
                    case "Weapon":
                        weaponimgo.Source = e.imgSource;
                        break;
                    case "Helmet":
                        headimgo.Source = e.imgSource;
                        break;
                    case "Off-hand":
                        shieldimgo.Source = e.imgSource;
                        break;
                    case "Ring":
                        ringimgo.Source = e.imgSource;
                        break;
                    case "Armour":
                        armorimgo.Source = e.imgSource;
                        break;
                    case "Boots":
                        bootsimgo.Source = e.imgSource;
                        break;
                }
            }
            foreach (Item loot in lootBarContainer)
            {
                ImageButton lootImage = (ImageButton)FindByName(loot.imageButtonId);
                lootImage.Source = loot.imgSource;

                // Finds the loot-bar entry for the same id so that its StyleId is set too, since
                // PopulateLootBar counts filled slots by StyleId.
                ImageButton newibTileImage = LootBarImages.Find(lbi => lbi.ClassId == loot.imageButtonId);
                newibTileImage.ClassId = loot.imageButtonId;
                newibTileImage.StyleId = loot.slot;
                newibTileImage.Source = lootImage.Source;
            }
            tutPauseLbl.IsVisible = false;
            // Turns the tutorial off for a loaded run and hides its pause hint.
            optionTutorial = false;
            UpdateConfigImages();
        }
        private void ReFightClicked(object sender, EventArgs e)
        {
            // Restores the hero to full health and starts a new fight against a fresh Slime.
            playerHealth = player.MaxHP;
            spawnmob = new Artifacts.Slime().Create();
            List<Artifacts.Being> beings = new List<Artifacts.Being>();
            beings.Add(spawnmob);
            Fight(beings);
        }

        /// <summary>
        /// Fades the fight view and the mob stats out together over 500 ms, then hides the fight
        /// grid. Opacity is reset to 1 afterwards, so the next fight appears fully visible instead
        /// of staying transparent.
        /// </summary>
        async private Task closeFightFade()
        {
            await Task.WhenAll(  //await the fade animation to finish and then do the rest
                fight.FadeTo(0, 500),
                mobFstatsBack.FadeTo(0, 500));
            fightGrid.IsEnabled = false;
            fightGrid.IsVisible = false;
            fight.Opacity = 1;
            mobFstatsBack.Opacity = 1;
        }

        private void testWalkClicked(object sender, EventArgs e)
        {
            MoveAround();

        }
        private void TestSpawnClicked(object sender, EventArgs e)
        {
            // First throws an exception if no item is named Cave.
            Artifacts.Item tile = _artifacts.Items.First(i => i.name == "Cave");

        }

        /// <summary>
        /// Clears the pause hint, then toggles the pause state through PauseGame.
        /// </summary>
        private void PauseClicked(object sender, EventArgs e)
        {
            tutPauseimg.Source = null;
            tutPauseimg.IsVisible = false;
            tutPauseLbl.IsVisible=false;
            PauseGame(false);
        }

        /// <summary>
        /// With force true the game always pauses. With force false it toggles between paused and
        /// running.
        /// </summary>
        private void PauseGame(bool force)
        {
            if (force == true)
            {
                pauseGame = true;
                pauseBtn.Source = "cbPaused.png";
                mainGridImage.Source = "backPause.png";
            }
            else
            {
                if (pauseGame == true)
                {   
                    pauseGame = false;
                    pauseBtn.Source = "cbExplore.png";
                    mainGridImage.Source = "back.png";
                }
                else
                {
                    pauseGame = true;
                    pauseBtn.Source = "cbPaused.png";
                    // The background is made transparent and faded back in over 900 ms. FadeImage
                    // returns at its first await, so the paused background is assigned while the
                    // fade is still running.
                    mainGridImage.Opacity = 0;
                    FadeImage();
                    mainGridImage.Source = "backPause.png";
                }

            }
        }

        async private Task FadeImage()
        {
            await Task.WhenAll(
            mainGridImage.FadeTo(1, 900));

        }

        /// <summary>
        /// Fades the button out over 750 ms and hides it, then restores full opacity at once so the
        /// button is visible again the next time it is shown.
        /// </summary>
        async private Task FadeImage(ImageButton ib)
        {
            await Task.WhenAll(
            ib.FadeTo(0, 750));
            ib.IsVisible = false;
            await Task.WhenAll(
            ib.FadeTo(1, 0));

        }

        /// <summary>
        /// The step stored in ClassId moves from "0" to "1", "2" and then "3", where it stays. Step
        /// "1" hides the panel and queues the text for step "2". GrabRandomLoot shows the panel
        /// again when step "2" is reached.
        /// </summary>
        private void TutCloseClicked(object sender, EventArgs e)
        {
            // closeBtn classID = what index we are on, Index 0 - 3
            switch (tutCloseBtn.ClassId)
            {
                case "0":
                    tutCloseBtn.ClassId = "1";
                    tutLootLbl.Text = "Inventory can hold up to 5 items. If it's full, newer items will replace older items.";
                    break;
                case "1":

                    pauseBtn.IsEnabled = true;
                    ShowTutorial(false);
                    tutCloseBtn.ClassId = "2";
                    tutLootLbl.Text = "Tiles usually spawn creatures after each loop. Placing Tiles too early can put your hero in danger.";
                    break;
                case "2":
                    tutCloseBtn.ClassId = "3";
                    tutLootLbl.Text = "Equipment is equiped to your hero. Tiles are placed on the path grid.";
                    break;
                case "3":
                    tutCloseBtn.ClassId = "3";
                    pauseBtn.IsEnabled = true;
                    ShowTutorial(false);
                    break;
            }
        }

        private void OptionCloseClicked(object sender, EventArgs e)
        {
            optionsGrid.IsVisible = false;
            SaveConfig();
            
        }

        private void optionsClicked(object sender, EventArgs e)  //pause game and show options box
        {
            PauseGame(true);
            optionsGrid.IsVisible = true;
            // Players who have removed ads get no purchase or restore buttons.
            if (removeAds == true)
            {
                removeAdsBtn.IsVisible = false;
                removeAdsBtnIos.IsVisible = false;
                restoreBtn.IsVisible = false;
            
            }
            else
            {
                removeAdsBtn.IsVisible = true;
    
                // On iOS, or in a debug build, the iOS purchase button and the restore button
                // replace the general one.
                if(Xamarin.Forms.Device.RuntimePlatform == "iOS" || isDebug == true)  
                {
                    removeAdsBtn.IsVisible = false;
                    removeAdsBtnIos.IsVisible = true;
                    restoreBtn.IsVisible = true;
                }

            }
            
        }

        /// <summary>
        /// Each option toggle flips the bool field it drives, which LoadConfig may have loaded, and
        /// mirrors it in ClassId, "0" for off and "1" for on.
        /// </summary>
        private void OptionTutorialClicked(object sender, EventArgs e)
        { 
            // Switching the tutorial on here affects PopulateLootBar, which calls TutorialLoot
            // only while this flag is true.
            if (!optionTutorial)
            {
                optionsTutorial.ClassId = "1";
                optionsTutorial.Source = "onBtn.png";
                optionTutorial=true; 
             }
            else
            {
                optionsTutorial.ClassId = "0";
                optionsTutorial.Source = "offBtn.png";
                optionTutorial = false;
            }
        }

        private void WalkSpeedClicked(object sender, EventArgs e)
        {
            // optionSpeed holds the walk-speed option flag, and ClassId and the button image
            // mirror it.
            if (!optionSpeed)
            {
                optionsWalkSpeed.ClassId = "1";
                optionsWalkSpeed.Source = "onBtn.png";
                optionSpeed = true  ;
            }
            else
            {
                optionsWalkSpeed.ClassId = "0";
                optionsWalkSpeed.Source = "offBtn.png";
                optionSpeed = false;
            }
        }


        private void OptionPauseClicked(object sender, EventArgs e)
        {
            // pauseAfterFight holds the option to pause once a fight ends.
            if (!pauseAfterFight)
            {
                optionsPause.ClassId = "1";
                optionsPause.Source = "onBtn.png";
                pauseAfterFight = true;

            }
            else
            {
                optionsPause.ClassId = "0";
                optionsPause.Source = "offBtn.png";
                pauseAfterFight = false;

            }
        }


        private void OptionMuteClicked(object sender, EventArgs e)
        {
           
            // Muting also notifies any MessagingCenter subscribers with this page as the sender,
            // so that sounds played outside this page can follow.
            if (!optionMute)
            { 
                optionsMute.ClassId="1";
                optionsMute.Source = "onBtn.png";

                optionMute = true;
                MuteAll();
            }
            else
            {
                optionsMute.ClassId = "0";
                optionsMute.Source = "offBtn.png";
                optionMute = false;
                UnMuteAll();
            }

        }

        private void MuteAll()
        {
            // Subscribers to the "Mute" message receive it with this page as the sender. The five
            // local players are silenced by setting their volume to 0.
            MessagingCenter.Send(this, "Mute");
            heroAttackSp.Volume = 0;
            walkingSp.Volume = 0;
            equipSp.Volume = 0;
            newLoopSp.Volume = 0;
            mobAttackSp.Volume = 0;
        }

        private void UnMuteAll()
        {
            // The reverse of MuteAll: it sends "Unmute" and sets all five local players back to
            // full volume.
            MessagingCenter.Send(this, "Unmute");
            heroAttackSp.Volume = 1;
            walkingSp.Volume = 1;
            equipSp.Volume = 1;
            newLoopSp.Volume = 1;
            mobAttackSp.Volume = 1;
        }
        /// <summary>
        /// Stores each option flag as the lowercase text "true" or "false". Each key is added only
        /// when absent, because Add throws on a key that already exists, and otherwise the existing
        /// value is overwritten.
        /// </summary>
        private void SaveConfig()
        {
            if (Application.Current.Properties.ContainsKey("_optionsPause"))
            {
                Application.Current.Properties["_optionsPause"] = Convert.ToString(pauseAfterFight).ToLowerInvariant();
            }
            else
            {
                
                Application.Current.Properties.Add("_optionsPause", Convert.ToString(pauseAfterFight).ToLowerInvariant());
            }
            
            if (Application.Current.Properties.ContainsKey("_optionsTutorial"))
            {
                Application.Current.Properties["_optionsTutorial"] = Convert.ToString(optionTutorial).ToLowerInvariant();
            }
            else
            {
                     
                Application.Current.Properties.Add("_optionsTutorial", Convert.ToString(optionTutorial).ToLowerInvariant());
            }

            if (Application.Current.Properties.ContainsKey("_optionsWalkSpeed"))
            {
                Application.Current.Properties["_optionsWalkSpeed"] = Convert.ToString(optionSpeed).ToLowerInvariant();
            }
            else
            {
                
                Application.Current.Properties.Add("_optionsWalkSpeed", Convert.ToString(optionSpeed).ToLowerInvariant());
            }

            if (Application.Current.Properties.ContainsKey("_optionsMute"))
            {
                Application.Current.Properties["_optionsMute"] = Convert.ToString(optionMute).ToLowerInvariant();
            }
            else
            {
               
                Application.Current.Properties.Add("_optionsMute", Convert.ToString(optionMute).ToLowerInvariant());
            }

        }
    }
}
