/*
 * Runs the main game loop on the Explore page. MoveAround walks the champ tile by tile around the
 * closed path in _artifacts.PathTiles. After each step it moves wandering creatures, applies the
 * landed tile's heals and buffs, and awaits a fight when beings stand there. Landing on the Fort
 * starts a new loop through LoopTrigger, which recounts special tiles, saves, may offer perks or
 * ads, and spawns the loop's creatures. Spawns in this code go through SpawnCreature, which caps a
 * tile at 3 beings and links each being to its Image by a shared mobi id. Page fields such as
 * walkLoc, mobCount, pathTile and loopCount carry state between these methods.
 */
using Plugin.SimpleAudioPlayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using static loopChamp.Helper.Artifacts;

namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {
        // this section handles all player movements and gestures
        public async void MoveAround()
        {
            // The path must contain a Fort tile: Find returns null otherwise, and reading pathX
            // would throw. Grid rows come from pathX and columns from pathY throughout this file.
            Grid.SetRow(champ, _artifacts.PathTiles.Find(p => p.tileType == "Fort").pathX);
            Grid.SetColumn(champ, _artifacts.PathTiles.Find(p => p.tileType == "Fort").pathY);
            champ.IsVisible = true;
            // The first LoopTrigger call makes loop 1 and runs its spawns before the champ takes a
            // step.
            LoopTrigger();
            int x = Grid.GetRow(champ);
            int y = Grid.GetColumn(champ);
            int xrow = x;
            int ycol = y;
            // The for loop stops only after this many steps, and nothing in its body breaks out of
            // it.
            int walkLength = 99999999;
            // walkLoc is the champ's index in PathTiles. SlimeMove also reads it and leaves movers
            // on that tile in place.
            walkLoc = _artifacts.PathTiles.FindIndex(p => p.btnId == fortLocation);

            for (int i = 0; i < walkLength; i++)
            {
                // While paused, the walk polls every 10 ms and keeps calling ApplyPerksCheck until
                // perksApplied turns true. The step then resumes where it stopped.
                while (pauseGame)
                {
                    await Task.Delay(10);
                    if (perksApplied == false)
                        ApplyPerksCheck();
                }

                // This is the step delay in milliseconds. With optionSpeed on it is halved by
                // integer division, e.g. 600 becomes 300.
                int animationSpeed = walkSpeed;
                if (optionSpeed == true)
                    animationSpeed = walkSpeed / 2;

                x = Grid.GetRow(champ);
                y = Grid.GetColumn(champ);
                // Advancing before the move means each iteration lands on the next tile. Past the
                // last index it wraps to 0, e.g. with 30 tiles index 29 goes to 0, so the path
                // works as a loop.
                walkLoc++;

                if (walkLoc >= _artifacts.PathTiles.Count)
                    walkLoc = 0;

                xrow = _artifacts.PathTiles[walkLoc].pathX;
                ycol = _artifacts.PathTiles[walkLoc].pathY;

                // The wait comes before the move, so the champ stays on each tile for the whole
                // step delay.
                await Task.Delay(animationSpeed);

                Grid.SetColumn(champ, ycol);
                Grid.SetRow(champ, xrow);
                // Creatures move after the champ has landed, so SlimeMove sees the new walkLoc.
                SlimeMove();
                pathTile = GetPathTile(xrow, ycol);
                ApplyTileEffects(pathTile);
                // mobCount is taken after ApplyTileEffects, because a Fort landing spawns
                // creatures through LoopTrigger, and SpawnCreature also writes mobCount.
                mobCount = HowManyMobs(pathTile);
                if (mobCount > 0)
                {
                    await Task.Delay(900); //animation frame delay
                    // The walk waits for the whole fight. Afterwards ClearMobImages removes the
                    // tile's images and empties its Beings list, whatever the fight left.
                    await Fight(pathTile.Beings);
                    ClearMobImages(pathTile.pathX, pathTile.pathY);
                }
            }
        }

        // this section handles creature actions and movements
        private void SlimeMove()
        {
            // Moves each being flagged as a mover by at most one tile along the path: a random
            // step forward, a step back, or no move.
            Random r = new Random();

            List<string> slimeLoc = new List<string>();
            List<int> oldSlimeLocID = new List<int>();
            List<KeyValuePair<int, string>> slime2Add = new List<KeyValuePair<int, string>>();
            SlimeTiles.Clear();
            // Movers are collected first, so the moves below can change the tiles' Beings lists
            // without changing the collection being walked.
            Dictionary<(string, string, string), string> slimeIDs = new Dictionary<(string, string, string), string>();

            foreach (PathTile pt in _artifacts.PathTiles.Where(p => p.Beings.Exists(b => b.mover == true)))
            {
                foreach (Being mover in pt.Beings.Where(b => b.mover == true))
                {
                    // The key includes the mobiID, so each mover is added once.
                    slimeIDs.Add((pt.btnId, mover.Name, mover.mobiID), mover.mobiID);
                }
            }

            foreach (KeyValuePair<(string, string, string), string> kvp in slimeIDs)
            {
                int i = _artifacts.PathTiles.FindIndex(t => t.btnId == kvp.Key.Item1);
                // Movers standing on the champ's tile stay put this turn.
                if (i != walkLoc)
                {
                    // r.Next(1, 5) returns 1 to 4. A 3 steps forward and a 4 steps back, wrapping
                    // at both ends, while 1 and 2 leave the mover in place.
                    int randomDirectionInt = r.Next(1, 5);
                    if (randomDirectionInt == 3)
                    {
                        i++;
                        if (i >= _artifacts.PathTiles.Count)
                            i = 0;
                    }
                    if (randomDirectionInt == 4)
                    {
                        i--;
                        if (i < 0)
                            i = _artifacts.PathTiles.Count - 1;
                    }
                    // A Fort target turns the roll into a stay, so movers never enter the Fort
                    // tile.
                    if (_artifacts.PathTiles[i].tileType == "Fort")
                        randomDirectionInt = 1;
                    // A move also fails if the target tile already holds 3 beings, counting the
                    // moves onto it decided in this pass, which is the same cap SpawnCreature uses.
                    if (randomDirectionInt > 2 && _artifacts.PathTiles[i].Beings.Count + slime2Add.Count(s => s.Key == i) < 3)
                    {
                        // The image's ClassId equals the being's mobiID, which SpawnCreature sets,
                        // so this finds the mover's picture. The image and the being leave the old
                        // tile now.
                        Image g = mobImages.Find(m => m.ClassId == kvp.Value);
                        g.Source = null;
                        g.IsVisible = false;
                        mobImages.Remove(g);
                        pathGrid.Children.Remove(g);

                        int index1 = _artifacts.PathTiles.FindIndex(pt => pt.btnId == kvp.Key.Item1);
                        _artifacts.PathTiles[index1].Beings.Remove(_artifacts.PathTiles[index1].Beings.Find(ptSlime => ptSlime.mobiID == kvp.Value));

                        // Only the target index and the name are kept; the being object itself is
                        // not carried over.
                        slime2Add.Add(new KeyValuePair<int, string>(i, kvp.Key.Item2));
                    }
                    else
                        continue;
                }
            }

            // Queued moves are applied after all rolls by creating a new Slime or Cultist on the
            // target. The moved being is therefore a new instance from Create with a new mobi id.
            // SpawnCreature still refuses a tile that already holds 3 beings.
            foreach (KeyValuePair<int, string> kvp in slime2Add)
            {
                if (kvp.Value == "Slime")
                    SpawnCreature(new Slime().Create(), _artifacts.PathTiles[kvp.Key]);
                if (kvp.Value == "Cultist")
                    SpawnCreature(new Cultist().Create(), _artifacts.PathTiles[kvp.Key]);
            }
        }

        //this section handles tile actions based on the champs location
        private void ApplyTileEffects(PathTile pathTile)
        {
            // Plays the step sound on every tile, then heals or buffs by tile type. Amounts are
            // rounded by Convert.ToInt32, which rounds halves to even.
            walkingSp.Play();
            int h;
            switch (pathTile.tileType)
            {
                case "Fort":
                    // Fort heals 35% of max HP, e.g. MaxHP 100 gives 35, then starts the next
                    // loop.
                    h = Convert.ToInt32(player.MaxHP * .35);
                    HealBeing(player, h);
                    newLoopSp.Play();
                    UpdateStats();
                    LoopTrigger();
                    break;
                case "Camp":
                    // Camp heals 20% of missing HP, e.g. 100 max and 60 current gives 8.
                    h = Convert.ToInt32((player.MaxHP - player.Health) * .2);
                    HealBeing(player, h);
                    UpdateStats();
                    break;
                case "Bridge":
                    // Bridge heals 10% of missing HP, e.g. 40 missing gives 4, but only when no
                    // being named exactly Troll is on the tile. A MageTroll does not block the
                    // heal.
                    if (!pathTile.Beings.Exists(b => b.Name == "Troll"))
                    {
                        h = Convert.ToInt32((player.MaxHP - player.Health) * .1);
                        HealBeing(player, h);
                    }
                    UpdateStats();
                    break;
                default:
                    break;
            }

            // Each entry in influencedByList is an index into EtherealTiles. Every influencing
            // tile applies its effect, so two Blacksmiths give two power buffs in one step.
            if (pathTile.influencedByList.Count > 0)
            {
                for (int i = 0; i < pathTile.influencedByList.Count; i++)
                {
                    switch (_artifacts.EtherealTiles[pathTile.influencedByList[i]].tileType)
                    {
                        case "Shrine":
                            // Shrine heals 10% of missing HP, with a minimum of 1. E.g. 5 missing
                            // gives 0.5, which rounds to 0 and is raised to 1.
                            h = player.MaxHP - player.Health;
                            h = Convert.ToInt32(h * .1);
                            if (h < 1)
                                h = 1;
                            HealBeing(player, h);
                            UpdateStats();
                            break;
                        case "Blacksmith":
                            // The Blacksmith gain is also added to tempPowerBuff, so a later "sub"
                            // call can take all of it back.
                            Buff("add", "power");
                            UpdateStats();
                            break;
                        case "Apothecary":
                            Buff("add", "md");
                            UpdateStats();
                            break;
                        default:
                            break;
                    }
                }
            }
        }

        private void ApothecaryCalc() //swampCount used
        {
            // Base 0.25 plus 0.03 per swamp counted in LoopTrigger, e.g. 4 swamps give 0.37.
            apothecaryBuff = .25 + (swampCount * .03);

        }

        private void HealBeing(Being b, int heal)
        {
            // Heals of zero or less do nothing.
            if (heal > 0)
            {
                // The player's heal grows by healBuff / 10 of itself and is added to the
                // playerHealth field, not to b.Health.
                if (b.Name == "Player")
                {
                    heal = heal + Convert.ToInt32(heal * (healBuff / 10));
                    playerHealth += heal;
                    return;
                }

                // Heals on any other being are capped at its MaxHP.
                b.Health += heal;
                if (b.Health > b.MaxHP)
                    b.Health = b.MaxHP;
                else
                    return;
            }
        }

        //this section handles perk buffs to fighters
        private void Buff(string addOrSub, string statToChange)
        {
            if (statToChange == "power")
            {
                // The buff is power times (0.1 plus blackSmithBuff / 10), rounded, with a minimum
                // of 1. E.g. power 12 with no blacksmith buff gives 1.2, so 1.
                int powerBuff = Convert.ToInt32(player.Power * (.1 + (blackSmithBuff / 10)));
                if (powerBuff < 1)
                    powerBuff = 1;

                if (addOrSub == "add")
                {
                    tempPowerBuff += powerBuff;
                    player.Power += powerBuff;
                }
                else if (addOrSub == "sub" && tempPowerBuff > 0)
                {
                    // "sub" removes the whole accumulated gain at once, and only when some gain
                    // exists.
                    player.Power -= tempPowerBuff;
                    tempPowerBuff = 0;
                }
            }
            if (statToChange == "md")
            {
                if (addOrSub == "add")
                {
                    // "md" adds or removes a single magic shield, and removal stops at 0.
                    player.MagicShields++;
                }
                else if (addOrSub == "sub" && player.MagicShields > 0)
                {
                    player.MagicShields--;
                }
            }
            UpdateStats();
        }

        private void LoopTrigger()
        {
            // Runs at the start of the walk and on each Fort landing. It counts the loop, recounts
            // special tiles, then spawns the loop's creatures.
            loopCount++;
            shrineCount = 0;
            bridgeCount = 0;
            swampCount = 0;

            // Shields above 1 are cut back to 1 at each new loop.
            if (player.MagicShields > 0)
                player.MagicShields = 1;

            // Shrines and swamps are counted in EtherealTiles and bridges in PathTiles.
            // SpawnSlimes, ApothecaryCalc and the Bridge spawns read these counts.
            foreach (PathTile pt in _artifacts.EtherealTiles.Where(p => p.tileType == "Shrine"))
            {
                shrineCount++;
            }
            foreach (PathTile pt in _artifacts.EtherealTiles.Where(p => p.tileType == "Swamp"))
            {
                swampCount++;
            }
            ApothecaryCalc();
            foreach (PathTile pt in _artifacts.PathTiles.Where(p => p.tileType == "Bridge"))
            {
                bridgeCount++;
            }

            // No save happens on loop 1. The save runs here, on the main thread, so it sees the
            // run whole and not while the spawns below change it.
            if (loopCount > 1)
                SaveGame();

            // Loop 16 is the only loop that offers the perk choice here.
            if (loopCount == 16)
            {
                UnlockPerk();
            }

            loopLbl.Text = "Loop:" + loopCount.ToString();
            MobLoopModifier();
            LoopTriggerSpawnCreatures();
            SpawnSlimes();

            // Without removeAds, every loop loads ads. On loops 9 and 15, if a video ad is loaded,
            // the game pauses and shows the ads grid.
            if (removeAds == false)
            {
                LoadRewardAdVideo();
                LoadAndPlayInterstitial();
                if (loopCount == 9 && videoAdIsLoaded == true)
                {
                    PauseGame(true);
                    adsGrid.IsEnabled = true;
                    adsGrid.IsVisible = true;
                    TimeLordsIntro();
                }
                if (loopCount == 15 && videoAdIsLoaded == true)
                {
                    PauseGame(true);
                    adsGrid.IsEnabled = true;
                    adsGrid.IsVisible = true;
                    TimeLordsIntro();
                }
            }
        }

        private void UnlockPerk()
        {
            // Pauses the game and picks up to two perks not yet unlocked, then hands them to
            // TimeLordsPerks.
            PauseGame(true);
            Random r = new Random();
            Perk perkUnlocked = null;
            Perk perkUnlocked2 = null;

            // Already unlocked perks are removed from _artifacts.Perks itself, so the list stays
            // shorter for later calls.
            foreach (Perk prk in UnlockedPerks)
            {
                int index1 = _artifacts.Perks.FindIndex(p => p.Name == prk.Name);
                if (index1 > -1)
                    _artifacts.Perks.RemoveAt(index1);
            }

            // With no perks left, both picks stay null. With 1 or 2 left, all of them are offered.
            if (_artifacts.Perks.Count == 1)
            {
                perkUnlocked = _artifacts.Perks[0];
            }
            else if (_artifacts.Perks.Count == 2)
            {
                perkUnlocked = _artifacts.Perks[0];
                perkUnlocked2 = _artifacts.Perks[1];
            }
            else if (_artifacts.Perks.Count > 2)
            {
                // With more than 2, the first pick is removed from the list before the second
                // draw, so the two picks differ. The first pick is not put back.
                int gainPerk = r.Next(0, _artifacts.Perks.Count);
                perkUnlocked = _artifacts.Perks[gainPerk];
                _artifacts.Perks.Remove(perkUnlocked);
                gainPerk = r.Next(0, _artifacts.Perks.Count);
                perkUnlocked2 = _artifacts.Perks[gainPerk];
            }
            TimeLordsPerks(perkUnlocked, perkUnlocked2);

        }


        //This section handles spawning of mobs based on the current loop.
        private void LoopTriggerSpawnCreatures()
        {
            // Spawns by tile type on each loop. Loops that are multiples of 15 force the random
            // spawns, and SpawnExtra adds extras on them.
            Random r = new Random();
            int index = -1;

            foreach (PathTile pt in _artifacts.PathTiles)
            {
                index++;
                int nextIndex;
                int lastIndex;
                // nextIndex and lastIndex are the neighbours on the closed path, e.g. with 20
                // tiles, index 0 has 1 after it and 19 before it.
                if (index == _artifacts.PathTiles.Count - 1)
                    nextIndex = 0;
                else
                    nextIndex = index + 1;
                if (index == 0)
                    lastIndex = _artifacts.PathTiles.Count - 1;
                else
                    lastIndex = index - 1;

                if (pt.tileType == "Cemetary")
                {
                    currentMob = new Skeleton().Create();
                    SpawnCreature(currentMob, pt);
                    SpawnExtra(pt);
                }
                if (pt.tileType == "Cave")
                {
                    // Cave gives a Vampire on loops 15, 30 and so on, and a Bat otherwise.
                    if (loopCount % 15 == 0)
                    {
                        currentMob = new Vampire().Create();
                        SpawnCreature(currentMob, pt);
                    }
                    else
                    {
                        currentMob = new Bat().Create();
                        SpawnCreature(currentMob, pt);
                    }
                }
                if (pt.tileType == "Camp")
                {
                    // r.Next(1, 51) returns 1 to 50, so > 25 is a 50% chance; Camp then gets two
                    // Mosquitos.
                    if (r.Next(1, 51) > 25 || loopCount % 15 == 0)
                    {
                        currentMob = new Mosquitos().Create();
                        SpawnCreature(new Mosquitos().Create(), pt);
                        SpawnCreature(new Mosquitos().Create(), pt);
                        SpawnExtra(pt);
                    }
                }
                if (pt.tileType == "Grove")
                {
                    // A Grove next to a Camp on either side shows the charred image and gets an
                    // Ent instead of a Plant.
                    if (_artifacts.PathTiles[nextIndex].tileType == "Camp" || _artifacts.PathTiles[lastIndex].tileType == "Camp")
                    {
                        ((ImageButton)FindByName(pt.btnId)).Source = "charedGrove.png";
                        currentMob = new Ent().Create();
                        SpawnCreature(currentMob, pt);
                        SpawnExtra(pt);
                    }
                    else
                    {
                        currentMob = new Plant().Create();
                        SpawnCreature(currentMob, pt);
                        SpawnExtra(pt);
                    }
                }
                if (pt.tileType == "Bridge")
                {
                    // > 27 gives a 23 in 50 chance. With more than 2 bridges, r.Next(1, 3) picks 1
                    // or 2, so half of these spawns are a MageTroll.
                    if (r.Next(1, 51) > 27 || loopCount % 15 == 0)
                    {
                        int i = r.Next(1, 3);
                        if (bridgeCount > 2 && i == 2)
                        {
                            currentMob = new MageTroll().Create();
                        }
                        else
                        {
                            currentMob = new Troll().Create();
                        }
                        SpawnCreature(currentMob, pt);
                        SpawnExtra(pt);
                    }
                }

            }

        }

        private void SpawnExtra(PathTile pt)
        {
            // Extras spawn only on loops that are multiples of 15, one per call.
            if (loopCount % 15 == 0)
            {
                Being b;
                string s;
                Random r = new Random();
                // Redraws until the name is not Slime, so allBeings must hold at least one other
                // name for this loop to end.
                do
                {
                    int selector = r.Next(0, allBeings.Count);
                    s = allBeings[selector].Name ;
                } while (s == "Slime");
                
                switch (s)
                {
                    case "Vampire":
                        b = new Vampire().Create();
                        break;
                    case "Skeleton":
                        b = new Skeleton().Create();
                        break;
                    case "Bat":
                        b = new Bat().Create();
                        break;
                    case "Mosquitos":
                        b = new Mosquitos().Create();
                        break;
                    case "Plant":
                        b = new Plant().Create();
                        break;
                    case "Troll":
                        b = new Troll().Create();
                        break;
                    case "Ent":
                        b = new Ent().Create();
                        break;
                    case "MageTroll":
                        b = new MageTroll().Create();
                        break;
                    // Names without a case, such as Cultist, spawn a Bat.
                    default:
                        b = new Bat().Create();
                        break;
                }
                // SpawnCreature drops the extra if the tile already holds 3 beings.
                SpawnCreature(b, pt);
            }

        }

        private List<Being> GiveMobsUniqueName(List<Being> mobs)
        {
            // Numbers repeats of the first mob's name, e.g. Bat, Bat, Bat become Bat, Bat 2, Bat
            // 3.
            int counter = 1;
            currentMob = mobs[0];
            foreach (Being b in mobs.Where(s => s.Name == currentMob.Name))
            {
                if (counter > 1)
                    b.Name = b.Name + " " + counter;

                counter++;
            }
            // In a group of 3 where the last two share a different name, the third gets " 2", e.g.
            // Troll, Bat, Bat become Troll, Bat, Bat 2. This reads the mobCount field set by the
            // last HowManyMobs call.
            if (mobCount == 3 && mobs[1].Name == mobs[2].Name)
                mobs[2].Name = mobs[2].Name + " 2";

            return mobs;
        }

        private void SpawnSlimes()
        {
            Random r = new Random();
            // The first pass spawns at most maxSpawnCount. minSpawnCount is 5 on loop 1 and 3 on
            // later loops.
            int minSpawnCount = 3;
            int maxSpawnCount = 8;
            int emptyTileCounter = 0;
            if (loopCount == 1)
                minSpawnCount = 5;
            else
                minSpawnCount = 3;

            Random r2 = new Random();

            OccupiedTiles.Clear();
            UnOccupiedTiles.Clear();

            foreach (PathTile pt in _artifacts.PathTiles)
            {
                // A tile counts as free for spawns only if it has no type and at most one being.
                if (pt.tileType != null || pt.Beings.Count > 1)
                    OccupiedTiles.Add(pt);
                else
                    UnOccupiedTiles.Add(pt);

                if (pt.tileType == null)
                    emptyTileCounter++;
            }

            // emptyTileCounter counts tiles with no type; UnlockSecretPerk uses it to judge how
            // built up the path is.
            UnlockSecretPerk(emptyTileCounter);

            int randomTileSelect;
            int i = 0;
            int randomChance;
            int shrinesAdjust;
            shrinesAdjust = shrineCount;

            foreach (PathTile pt in UnOccupiedTiles)
            {
                // Each free tile has a 21 in 100 chance, since r2.Next(1, 101) > 79 holds for 80
                // to 100.
                if (r2.Next(1, 101) > 79)
                {
                    // A draw below 2 from r2.Next(0, shrines + 1) makes a Slime. With 0 or 1
                    // shrine it is always a Slime; with 3 shrines it is a Slime half the time.
                    if (r2.Next(0, shrinesAdjust + 1) < 2)
                        SpawnCreature(new Slime().Create(), pt);
                    else
                        SpawnCreature(new Cultist().Create(), pt);
                    i++;
                }
                // The cap is checked after each tile, so at most 8 spawns happen in this pass.
                if (i == maxSpawnCount)
                    break;
            }

            // The minimum cannot exceed the number of free tiles, and with none free no top-up
            // runs.
            if (UnOccupiedTiles.Count < minSpawnCount)
                minSpawnCount = UnOccupiedTiles.Count;
            if (minSpawnCount > 0)
            {
                // Starting from i tops up to the minimum with random tiles. r.Next(1, Count + 1)
                // can pick any free tile, and the same tile can be picked more than once.
                for (; i < minSpawnCount; i++)
                {
                    randomTileSelect = r2.Next(1, UnOccupiedTiles.Count + 1);
                    // Here only a draw of 0 gives a Slime, e.g. 1 in 4 with 3 shrines. A pick on a
                    // tile that already holds 3 beings spawns nothing but still counts toward the
                    // minimum.
                    randomChance = r2.Next(0, shrinesAdjust + 1);
                    if (randomChance == 0)
                        SpawnCreature(new Slime().Create(), UnOccupiedTiles[randomTileSelect - 1]);
                    else
                        SpawnCreature(new Cultist().Create(), UnOccupiedTiles[randomTileSelect - 1]);
                }
            }
        }


        private void UnlockSecretPerk(int tileTypeEmpty)
        {
            // Skipped once Spellcast is in UnlockedPerks.
            if (!UnlockedPerks.Exists(p => p.Name == "Spellcast"))
            {
                // Unlocks after loop 18 when more than 74% of path tiles have a type, e.g. 32
                // typed tiles of 40 is 80%. unlockSP is a field, and nothing here clears it once
                // set.
                if ((((_artifacts.PathTiles.Count - tileTypeEmpty) / (double)_artifacts.PathTiles.Count) * 100) > 74 && loopCount > 18)
                {
                    unlockSP = true;
                }
                if (unlockSP)
                {
                    PauseGame(true);
                    Perk p = new Spellcast().Create();
                    TimeLordsPerks(p, null);
                    perkText.Text = "Your courageous achievments have earned you the Time Lord's Boon! Secret Perk Unlocked!";
                }
            }
        }


        //This secton handles combat

        private void ClearMobImages(int x, int y)
        {

            // Sets the shared pathTile field to the tile at these coordinates, so a tile must
            // exist there.
            pathTile = _artifacts.PathTiles.Find(t => t.pathX == x && t.pathY == y);

            foreach (Being b in pathTile.Beings)
            {
                // Each being's image is found by its mobiID, and beings without a matching image
                // are skipped.
                Image mobImage = mobImages.Find(m => m.ClassId == b.mobiID);
                if (mobImage != null)
                {
                    mobImage.Source = null;
                    mobImage.IsVisible = false;
                    mobImages.Remove(mobImage);
                    pathGrid.Children.Remove(mobImage);
                }

            }

            // The tile's Beings list is emptied after the images, whether or not each being had
            // one.
            pathTile.Beings.Clear();
        }

        // this section handles creature spawning

        private void SpawnCreature(Being spawn, PathTile _pt)
        {
            // Sets the shared mobCount to the tile's current count. A tile with 3 or more beings
            // gets no spawn and no image.
            mobCount = HowManyMobs(_pt);

            if (mobCount < 3)
            {
                Image mi = new Image();
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                // The handler keeps the tile the image was spawned on.
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    MobImageTapped(_pt);
                };
                // ClassId is "mobi" plus a counter that rises with each spawn. It becomes the
                // being's mobiID, which SlimeMove and ClearMobImages use to find this image.
                mi.ClassId = "mobi" + dynMobImage.ToString();
                dynMobImage++;
                mi.BackgroundColor = Color.Transparent;
                mi.Aspect = Aspect.Fill;
                mi.GestureRecognizers.Add(tapGestureRecognizer);
                mi.IsVisible = true;



                if (mi != null)
                {
                    mi.Source = spawn.imageSource;
                    Grid.SetRow(mi, _pt.pathX);
                    Grid.SetColumn(mi, _pt.pathY);

                    // Placement depends on the beings already there. None gives scale 1 and no
                    // margin, one gives a right margin of 25 and scale 1.5, and two give a left
                    // margin of 25 and scale 1.4.
                    if (mobCount == 1)
                    {
                        mi.Margin = new Thickness(0, 0, 25, 15);
                        mi.Scale = 1.5;
                    }
                    else if (mobCount == 2)
                    {
                        mi.Margin = new Thickness(25, 0, 0, 15);
                        mi.Scale = 1.4;
                    }
                    else
                    {
                        mi.Margin = new Thickness(0, 0, 0, 0);
                        mi.Scale = 1;
                    }

                    spawn.mobiID = mi.ClassId;

                    pathGrid.Children.Add(mi);
                    mobImages.Add(mi);
                    // The being is added to the PathTiles entry at the tile's coordinates, which
                    // is where the rest of this code reads Beings.
                    _artifacts.PathTiles.Find(t => t.pathX == _pt.pathX && t.pathY == _pt.pathY).Beings.Add(spawn);
                }
            }
        }

        private void MobImageTapped(PathTile _pt)
        {
            // A tap selects the tile as a spell target only while the cast button is visible. The
            // old selection loses its border, and the new tile's button gets a blue border 2 wide.
            if (castButton.IsVisible)
            {
                if (selectedImageTile != null)
                {
                    selectedImageTile.BorderWidth = 0;
                }
                var tile = (ImageButton)FindByName(_pt.btnId);
                tile.BorderColor = Color.Blue;
                tile.BorderWidth = 2;
                // selectedTile, selectedImageTile and spellCastPathTile together hold the current
                // spell target.
                selectedTile = tile.ClassId;
                selectedImageTile = tile;
                spellCastPathTile = _pt;
            }
        }

        private List<string> GetTileBeings(int x, int y)
        {
            // Returns beingTypes of the tile at row x and column y; with no tile there, this
            // throws.
            return _artifacts.PathTiles.Find(t => t.pathX == x && t.pathY == y).beingTypes;
        }

        private int HowManyMobs(PathTile pathTile)
        {
            // A null Beings list counts as 0.
            if (pathTile.Beings == null)
                return 0;

            return pathTile.Beings.Count();
        }

        private PathTile GetPathTile(int x, int y)
        {
            // Returns null when no tile has these coordinates, as List.Find does.
            return _artifacts.PathTiles.Find(t => t.pathX == x && t.pathY == y);
        }
    }
}
