/*
 * Drives the main exploration page of a loop game. The constructor runs a fixed chain of setup
 * steps: it loads settings and sounds, builds a closed path on a 5 by 8 grid of image buttons
 * named grid1 to grid40, places a fort on it, and applies perks and player stats. GeneratePath
 * builds the path as a random walk from grid1, with IsTileEmpty and IsLoopComplete choosing the
 * moves and ending the loop, and GetImageDirection picks each tile's straight or corner image from
 * its directions in and out. GenerateEtheral then records the off-path tiles and which of them
 * border each path tile. Most state, such as _artifacts, player, loadGame and the generation
 * flags, lives in fields shared by these steps, so their order in the constructor matters.
 */
using static loopChamp.Helper;
using MarcTron.Plugin;
using Plugin.InAppBilling;
using Plugin.Settings;
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {
        #region events
        /// <summary>
        /// Raised by OnHealthChanged each time playerHealth is set, before the value is clamped to
        /// MaxHP.
        /// </summary>
        public event EventHandler HealthChanged;
        /// <summary>
        /// Notifies listeners, then caps Health at MaxHP and refreshes the health display. For
        /// example, Health 130 with MaxHP 100 reaches handlers as 130 and is then stored and shown
        /// as HP:100.
        /// </summary>
        protected virtual void OnHealthChanged()
        {
            if (HealthChanged != null)
                HealthChanged(this, EventArgs.Empty);

            if (player.Health > player.MaxHP)
            {
                // Writes the field directly rather than through playerHealth, so the clamp does
                // not raise the event a second time.
                player.Health = player.MaxHP;
            }

            UpdateHealth();
            playerFLbl.Text = "HP:" + player.Health;
        }
        /// <summary>
        /// Setting this keeps the cap and the labels in step; assigning player.Health directly
        /// skips both.
        /// </summary>
        public int playerHealth
        {
            get { return player.Health; }
            set
            {
                player.Health = value;
                OnHealthChanged();
            }
        }
        #endregion

        /// <summary>
        /// Holds the game data lists (PathTiles, EtherealTiles, Beings, Items, perks) that the
        /// generation and setup steps read and rewrite.
        /// </summary>
        Artifacts _artifacts = new Artifacts();
        /// <summary>
        /// Button name of the fort tile; AddFort or the save game replaces it.
        /// </summary>
        string fortLocation = "grid2";

        /// <summary>
        /// Collects the players from the field initializers so InitSounds can stop and dispose them
        /// in one pass before creating new ones.
        /// </summary>
        List<ISimpleAudioPlayer> soundPlayers = new List<ISimpleAudioPlayer>();
        ISimpleAudioPlayer soundPlayer = CrossSimpleAudioPlayer.Current;
        ISimpleAudioPlayer heroAttackSp = CrossSimpleAudioPlayer.Current;
        ISimpleAudioPlayer mobAttackSp = CrossSimpleAudioPlayer.Current;
        ISimpleAudioPlayer walkingSp = CrossSimpleAudioPlayer.Current;
        ISimpleAudioPlayer equipSp = CrossSimpleAudioPlayer.Current;
        ISimpleAudioPlayer castSp = CrossSimpleAudioPlayer.Current;
        ISimpleAudioPlayer newLoopSp = CrossSimpleAudioPlayer.Current;
        ImageButton selectedImageTile = new ImageButton();

        List<Artifacts.Item> allItems = new List<Artifacts.Item>();
        List<Artifacts.Being> allBeings = new List<Artifacts.Being>();
        List<ImageButton> GeneratedPathTiles = new List<ImageButton>();
        List<Artifacts.PathTile> OccupiedTiles = new List<Artifacts.PathTile>();
        List<Artifacts.PathTile> UnOccupiedTiles = new List<Artifacts.PathTile>();
        List<Artifacts.PathTile> SlimeTiles = new List<Artifacts.PathTile>();
        List<Artifacts.Perk> UnlockedPerks = new List<Artifacts.Perk>();
        List<Artifacts.Perk> SelectedPerks = new List<Artifacts.Perk>();
        List<ImageButton> PerkButtons = new List<ImageButton>();
        List<Artifacts.PathTile> eOccupiedTiles = new List<Artifacts.PathTile>();
        List<Artifacts.PathTile> eUnOccupiedTiles = new List<Artifacts.PathTile>();
        List<ImageButton> LootBarImages = new List<ImageButton>();
        List<Artifacts.Item> lootBarContainer = new List<Artifacts.Item>();
        List<Image> mobImages = new List<Image>();
        /// <summary>
        /// Delays for fight and walk steps; the Haste and Stride perks each cut their value by 20%,
        /// so 650 becomes 520.
        /// </summary>
        int fightSpeed = 650;
        int walkSpeed = 650;
        double apothecaryBuff = 0.4;
        int avoidCap = 50; //contemplation 50%
        int lifeGainCap = 50; //contemplation 50%
        bool pauseAfterFight = true;
        bool optionTutorial = true;
        int checkPointLoop = 5;

        /// <summary>
        /// Because this is true, InitFinal hides the fight grid at start.
        /// </summary>
        bool testPathTiles = true;
        int dynMobImage = 40;
        /// <summary>
        /// The path grid is maxRow rows by maxCol columns: 40 buttons named grid1 to grid40,
        /// numbered row by row. A tile at row r and column c is grid((r-1)*8+c), so grid9 is row 2,
        /// column 1.
        /// </summary>
        int maxRow = 5;
        int maxCol = 8;
        int rewardVideoCount = 15;
        int playAdEveryNumberLoops = 4;

        List<Artifacts.Item> equipped = new List<Artifacts.Item>();
        Artifacts.Summary summary = new Artifacts.Summary();

        bool _shouldSetAdEvents = true;

        /// <summary>
        /// Taken from _artifacts.Beings by InitFortAndPlayerStats and null until then, so anything
        /// touching playerHealth must run after that step.
        /// </summary>
        Artifacts.Being player;
        Artifacts.Being currentMob;
        Artifacts.Being spawnmob;
        Artifacts.Item item;
        Artifacts.Item tile;
        Artifacts.PathTile pathTile;
        Artifacts.PathTile spellCastPathTile;
        string selectedTile;
        int loopCount;
        int walkLoc;
        int corruptAmount;
        int mobCount;
        int mobCombinedHealth;
        int upgradeModifier;
        int finalModifier;
        int highDifficulty;
        int shrineCount;
        int bridgeCount;
        int swampCount;
        int tempPowerBuff;
        double healBuff;
        double blackSmithBuff;
        /// <summary>
        /// Set by LoadGameInit when a saved game exists; it makes InitGeneratePath and AddFort skip
        /// building a new path and fort.
        /// </summary>
        bool loadGame;
        bool removeAds;
        bool devMode;
        bool isDebug;
        bool optionSpeed;
        bool optionMute;
        bool pauseGame;
        /// <summary>
        /// Guards perk application so that ApplyPerksCheck does not apply the speed cuts twice.
        /// </summary>
        bool perksApplied;
        bool fightb;
        /// <summary>
        /// Path generation flags. IsTileEmpty sets genLoopComplete when a neighbour check reaches
        /// the start tile. GeneratePath sets genLoopError when the walk gets stuck or never reaches
        /// grid9, which makes InitGeneratePath try again.
        /// </summary>
        bool genLoopComplete;
        bool genLoopError;
        bool dualWeild;
        bool spellCast;
        bool killedBoss;
        bool videoAdRewarded;
        bool videoAdIsLoaded;
        bool rewardAdIsPlaying;
        bool unlockSP;



        /// <summary>
        /// The call order is load-bearing. Controls must exist before anything touches them, and
        /// LoadGameInit reads isDebug after isDebugging runs. loadGame must be known before path
        /// generation and fort setup read it. _artifacts.Populate runs before InitAllItems and
        /// InitFortAndPlayerStats, which read its Items and Beings.
        /// </summary>
        public Explore()
        {
            InitializeComponent();
            InitFonts();
            InitSounds();
            LoadConfig();
            //only used to debug, will skip init if we want to skip
            //place after initcomp if it references controls
            isDebugging();
            LoadGameInit();
            InitLootBar();
            PopulateMobImages();//contains controls
            GetAllBeings();

            // Builds a new path and its ethereal tiles unless a saved game was found.
            InitGeneratePath();

            _artifacts.Populate();
            _artifacts.PopulatePerks();
            InitControlsOnTop();
            LoadPerks();
            DisplayApplyPerks();
            InitAllItems();
            EquipDetailShow(false); //false
            LootDetailShow(false);
            // Needs the path, since AddFort picks the fort from _artifacts.PathTiles.
            InitFortAndPlayerStats();
            InitTutorial();
            PauseGame(true); //set to true in final version only
            MoveAround();
            InitFinal();
        }

        /// <summary>
        /// Adds two transparent buttons over the path grid: one on row 0, columns 2 and 3, opens
        /// perks; one over rows 6 to 9, columns 1 to 3, opens stats. They are added after the path
        /// tiles, so they come later in Children and sit on top to catch taps.
        /// </summary>
        public void InitControlsOnTop()
        {
            ImageButton controlTopGrid = new ImageButton();
            Grid.SetRow(controlTopGrid, 0);
            Grid.SetColumn(controlTopGrid, 2);
            Grid.SetColumnSpan(controlTopGrid, 2);
            controlTopGrid.Clicked += ShowPerks;
            controlTopGrid.Aspect = Aspect.Fill;
            controlTopGrid.BackgroundColor = Color.Transparent;
            pathGrid.Children.Add(controlTopGrid);

            ImageButton controlBottomGrid = new ImageButton();
            Grid.SetRow(controlBottomGrid, 6);
            Grid.SetRowSpan(controlBottomGrid, 4);
            Grid.SetColumn(controlBottomGrid, 1);
            Grid.SetColumnSpan(controlBottomGrid, 3);
            controlBottomGrid.Clicked += StatsClicked;
            controlBottomGrid.Aspect = Aspect.Fill;
            controlBottomGrid.BackgroundColor = Color.Transparent;
            pathGrid.Children.Add(controlBottomGrid);
        }

        /// <summary>
        /// Resets the selection state shared by the tap handlers: hides the stats text and loot
        /// detail, clears the equipment selection and the tile border, and hides the cast button.
        /// </summary>
        private void ClearUISelections()
        {
            statsExplained.IsVisible = false;
            ESelectOff();
            LootDetailShow(false);
            selectedImageTile.BorderWidth = 0;
            castButton.IsVisible = false;
        }




        /// <summary>
        /// Maps the tapped equipment button's ClassId to a slot name and shows the item in that
        /// slot. List.Find gives null when nothing is equipped there, and an unknown ClassId leaves
        /// the new empty Item, so GetEquippedDetails can receive either.
        /// </summary>
        void ShowSelEquipedItem(object sender, EventArgs e)
        {
            ClearUISelections();
            ImageButton current = sender as ImageButton;
            Artifacts.Item clickedItem = new Artifacts.Item();
            switch (current.ClassId)
            {
                case "headimgo":
                    clickedItem = equipped.Find(i => i.slot == "Helmet");
                    break;
                case "weaponimgo":
                    clickedItem = equipped.Find(i => i.slot == "Weapon");
                    break;
                case "armorimgo":
                    clickedItem = equipped.Find(i => i.slot == "Armour");
                    break;
                case "shieldimgo":
                    clickedItem = equipped.Find(i => i.slot == "Off-hand");
                    break;
                case "ringimgo":
                    clickedItem = equipped.Find(i => i.slot == "Ring");
                    break;
                case "bootsimgo":
                    clickedItem = equipped.Find(i => i.slot == "Boots");
                    break;
            }
            GetEquippedDetails(clickedItem);
        }








        /// <summary>
        /// Shows the crystal ball hint only while the tutorial option is on.
        /// </summary>
        void InitTutorial()
        {
            if (optionTutorial)
            {
                tutPauseLbl.FontFamily = "Pixel";
                tutPauseLbl.Text = "Tap Crystal Ball to \r\nPause or Start \r\nExploring";
            }
            else
            {
                tutPauseLbl.IsVisible = false;
            }
        }

        /// <summary>
        /// Loads or creates the fort, then sets playerHealth to its own value so OnHealthChanged
        /// runs once to clamp health and fill the health labels.
        /// </summary>
        void InitFortAndPlayerStats()
        {
            player = _artifacts.Beings.Find(b => b.Name == "Player");

            if (loadGame)
            {
                LoadSaveGame();
                // Restores fortLocation by finding the fort among the loaded path tiles;
                // corruption is recounted from the tiles rather than read from the save.
                int fort = _artifacts.PathTiles.FindIndex(p => p.tileType == "Fort");
                fortLocation = _artifacts.PathTiles[fort].btnId;
                corruptAmount = Helper.UpdateCorruptAmt(_artifacts.PathTiles);
                corruptionVal.Text = string.Format("{0}%", corruptAmount);
            }
            else
            {
                AddFort();
            }

            playerHealth = player.Health;
            UpdateStats();
        }

        /// <summary>
        /// Decides whether the fight grid starts visible; only the fightb flag opens it, with a
        /// single Slime as the opponent.
        /// </summary>
        void InitFinal()
        {
            if (testPathTiles)
            {
                fightGrid.IsEnabled = false;
                fightGrid.IsVisible = false;
            }

            //called from debugging method
            if (fightb) //false
            {
                fightGrid.IsEnabled = true;
                fightGrid.IsVisible = true;
                spawnmob = new Artifacts.Slime().Create();
                List<Artifacts.Being> beings = new List<Artifacts.Being>();
                beings.Add(spawnmob);
                Fight(beings);
            }
            else
            {
                fightGrid.IsEnabled = false;
                fightGrid.IsVisible = false;
            }
        }

        /// <summary>
        /// Retries GeneratePath until an attempt finishes without error and leaves at least 9 of
        /// the 40 tiles off the path, so the path is at most 31 tiles long. GenerateEtheral runs
        /// only after a good attempt, since an errored one is thrown away.
        /// </summary>
        void InitGeneratePath()
        {
            if (!loadGame)
            {
                do
                {
                    GeneratePath();
                    if (!genLoopError)
                        GenerateEtheral();
                }
                while (_artifacts.EtherealTiles.Count < 9 || genLoopError);

                // Runs after the last attempt, so the save holds the images of the path that was
                // kept.
                SavePathImages();
            }
        }

        private void LoadGameInit()
        {
            // A stored SaveVersion2 setting means there is a game to resume.
            if (CrossSettings.Current.Contains("SaveVersion2"))
            {
                loadGame = true;
            }
            //  do no implement control test routine
            if (isDebug)
            {
                // Debug runs force fast, ad-free options and a 400 fight speed, then refresh the
                // option images to match.
                if (!CrossSettings.Current.Contains("SaveVersion2"))
                {
                    loadGame = false;
                }

                pauseAfterFight = true;
                optionSpeed = true;
                removeAds = true;
                devMode = false;
                fightSpeed = 400;
                UpdateConfigImages();
            }
            else
            {
                // Outside debug, the AdMob test device list is emptied.
                CrossMTAdmob.Current.TestDevices.Clear();
            }
        }




        /// <summary>
        /// Gives the combat result labels the Pixel font: blue for magic, black for hits and lawn
        /// green for heals, on both the hero and mob sides.
        /// </summary>
        void InitFonts()
        {
            //magic result
            magicResult.FontFamily = "Pixel";
            magicResult.TextColor = Color.DarkBlue;
            //heroResult
            hitResult.FontFamily = "Pixel";
            hitResult.TextColor = Color.Black;
            //healResult
            mhealResult.FontFamily = "Pixel";
            mhealResult.TextColor = Color.LawnGreen;
            //slabels
            selLabel.FontFamily = "Pixel";
            eqLabel.FontFamily = "Pixel";
            //mobResults
            //magic result
            mMagicResult.FontFamily = "Pixel";
            mMagicResult.TextColor = Color.DarkBlue;
            //heroResult
            mhitResult.FontFamily = "Pixel";
            mhitResult.TextColor = Color.Black;
            //healResult
            healResult.FontFamily = "Pixel";
            healResult.TextColor = Color.LawnGreen;
        }

        void ApplyPerksCheck()
        {
            //issue if player levels up and does not assign perks, we loose the ability to do so.
            //the following will check for it (was causing problems for other reason)
            if (UnlockedPerks.Count > 0 && !assignperkGrid.IsVisible && !perksApplied)
            {
                // Together with its condition, perksApplied stops this from running again once
                // perks are in effect.
                ApplyPerks();
            }
        }

        /// <summary>
        /// Turns selected perks into effects. Demolition adds its item to both item lists. Haste
        /// and Stride each cut 20% off fightSpeed or walkSpeed, dropping the fraction (650 becomes
        /// 520, and a second pass would give 416). Dual Weild and Spellcast set flags, while an
        /// unlocked but unselected Spellcast only shows its icon.
        /// </summary>
        void ApplyPerks()
        {


            if (SelectedPerks.Exists(p => p.Name == "Demolition"))
            {
                Artifacts.Item d = new Artifacts.Demolition().Create();
                _artifacts.Items.Add(d);
                allItems.Add(d);
            }

            if (SelectedPerks.Exists(p => p.Name == "Haste"))
            {
                fightSpeed = (int)(fightSpeed - (fightSpeed * 0.2));
            }

            if (SelectedPerks.Exists(p => p.Name == "Stride"))
            {
                walkSpeed = (int)(walkSpeed - (walkSpeed * 0.2));
            }

            if (SelectedPerks.Exists(p => p.Name == "Dual Weild"))
            {
                dualWeild = true;
            }
            if (UnlockedPerks.Exists(up => up.Name == "Spellcast"))
            {
                spellimg.IsVisible = true;
            }

            if (SelectedPerks.Exists(p => p.Name == "Spellcast"))
            {
                spellCast = true;
                spellimg.IsVisible = true;
                spellimgo.IsVisible = true;
                spellimgo.Source = "spellBoon.png";
            }
            perksApplied = true;
        }


        /// <summary>
        /// Stores each path tile's image file in saveGameImage by scanning all 40 buttons. The
        /// source's text starts with "File: ", which is removed so only the file name, such as
        /// cew.png, is kept.
        /// </summary>
        void SavePathImages()
        {
            //find the tiles that were generated by magic number
            for (int i = 1; i < maxCol * maxRow + 1; i++)
            {
                ImageButton tbtn = (ImageButton)this.FindByName("grid" + i);
                int fp = _artifacts.PathTiles.FindIndex(pt => pt.btnId == "grid" + i);
                if (fp > -1)
                    _artifacts.PathTiles[fp].saveGameImage = tbtn.Source.ToString().Replace("File: ", "");
            }
        }

        /// <summary>
        /// Stops and disposes the players held since field initialization, then creates one player
        /// per sound effect and loads the embedded MP3s into them.
        /// </summary>
        void InitSounds()
        {
            soundPlayers.Add(soundPlayer);
            soundPlayers.Add(heroAttackSp);            
            soundPlayers.Add(walkingSp);
            soundPlayers.Add(equipSp);
            soundPlayers.Add(newLoopSp);
            soundPlayers.Add(mobAttackSp);

            foreach (ISimpleAudioPlayer sp in soundPlayers)
            {
                sp.Stop();
                sp.Dispose();
            }

            soundPlayer = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            heroAttackSp = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();            
            walkingSp = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            equipSp = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            castSp = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            newLoopSp = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();
            mobAttackSp = CrossSimpleAudioPlayer.CreateSimpleAudioPlayer();

            heroAttackSp.Load(GetStreamFromFile("Audio.heroAttack.mp3"));
            walkingSp.Load(GetStreamFromFile("Audio.exploreWalk.mp3"));
            equipSp.Load(GetStreamFromFile("Audio.equip.mp3"));
            newLoopSp.Load(GetStreamFromFile("Audio.newLoop.mp3"));
            castSp.Load(GetStreamFromFile("Audio.vamp.mp3"));

        }

        /// <summary>
        /// Opens an embedded resource from the assembly that holds App, prefixing the name, so
        /// "Audio.equip.mp3" is opened as "loopChamp.Audio.equip.mp3".
        /// </summary>
        private System.IO.Stream GetStreamFromFile(string v)
        {
            var assembly = typeof(App).GetTypeInfo().Assembly;
            return assembly.GetManifestResourceStream("loopChamp." + v);
        }

        /// <summary>
        /// Copies into allItems only the items flagged as loot drops.
        /// </summary>
        private void InitAllItems()
        {
            var lootList = from ti in _artifacts.Items where ti.lootDrop select ti;
            foreach (Artifacts.Item item in lootList)
                allItems.Add(item);
        }

        /// <summary>
        /// Gathers the five loot slot buttons in order and clears each StyleId before play.
        /// </summary>
        private void InitLootBar()
        {
            LootBarImages.Add(loot1);
            LootBarImages.Add(loot2);
            LootBarImages.Add(loot3);
            LootBarImages.Add(loot4);
            LootBarImages.Add(loot5);

            foreach (ImageButton img in LootBarImages)
            {
                img.StyleId = null;
            }
        }

        /// <summary>
        /// Gathers the ten mob image controls in order so they can be addressed by position.
        /// </summary>
        private void PopulateMobImages()
        {
            mobImages.Add(mobi1);
            mobImages.Add(mobi2);
            mobImages.Add(mobi3);
            mobImages.Add(mobi4);
            mobImages.Add(mobi5);
            mobImages.Add(mobi6);
            mobImages.Add(mobi7);
            mobImages.Add(mobi8);
            mobImages.Add(mobi9);
            mobImages.Add(mobi10);
        }

        /// <summary>
        /// Builds one candidate loop as a random walk from grid1 (row 1, column 1). Each step
        /// collects the allowed moves in scout.availbleDirections, picks one at random and appends
        /// the new tile. Only then does it set the image of the tile being left, because that shape
        /// depends on both the way in and the way out. The walk stops when IsTileEmpty finds the
        /// start tile next to the current one, or sets genLoopError when no move is left.
        /// </summary>
        void GeneratePath()
        {

            // Clearing here lets InitGeneratePath call this again after a failed attempt.
            _artifacts.PathTiles.Clear();
            genLoopComplete = false;
            int pBtnId = 0;
            int current = 0;
            int newBtnId = 0;
            // Starting with right treats the first tile as entered moving right, though grid1
            // always gets cne.png anyway.
            string prevDir = "right";
            string nowDir = "right";

            string prevBtn = "";
            string _p_img = "";
            int current_pathX = 0;
            int current_pathY = 0;
            int newPathX = 0;
            int newPathY = 0;
            bool canMoveEastWest = false;
            bool right = false;
            bool left = false;
            bool movedRight = false;

            Artifacts.PathTile curr_pt;

            Random r = new Random();
            genLoopError = false;
            while (!genLoopComplete)
            {
                // The first pass seeds grid1 as the first tile and pre-marks grid9, directly below
                // it, as the closing tile.
                if (current == 0)  //start sequence
                {
                    curr_pt = new Artifacts.PathTile();
                    curr_pt.pathX = 1;
                    current_pathX = 1;
                    curr_pt.pathY = 1;
                    current_pathY = 1;
                    // With pathX 1 and pathY 1 this gives (1-1)*8+1 = 1, so pBtnId starts at 1.
                    pBtnId = (curr_pt.pathX - 1) * maxCol + curr_pt.pathY;
                    string p_btnId = "grid" + pBtnId;
                    curr_pt.btnId = p_btnId;
                    curr_pt.first = true;
                    _p_img = "cne.png";
                    _artifacts.PathTiles.Add(curr_pt); //add first tile
                    FindAndAssignPathImgBtn(curr_pt.btnId, _p_img);//assign first img

                    // grid9 is not added to PathTiles here; it joins the path only if the walk
                    // reaches it.
                    FindAndAssignPathImgBtn("grid9", "cns.png");//assign last img

                    // current becomes non-zero, so later passes take the walking branch.
                    current = pBtnId;
                    prevBtn = curr_pt.btnId;
                }
                else
                {
                    movedRight = false;
                    left = false;
                    Artifacts.PathTile scout = new Artifacts.PathTile();

                    // Up is offered before east-west mode starts, or after a left move has landed
                    // in column 1. The bounds rule out the top row (ids 1 to 8) and column 8
                    // (multiples of 8).
                    if (!canMoveEastWest || right)
                    {
                        //check to see if we can move up
                        if (pBtnId > maxCol && pBtnId % maxCol != 0 && IsTileEmpty(pBtnId, maxCol, "up"))
                        {
                            scout.availbleDirections.Add("up");
                        }
                    }

                    // Until the walk first reaches column 8, right is tried on each step. Reaching
                    // a multiple of 8 switches on east-west mode, after which right is never
                    // offered again in this attempt.
                    if (!canMoveEastWest)
                    {
                        if (pBtnId % maxCol != 0 && !left) // exclude 1st column
                        {
                            if (IsTileEmpty(pBtnId, maxCol, "right"))
                            {
                                movedRight = true;
                                scout.availbleDirections.Add("right");
                            }
                        }
                        else
                        {
                            canMoveEastWest = true;
                        }

                    }

                    //check to see if we can move down
                    if (pBtnId < (((maxRow - 1) * maxCol) + 1) && pBtnId != 1 && IsTileEmpty(pBtnId, maxCol, "down"))
                    {
                        if (!movedRight)
                        {
                            scout.availbleDirections.Add("down");
                        }

                        if (movedRight && pBtnId < (((maxRow - 2) * maxCol) + 1))
                        {
                            scout.availbleDirections.Add("down");
                        }
                        else
                        {
                            //keep left to right pattern going
                        }
                    }
                    //do not go past the left most column on the right
                    if ((scout.pathY - 1) % maxCol != 0)
                    {
                        // Left is offered only in east-west mode, and only until a left move has
                        // reached column 1.
                        if (canMoveEastWest && !right && IsTileEmpty(pBtnId, maxCol, "left"))
                        {
                            left = true;
                            scout.availbleDirections.Add("left");
                        }
                    }

                    // Any of the checks above may have set genLoopComplete through IsTileEmpty,
                    // which ends the walk before another tile is added.
                    if (genLoopComplete)    //break out when we are done
                        break;

                    // A dead end abandons this attempt, and InitGeneratePath starts over.
                    if (scout.availbleDirections.Count < 1 && !genLoopComplete)
                    {
                        genLoopError = true;
                        break;
                    }

                    //record the direction we went
                    int i = r.Next(0, scout.availbleDirections.Count);

                    prevDir = nowDir;
                    nowDir = scout.availbleDirections[i];
                    switch (nowDir)
                    {
                        case "up":
                            newBtnId = pBtnId - maxCol;
                            newPathX = current_pathX - 1;
                            newPathY = current_pathY;
                            break;
                        case "down":
                            newBtnId = pBtnId + maxCol;
                            newPathX = current_pathX + 1;
                            newPathY = current_pathY;
                            break;
                        case "right":
                            newBtnId = pBtnId + 1;
                            newPathX = current_pathX;
                            newPathY = current_pathY + 1;
                            break;
                        case "left":
                            newBtnId = pBtnId - 1;
                            newPathX = current_pathX;
                            newPathY = current_pathY - 1;
                            // A left move into column 1 (ids 1, 9, 17, 25, 33) sets right, which
                            // stops further left moves and reopens up.
                            if ((newBtnId - 1) % maxCol == 0)
                            {
                                right = true;
                            }
                            break;
                    }

                    string _newbtnId = "grid" + newBtnId;
                    scout.btnId = _newbtnId;
                    scout.pathX = newPathX;
                    scout.pathY = newPathY;


                    //find image for previous added tile
                    _p_img = GetImageDirection(prevDir, nowDir);
                    _p_img = "c" + _p_img;
                    _p_img += ".png";

                    //add the PathTile
                    _artifacts.PathTiles.Add(scout);

                    //assign image to previously added tile
                    FindAndAssignPathImgBtn(prevBtn, _p_img);

                    //swap our pointers for the next loop
                    current = pBtnId;
                    pBtnId = newBtnId;
                    current_pathX = newPathX;
                    current_pathY = newPathY;
                    prevBtn = scout.btnId;

                }
            }

            //assign correct image to last pathtile
            int fp = _artifacts.PathTiles.FindIndex(p => p.btnId == "grid9");
            ImageButton last = (ImageButton)this.FindByName("grid9");
            fp--;
            if (fp < 0)
            {
                genLoopError = true;
                return;
            }
            // The previous tile's image decides grid9's: a horizontal cew.png before it turns
            // grid9 into cse.png, a vertical cns.png keeps cns.png, and any other image leaves
            // grid9 as it is.
            string _img = ((ImageButton)this.FindByName(_artifacts.PathTiles[fp].btnId)).Source.ToString().Replace("File: ", "");

            switch (_img)
            {
                case "cew.png":
                    last.Source = "cse.png";
                    break;
                case "cns.png":
                    last.Source = "cns.png";
                    break;
                default:

                    break;
            }
        }

        /// <summary>
        /// Maps the way a tile was entered and the way it is left to the two-letter code used in
        /// path image names. Straight runs give ns or ew, and each turn maps to one code; for
        /// example, entered moving up and left moving right gives ne. A pair outside the four
        /// directions falls through to an error text.
        /// </summary>
        string GetImageDirection(string prevDir, string nextDir)
        {
            switch (prevDir)
            {
                case "up":
                    switch (nextDir)
                    {
                        case "up":
                        case "down":
                            return "ns";
                        case "right":
                            return "ne";
                        case "left":
                            return "nw";
                    }
                    break;
                case "down":
                    switch (nextDir)
                    {
                        case "up":
                        case "down":
                            return "ns";
                        case "right":
                            return "se";
                        case "left":
                            return "sw";
                    }
                    break;
                case "right":
                    switch (nextDir)
                    {
                        case "right":
                        case "left":
                            return "ew";
                        case "up":
                            return "sw";
                        case "down":
                            return "nw";
                    }
                    break;
                case "left":
                    switch (nextDir)
                    {
                        case "right":
                        case "left":
                            return "ew";
                        case "up":
                            return "se";
                        case "down":
                            return "ne";
                    }
                    break;
            }
            return "Image Direction Error";
        }

        /// <summary>
        /// Lists every grid button not on the path as an ethereal tile and clears its image. It
        /// then records on each path tile the EtherealTiles indexes of its off-path neighbours
        /// above, below, right and left. These are list positions, so they hold only while
        /// EtherealTiles keeps this order.
        /// </summary>
        void GenerateEtheral()
        {
            _artifacts.EtherealTiles.Clear();
            for (int i = 1; i < (maxCol * maxRow) + 1; i++)
            {
                //check to see if there is a match in PathTiles[]
                if (!_artifacts.PathTiles.Exists(pt => pt.btnId == "grid" + i))
                {
                    ImageButton tbtn = (ImageButton)this.FindByName("grid" + i);
                    tbtn.Aspect = Aspect.AspectFit;
                    tbtn.Source = null;

                    Artifacts.PathTile pt = new Artifacts.PathTile();
                    pt.btnId = "grid" + i;
                    // Integer division, so grid8 to grid15 give 1 and grid16 gives 2.
                    pt.pathX = i / maxCol;
                    _artifacts.EtherealTiles.Add(pt);
                }
            }

            foreach (Artifacts.PathTile pt in _artifacts.PathTiles)
            {

                int ptBtnId;
                int fp = -1;
                ptBtnId = int.Parse(pt.btnId.Replace("grid", ""));

                // Neighbour ids can fall outside 1 to 40 (grid3 gives above -5, grid38 gives below
                // 46); these either skip the search or find no tile with that name.
                int above = ptBtnId - maxCol;
                int below = ptBtnId + maxCol;
                int right = ptBtnId + 1;
                int left = ptBtnId - 1;

                if (above > -1)
                { //search above
                    fp = _artifacts.EtherealTiles.FindIndex(p => p.btnId == "grid" + above);
                }
                // fp is reset after each add, so a match for one direction is not recorded again
                // for the next.
                if (fp > -1) //add it to the list
                {
                    pt.influencedByList.Add(fp);
                    fp = -1;
                }

                if (below > -1)
                { //search below
                    fp = _artifacts.EtherealTiles.FindIndex(p => p.btnId == "grid" + below);
                }
                if (fp > -1) //add it to the list
                {
                    pt.influencedByList.Add(fp);
                    fp = -1;
                }

                // Column 8 tiles skip the right search, so grid8 does not wrap to grid9, and
                // column 1 tiles skip the left one.
                if (ptBtnId % maxCol != 0) // not past the last column
                { //search right
                    fp = _artifacts.EtherealTiles.FindIndex(p => p.btnId == "grid" + right);
                }
                if (fp > -1) //add it to the list
                {
                    pt.influencedByList.Add(fp);
                    fp = -1;
                }

                if ((ptBtnId - 1) % maxCol != 0) // not before the first column
                { //search left
                    fp = _artifacts.EtherealTiles.FindIndex(p => p.btnId == "grid" + left);
                }
                if (fp > -1) //add it to the list
                {
                    pt.influencedByList.Add(fp);
                    fp = -1;
                }
            }
        }

        /// <summary>
        /// True only when a path tile with that number exists and carries the first flag, which
        /// GeneratePath sets only on grid1.
        /// </summary>
        bool IsLoopComplete(int lookForFirst)
        {
            //is the tile where first == true
            Artifacts.PathTile pt = _artifacts.PathTiles.Find(fpt => fpt.btnId == "grid" + lookForFirst);
            if (pt != null)
            {
                if (pt.first)
                    return true;
                else
                    return false;
            }
            else
                return false;
        }

        /// <summary>
        /// Reports whether the neighbour in scoutDir is off the path; as a side effect, finding the
        /// starting tile there sets genLoopComplete. Bounds are not checked here, so an id outside
        /// the grid counts as empty, and an unknown direction checks grid0, which is also reported
        /// empty.
        /// </summary>
        bool IsTileEmpty(int currLoc, int maxCol, string scoutDir) //scoutDir can be up, down, left, right
        {
            int scoutGridId = 0;

            switch (scoutDir)
            {
                case "up":  //one row up
                    scoutGridId = currLoc - maxCol;
                    break;
                case "down":  //one row down
                    scoutGridId = currLoc + maxCol;
                    break;
                case "right":  //one grid to the right
                    scoutGridId = currLoc + 1;
                    break;
                case "left":    // one grid to the left
                    scoutGridId = currLoc - 1;
                    break;
            }

            //is the btnName in Path
            if (_artifacts.PathTiles.Exists(pt => pt.btnId == "grid" + scoutGridId))
            {
                //find out if we have a complete loop
                if (!genLoopComplete)
                    genLoopComplete = IsLoopComplete(scoutGridId);
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Sets a path button's image and stretches it to fill. grid1 always gets cne.png whatever
        /// image is passed, so later calls for the start tile cannot change it.
        /// </summary>
        void FindAndAssignPathImgBtn(string _pBtnId, string _img)
        {
            if (_pBtnId == "grid1")     //exception rule for first tile
            {
                ImageButton vbtn = (ImageButton)this.FindByName(_pBtnId);
                vbtn.Source = "cne.png";
                vbtn.Aspect = Aspect.Fill;
            }
            else
            {
                ImageButton vbtn = (ImageButton)this.FindByName(_pBtnId);
                vbtn.Source = _img;
                vbtn.Aspect = Aspect.Fill;
            }
        }

        void PopulatePathTiles()
        {
        }

        void PopulateEtherealTiles()
        {
        }

        /// <summary>
        /// Places the fort on a random path tile (grid1 included), disables that button, tags the
        /// tile type Fort and recomputes corruption. Skipped for loaded games, where the fort comes
        /// from the save.
        /// </summary>
        void AddFort()
        {
            if (!loadGame)
            {
                Random f = new Random();
                // Next's upper bound is exclusive, so every index from 0 to Count-1 can be picked.
                int r = f.Next(0, _artifacts.PathTiles.Count);

                fortLocation = _artifacts.PathTiles[r].btnId;
                ImageButton fort;
                fort = (ImageButton)this.FindByName(fortLocation);
                fort.Source = "fort.bmp";
                fort.IsEnabled = false;
                _artifacts.PathTiles.Find(p => p.btnId == fortLocation).tileType = "Fort";
                corruptAmount = Helper.UpdateCorruptAmt(_artifacts.PathTiles);
                corruptionVal.Text = string.Format("{0}%", corruptAmount);
            }
        }
    }
}
