/*
 * Runs the Explore page's turn-based combat and the stat and loot-bar handling around it. Fight
 * first scales each mob with UpgradeMobInit/UpgradeMob, using finalModifier from MobLoopModifier,
 * then shuffles the mobs and loops. In each pass the hero hits the first living mob and then each
 * living mob strikes back in list order, with fightSpeed delays between steps. FightHealthUpdate
 * clamps dead mobs and records kills, and EndFight refreshes mobCombinedHealth, which decides when
 * the loop stops. The two UpdateStats overloads apply or remove an item's stats against avoidCap
 * and lifeGainCap. LootClicked uses the selected loot's StyleId to choose which path-tile buttons
 * are enabled.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;

using Plugin.SimpleAudioPlayer;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using static loopChamp.Helper.Artifacts;



namespace loopChamp.Views
{
    public partial class Explore : ContentPage
    {
        /// <summary>
        /// Expects one to three mobs, since only three image slots and three attack blocks exist.
        /// The page fields player, playerHealth, mobCombinedHealth and summary are read and changed
        /// throughout. The method ends after a defeat alert or once the win handling finishes.
        /// </summary>
        private async Task Fight(List<Being> mobs)
        {
            int targetIndex = 0;

            // One generator serves every hero hit roll in this fight. Mob rolls use their own
            // generator in AttackPlayer.
            Random rnd = new Random();

            fightGrid.IsEnabled = true;
            fightGrid.IsVisible = true;
            closeFight.IsVisible = false;
            // The second and third mob slots are shown only when those mobs exist. Later code
            // guards every mobs[1] and mobs[2] access with the same count checks.
            if (mobs.Count > 1)
                mob2F.IsVisible = true;
            if (mobs.Count > 2)
                mob3F.IsVisible = true;
            hitResult.Text = "";
            mobFStats.FontFamily = "Pixel";

            //UPGRADE MOBS
            mobs = UpgradeMobInit(mobs);
            // Shuffling after the upgrade keeps each mob's fightStats with that mob. The resulting
            // order matters: mobs[0] is targeted first and attacks first.
            mobs = RandomizeMobOrder(mobs);
            // Unique names are applied only with two or more mobs.
            if (mobs.Count > 1)
                mobs = GiveMobsUniqueName(mobs);
            mobFLbl.Text = mobs[0].Name + " HP:" + mobs[0].Health.ToString();           

            // On the first pass mobCombinedHealth is the sum that UpgradeMobInit added up. Later
            // it is reassigned only by EndFight, which breaks out as soon as the sum drops below
            // 1.
            while (player.Health > 0 & mobCombinedHealth > 0)
            {
                playerF.Source = "Stance1.png";

                // Dead mobs are clamped to 0 and their images refreshed before a target is chosen.
                mobs = FightHealthUpdate(mobs);

                // While the combined health is positive and dead mobs sit at 0, at least one mob
                // has positive health, so FindIndex returns a real index here rather than -1.
                targetIndex = mobs.FindIndex(b => b.Health > 0);

                mobFLbl.Text = mobs[targetIndex].Name + " HP:" + mobs[targetIndex].Health.ToString();
                mobFStatsHeader.Text = mobs[targetIndex].Name;
                mobFStats.Text = mobs[targetIndex].fightStats;                                               

                await Task.Delay(fightSpeed);

                // Resets each slot to its guard or dead image, which replaces any attack pose left
                // from the mobs' turn in the previous pass.
                mobF.Source = mobs[0].fightCurrentImg;
                if (mobs.Count > 1)
                    mob2F.Source = mobs[1].fightCurrentImg;
                if (mobs.Count > 2)
                    mob3F.Source = mobs[2].fightCurrentImg;
                playerF.Source = "Stance2.png";
                heroAttackSp.Play();

                await Task.Delay(50);
                playerF.Source = "Stance3.png";

                // AOE HERE
                ApplyAOE(mobs);

                // ApplyAOE is not awaited, but an async method runs synchronously up to its first
                // await, so the AOE damage is already on the mobs when this update clamps them.
                mobs = FightHealthUpdate(mobs);

                // If the AOE alone killed every mob, the fight ends here and the hero's normal
                // strike is skipped.
                mobCombinedHealth = EndFight(mobs, mobCombinedHealth);
                if (mobCombinedHealth < 1)
                    break;

                targetIndex = mobs.FindIndex(b => b.Health > 0);

                // rnd.Next(1, 100) yields 1 to 99, and the hit lands when isAvoided is true, that
                // is, when the roll exceeds the target's Avoid. With Avoid 30, the 69 rolls from
                // 31 to 99 land. With Avoid 99 or more, no hit ever lands.
                Boolean isAvoided = (rnd.Next(1, 100) > mobs[targetIndex].Avoid);
                // Physical damage is Power minus Defense with a floor of 1. For example, Power 12
                // against Defense 15 gives -3, which becomes 1.
                int attackDamage = player.Power - mobs[targetIndex].Defense;
                if (attackDamage < 1)
                    attackDamage = 1;

                // physical damage
                if (isAvoided)
                {
                    if (player.LifeGain > 0 && attackDamage > 0)
                    {
                        int healAmount = 0;
                        // The heal is damage / 100 × LifeGain, and Convert.ToInt32 on a decimal
                        // rounds halves to even. Damage 20 with LifeGain 15 heals 3. Damage 10
                        // with LifeGain 25 gives 2.5, which rounds to 2. Any result below 1 is
                        // raised to 1.
                        healAmount = Convert.ToInt32(((decimal)attackDamage / 100) * player.LifeGain);
                        if (healAmount < 1)
                            healAmount = 1;
                        HealBeing(player, healAmount);
                        healResult.Text = healAmount.ToString();
                        healResult.IsVisible = true;
                    }

                    hitResult.Text = attackDamage.ToString();
                    hitResult.IsVisible = true;
                    // The full damage is counted even when it exceeds the target's remaining
                    // health.
                    summary.dmgDealt += attackDamage;
                    mobs[targetIndex].Health = mobs[targetIndex].Health - attackDamage;
                }
                else
                {
                    hitResult.Text = "Avoided";
                    hitResult.IsVisible = true;
                }

                // magic damage
                if (player.Magic > mobs[targetIndex].MagicDefense)
                {
                    int attackMagic = player.Magic - mobs[targetIndex].MagicDefense;
                    magicResult.Text = attackMagic.ToString();
                    magicResult.IsVisible = true;
                    summary.dmgDealt += attackMagic;
                    mobs[targetIndex].Health = mobs[targetIndex].Health - attackMagic;
                }

                // This call is not awaited, so the heal-label rise plays while the following
                // checks and the delay run.
                AnimateResults(false);

                mobs = FightHealthUpdate(mobs);

                // A second end check, this time after the hero's strike. It uses the health that
                // FightHealthUpdate has just clamped.
                mobCombinedHealth = EndFight(mobs, mobCombinedHealth);
                if (mobCombinedHealth < 1)
                    break;

                // Retargets in case the strike killed the previous target. The label then shows
                // the new first living mob.
                targetIndex = mobs.FindIndex(b => b.Health > 0);

                mobFLbl.Text = mobs[targetIndex].Name + " HP:" + mobs[targetIndex].Health.ToString();
                await Task.Delay(fightSpeed);
                AnimateResults(true);
                healResult.IsVisible = false;
                playerF.Source = "Stance1.png";

                hitResult.Text = "";
                hitResult.IsVisible = false;
                magicResult.Text = "";
                magicResult.IsVisible = false;
                healResult.IsVisible = false;

                // Each living mob attacks in slot order. A break after any attack that leaves the
                // player below 1 HP skips the remaining mobs and ends the loop.
                if (mobs[0].Health > 0)
                {
                    mobFLbl.Text = mobs[0].Name + " HP:" + mobs[0].Health.ToString();
                    mobFStatsHeader.Text = mobs[0].Name;
                    mobFStats.Text = mobs[0].fightStats;
                    mobF.Source = mobs[0].fightAttack;
                    AttackPlayer(mobs[0]);
                    // mobs[0] is alive here, so targetIndex from above is 0. This shows mobs[0]'s
                    // HP after any lifesteal from its attack.
                    mobFLbl.Text = mobs[targetIndex].Name + " HP:" + mobs[targetIndex].Health.ToString();
                    await Task.Delay(fightSpeed);
                    mhitResult.Text = "";
                    mhitResult.IsVisible = false;
                    mMagicResult.Text = "";
                    mMagicResult.IsVisible = false;
                    mhealResult.IsVisible = false;
                    if (player.Health < 1)
                        break;
                }
                if (mobs.Count > 1 && mobs[1].Health > 0)
                {
                    mobFLbl.Text = mobs[1].Name + " HP:" + mobs[1].Health.ToString();
                    mobFStatsHeader.Text = mobs[1].Name;
                    mobFStats.Text = mobs[1].fightStats;
                    mob2F.Source = mobs[1].fightAttack;
                    AttackPlayer(mobs[1]);
                    mobFLbl.Text = mobs[1].Name + " HP:" + mobs[1].Health.ToString();
                    await Task.Delay(fightSpeed);
                    mhitResult.Text = "";
                    mhitResult.IsVisible = false;
                    mMagicResult.Text = "";
                    mMagicResult.IsVisible = false;
                    mhealResult.IsVisible = false;
                    if (player.Health < 1)
                        break;
                }
                if (mobs.Count > 2 && mobs[2].Health > 0)
                {
                    mobFLbl.Text = mobs[2].Name + " HP:" + mobs[2].Health.ToString();
                    mobFStatsHeader.Text = mobs[2].Name;
                    mobFStats.Text = mobs[2].fightStats;
                    mob3F.Source = mobs[2].fightAttack;
                    AttackPlayer(mobs[2]);
                    mobFLbl.Text = mobs[2].Name + " HP:" + mobs[2].Health.ToString();
                    await Task.Delay(fightSpeed);
                    mhitResult.Text = "";
                    mhitResult.IsVisible = false;
                    mMagicResult.Text = "";
                    mMagicResult.IsVisible = false;
                    mhealResult.IsVisible = false;
                    if (player.Health < 1)
                        break;
                }
            }

            // end fight prematurely if player health reduce to zero
            if (player.Health < 1)
            {
                // Health is floored to 0 before the loss alert. EndGame runs only after the player
                // dismisses the alert.
                playerHealth = 0;
                await DisplayAlert("LOST", "You have been defeated!", "OK");
                EndGame();
            }

            // player has won fight
            else if ((mobs.Count == 1 && mobs[0].Health < 1) || (mobs.Count == 2 && mobs[1].Health < 1) || (mobs.Count == 3 && mobs[2].Health < 1))
            {
                // Win handling runs when the last slot's mob is below 1 HP. With the player alive,
                // the loop exits only through the EndFight breaks, where all clamped mob health
                // sums to below 1. PreCloseFight is not awaited.
                PreCloseFight();
                // killedBoss and highDifficulty are page fields recomputed from this fight's mobs
                // before DropLoot runs. A single boss among the mobs sets killedBoss.
                killedBoss = false;
                highDifficulty = 0;
                for (int i = 0; i < mobs.Count; i++)
                {
                    if (mobs[i].boss)
                        killedBoss = true;
                    if (mobs[i].difficulty > highDifficulty)
                        highDifficulty = mobs[i].difficulty;
                }

                DropLoot();

                if (pauseAfterFight)
                    PauseGame(true);            

                Buff("sub", "power");
                // The one-second wait comes before the fight view fades out. The mob images are
                // then cleared for the next fight.
                await Task.Delay(1000);
                closeFightFade();
                magicResult.Text = "";
                magicResult.IsVisible = false;
                mhealResult.IsVisible = false;
                mobF.Source = null;
                mob2F.Source = null;
                mob3F.Source = null;
            }
        }

        /// <summary>
        /// Keeps the label text up to and including its last colon and appends 0. For example,
        /// "Goblin HP:3" becomes "Goblin HP:0". With no colon, LastIndexOf gives -1, Substring(0,
        /// 0) is empty, and the label becomes "0".
        /// </summary>
        private async Task PreCloseFight()
        {
            int index = mobFLbl.Text.LastIndexOf(":");
            string result = mobFLbl.Text.Substring(0, index + 1);

            mobFLbl.Text = result + "0";

            await AnimateResults(false);
            await AnimateResults(true);            
        }


        /// <summary>
        /// randy ranges from 0 to 3. Two mobs keep their order only on 0 (one chance in four) and
        /// are swapped otherwise. Three mobs get one of the orders 012, 102, 210 or 021, each one
        /// chance in four. A list of zero or one mob is returned as is, while larger lists come
        /// back as a new list.
        /// </summary>
        private List<Being> RandomizeMobOrder(List<Being> mobs)
        {
            if (mobs.Count > 1)
            {
                List<Being> orderedMobs = new List<Being>();
                int randy = new Random().Next(0, 4);

                if (mobs.Count == 2)
                {
                    if (randy == 0)
                    {
                        orderedMobs.Add(mobs[0]);
                        orderedMobs.Add(mobs[1]);
                    }
                    else
                    {
                        orderedMobs.Add(mobs[1]);
                        orderedMobs.Add(mobs[0]);
                    }
                }

                if (mobs.Count == 3)
                {
                    if (randy == 0)
                    {
                        orderedMobs.Add(mobs[0]);
                        orderedMobs.Add(mobs[1]);
                        orderedMobs.Add(mobs[2]);
                    }
                    if (randy == 1)
                    {
                        orderedMobs.Add(mobs[1]);
                        orderedMobs.Add(mobs[0]);
                        orderedMobs.Add(mobs[2]);
                    }
                    if (randy == 2)
                    {
                        orderedMobs.Add(mobs[2]);
                        orderedMobs.Add(mobs[1]);
                        orderedMobs.Add(mobs[0]);
                    }
                    if (randy == 3)
                    {
                        orderedMobs.Add(mobs[0]);
                        orderedMobs.Add(mobs[2]);
                        orderedMobs.Add(mobs[1]);
                    }
                }
                return orderedMobs;
            }
            return mobs;
        }

        /// <summary>
        /// Subtracts player.Aoe from every mob, dead ones included, so health can go below 0 until
        /// FightHealthUpdate clamps it. The overlays fade over 300 ms, then are hidden and restored
        /// instantly to full opacity so the next use starts visible.
        /// </summary>
        async void ApplyAOE(List<Being> mobs)
        {
            foreach (Being m in mobs)
            {
                if (player.Aoe > 0)
                {
                    m.Health = m.Health - player.Aoe;
                    mobFaoe.IsVisible = true;
                    if (mobs.Count > 1)
                        mob2Faoe.IsVisible = true;
                    if (mobs.Count > 2)
                        mob3Faoe.IsVisible = true;
                }
            }
            await Task.WhenAll(mobFaoe.FadeTo(0, 300), mob2Faoe.FadeTo(0, 300), mob3Faoe.FadeTo(0, 300));
            mobFaoe.IsVisible = false;
            mobFaoe.FadeTo(1, 0);
            mob2Faoe.IsVisible = false;
            mob2Faoe.FadeTo(1, 0);
            mob3Faoe.IsVisible = false;
            mob3Faoe.FadeTo(1, 0);
        }

        /// <summary>
        /// Acts only when the player has LifeGain. Passing false enlarges the heal label to twice
        /// its scale while it rises to translation y -100 over 800 ms. Passing true moves it
        /// instantly to y 100 and hides it.
        /// </summary>
        private async Task AnimateResults(bool reset)
        {
            if (reset)
            {
                if (player.LifeGain > 0)
                {
                    await healResult.TranslateTo(0, 100, 0);
                    healResult.IsVisible = false;
                }
            }
            else
            {
                if (player.LifeGain > 0)
                {
                    // The scale-back waits for the enlarge; run at once, it would cancel it.
                    double scale = healResult.Scale;
                    await Task.WhenAll(
                    healResult.ScaleTo(scale * 2, 500),
                    healResult.TranslateTo(0, -100, 800)
                    );
                    await healResult.ScaleTo(scale, 500);
                }
            }
        }

        /// <summary>
        /// upgradeModifier is a field that only ever grows, so every call can raise it again. At
        /// loopCount 8 with upgradeModifier 0, it becomes 1 and finalModifier becomes 9. At
        /// loopCount 16 it gains 2 in the same call. At loopCount 1, finalModifier is just 1.
        /// </summary>
        private void MobLoopModifier()
        {
            finalModifier = loopCount;

            if (loopCount % 2 == 0 && loopCount > 7)
                upgradeModifier++;
            if (loopCount > 15)
                upgradeModifier++;
            if (loopCount > 1)
                finalModifier = loopCount + upgradeModifier;
        }

        /// <summary>
        /// UpgradeMob changes and returns the same Being it receives, so m and upgradedMob are one
        /// object. The Max HP and Damage shown in fightStats are therefore the upgraded values.
        /// Each mob's health is added to the current mobCombinedHealth.
        /// </summary>
        private List<Being> UpgradeMobInit(List<Being> mobs)
        {
            List<Being> upgradedMobs = new List<Being>();
            Being upgradedMob;
            foreach (Being m in mobs)
            {
                upgradedMob = UpgradeMob(m, finalModifier);
                mobCombinedHealth += upgradedMob.Health;
                upgradedMob.fightStats = "Level: " + finalModifier.ToString() + Environment.NewLine +
                    "Max HP: " + m.Health + Environment.NewLine +
                    "Damage: " + (m.Power + m.Magic) + Environment.NewLine +
                    "Desc: " + m.desc;
                upgradedMobs.Add(upgradedMob);
            }
            return upgradedMobs;
        }

        /// <summary>
        /// The corruption bonuses apply only when loopCount is exactly 15, in three bands by
        /// corruptAmount. Every band raises MaxHP, LifeGain and Avoid more than the others, and the
        /// scale factors used below for Defense, Magic and Power.
        /// </summary>
        private Being UpgradeMob(Being _being, int _finalModifier)
        {
            double upLifeGain = _finalModifier;
            double upAvoid = _finalModifier;
            double upDef = 0.45;
            double upMagic = 0.45;
            double upPower = 0.5;

            if (loopCount == 15) // corruption effect
            {
                if (corruptAmount > 85)
                {
                    _being.MaxHP += corruptAmount * 2;
                    upLifeGain += corruptAmount / 2;
                    upAvoid += corruptAmount / 2;
                    upDef += corruptAmount / 2;
                    upMagic += corruptAmount / 2;
                    upPower += corruptAmount / 2;
                }
                else if (corruptAmount > 68)
                {
                    _being.MaxHP += Convert.ToInt32(corruptAmount * 1.1);
                    upLifeGain += corruptAmount / 3;
                    upAvoid += corruptAmount / 3;
                    upDef += corruptAmount / 100.0;
                    upMagic += corruptAmount / 100.0;
                    upPower += corruptAmount / 100.0;
                }
                else
                {
                    _being.MaxHP += corruptAmount;
                    upLifeGain += corruptAmount / 4;
                    upAvoid += corruptAmount / 4;
                    upDef += corruptAmount / 100.0;
                    upMagic += corruptAmount / 100.0;
                    upPower += corruptAmount / 100.0;
                }
            }

            // MaxHP grows by half of itself times the modifier. For example, MaxHP 20 with
            // modifier 3 adds 30, giving 50. Health is then set to the new MaxHP.
            _being.MaxHP += _being.MaxHP / 2 * _finalModifier;
            _being.Health = _being.MaxHP;
            // A stat at 0 stays 0, so upgrades only scale stats the mob already has.
            if (_being.Avoid > 0)
                _being.Avoid = Convert.ToInt32(_being.Avoid + upAvoid);
            if (_being.LifeGain > 0)
                _being.LifeGain = Convert.ToInt32(_being.LifeGain + upLifeGain);
            // Defense, Magic and MagicDefense round before multiplying by the modifier. Defense 4
            // with factor 0.45 and modifier 2 gives round(1.8) = 2, times 2 adds 4, for a total of
            // 8. MagicDefense reuses the Magic factor.
            if (_being.Defense > 0)
                _being.Defense += Convert.ToInt32(_being.Defense * upDef) * _finalModifier;
            if (_being.Magic > 0)
                _being.Magic += Convert.ToInt32(_being.Magic * upMagic) * _finalModifier;
            // Power rounds after the modifier and adds the modifier once more. Power 10 with
            // factor 0.5 and modifier 2 adds 10 + 2, giving 22.
            if (_being.Power > 0)
                _being.Power += Convert.ToInt32(_being.Power * upPower * _finalModifier) + _finalModifier;
            if (_being.MagicDefense > 0)
                _being.MagicDefense += Convert.ToInt32(_being.MagicDefense * upMagic) * _finalModifier;

            int converter = 0;
            // Avoid above avoidCap is cut to the cap, and a tenth of the excess, truncated, goes
            // to Defense. An excess of 25 adds 2.
            if (_being.Avoid > avoidCap)
            {
                converter = _being.Avoid - avoidCap;
                _being.Defense += (int)(converter * 0.1);
                _being.Avoid = avoidCap;
                converter = 0;
            }
            // LifeGain above lifeGainCap is cut to the cap, and 15% of the excess, truncated, goes
            // to MaxHP. An excess of 20 adds 3.
            if (_being.LifeGain > lifeGainCap)
            {
                converter = _being.LifeGain - lifeGainCap;
                _being.MaxHP += (int)(converter * 0.15);
                _being.LifeGain = lifeGainCap;
            }

            
            return _being;
        }

        /// <summary>
        /// Sums the health of up to three mobs. For any other count, the value passed in comes back
        /// unchanged. The parameter hides the field of the same name, so callers assign the result
        /// back to the field.
        /// </summary>
        private int EndFight(List<Being> mobs, int mobCombinedHealth)
        {
            if (mobs.Count == 1)
                mobCombinedHealth = mobs[0].Health;
            if (mobs.Count == 2)
                mobCombinedHealth = mobs[0].Health + mobs[1].Health;
            if (mobs.Count == 3)
                mobCombinedHealth = mobs[0].Health + mobs[1].Health + mobs[2].Health;
            return mobCombinedHealth;

        }

        private void AttackPlayer(Being being)
        {
            // The attack sound is loaded fresh from the mob's attackSound resource before every
            // strike.
            mobAttackSp.Load(GetStreamFromFile("Audio." + being.attackSound));
            mobAttackSp.Play();

            int defenseResult = 0;
            Random random = new Random();
            // Uses the same rule as the hero's roll: the hit lands when a roll from 1 to 99
            // exceeds the player's Avoid.
            bool isAvoided = (random.Next(1, 100) > player.Avoid);
            // Damage is Power minus the player's Defense, floored at 1, so the later test for
            // below 0 cannot change it.
            defenseResult = being.Power - player.Defense;
            if (defenseResult < 1)
                defenseResult = 1;
            if (defenseResult < 0)
                defenseResult = 0;

            double modMagicResult;

            // physical attacks
            if (isAvoided)
            {
                mhitResult.Text = defenseResult.ToString();
                mhitResult.IsVisible = true;
                // Damage is taken from playerHealth, while the label at the end of the method
                // shows player.Health.
                playerHealth = playerHealth - defenseResult;
                if (being.LifeGain > 0 && defenseResult > 0)
                {
                    int healAmount = 0;
                    // The mob heals with the same lifesteal formula the hero uses.
                    healAmount = Convert.ToInt32(((decimal)defenseResult / 100) * being.LifeGain);
                    if (healAmount < 1)
                        healAmount = 1;
                    HealBeing(being, healAmount);
                    mhealResult.Text = healAmount.ToString();
                    mhealResult.IsVisible = true;
                }
            }
            else
            {
                mhitResult.Text = "Avoided";
                mhitResult.IsVisible = true;
            }

            // magic attacks
            modMagicResult = being.Magic;
            if (player.MagicShields > 0 )
            {
                modMagicResult = being.Magic * apothecaryBuff;
                modMagicResult = being.Magic - modMagicResult;
                playerHealth = playerHealth - Convert.ToInt32(modMagicResult);
            }
            else
                playerHealth = playerHealth - being.Magic;

            // One shield is used up per attack from a mob that has magic. A mob without Magic
            // leaves the shields alone.
            if (being.Magic > 0)
            {
                mMagicResult.IsVisible = true;
                mMagicResult.Text = Convert.ToInt32(modMagicResult).ToString();
                if (player.MagicShields > 0)
                    player.MagicShields--;
            }            

            playerFLbl.Text = "HP:" + player.Health.ToString();
        }

        /// <summary>
        /// Shows living mobs in their guard image. It also tracks the highest-Power dead mob seen,
        /// across every call, in summary.
        /// </summary>
        private List<Being> FightHealthUpdate(List<Being> mobs)
        {
            foreach (Being mob in mobs)
            {
                if (mob.Health > 0)
                {
                    mob.fightCurrentImg = mob.fightGuard;
                }
                // Health below 1 is clamped to 0. This runs on every call, so a mob is counted in
                // numberKilled only on the update that first shows it dead.
                if (mob.Health < 1)
                {
                    if (mob.fightCurrentImg != mob.fightDead)
                        summary.numberKilled++;
                    mob.fightCurrentImg = mob.fightDead;
                    mob.Health = 0;
                    if (mob.Power > summary.strongMobPower)
                    {
                        summary.strongMobPower = mob.Power;
                        summary.strongMobName = mob.Name;
                        summary.strongMobLevel = loopCount;
                    }

                }
            }
            mobF.Source = mobs[0].fightCurrentImg;
            if (mobs.Count > 1)
                mob2F.Source = mobs[1].fightCurrentImg;
            if (mobs.Count > 2)
                mob3F.Source = mobs[2].fightCurrentImg;
            // Normalizes the recorded name. Names containing "Mage Troll" collapse to that. Any
            // other name loses its spaces and the digits 2 and 3, so "Cave Bat 2" becomes
            // "CaveBat".
            if (summary.strongMobName != null)
            {
                if (summary.strongMobName.Contains("Mage Troll"))
                    summary.strongMobName = "Mage Troll";
                else
                {
                    summary.strongMobName = summary.strongMobName.Replace(" ", "");
                    summary.strongMobName = summary.strongMobName.Replace("2", "");
                    summary.strongMobName = summary.strongMobName.Replace("3", "");
                }
            }
            return mobs;
        }

        /// <summary>
        /// Polls every 10 ms and finishes once fightGrid is hidden. This lets a caller await the
        /// end of the fight display.
        /// </summary>
        private async Task ForClosedFightGrid()
        {
            while(fightGrid.IsVisible == true)
            {
                await Task.Delay(10);
            }
        }

        private void UpdateHealth()
        {          
            playerHPVal.Text = player.Health.ToString();
            // The float cast makes this a floating-point division. A MaxHP of 0 therefore gives a
            // non-finite progress value instead of an exception.
            healthProg.Progress = (float)player.Health / player.MaxHP;
        }

        private void UpdateStats()
        {
            maxHPval.Text = player.MaxHP.ToString();
            powerval.Text = player.Power.ToString();            
            AOEval.Text = player.Aoe.ToString();
            lifeGainval.Text = player.LifeGain.ToString();
            magicval.Text = player.Magic.ToString();
            avoidval.Text = player.Avoid.ToString();
            defval.Text = player.Defense.ToString();
            magicShieldval.Text = player.MagicShields.ToString();
            // The leading spaces pad the labels so the colons line up in the monospaced stats
            // panel.
            player.fightStats = Environment.NewLine + "Hero" + Environment.NewLine +
                "   Max HP: " + player.MaxHP + Environment.NewLine +
                "    Power: " + player.Power + Environment.NewLine +
                "  Defense: " + player.Defense + Environment.NewLine +
                "Avoidance: " + player.Avoid + Environment.NewLine +
                "  LifeGain: " + player.LifeGain + Environment.NewLine +
                "    Magic: " + player.Magic + Environment.NewLine +
                "      AOE: " + player.Aoe + Environment.NewLine;             
        }

        /// <summary>
        /// An addRemove of 1 equips the item and 0 unequips it. Any other value only refreshes the
        /// labels.
        /// </summary>
        private void UpdateStats(Item item, int addRemove)
        {           
            int converter = 0;
            if (addRemove == 1)
            {
                player.MaxHP += item.health;
                player.Power += item.power;
                player.Aoe += item.aoe;
                player.LifeGain += item.lifeGain;
                player.Magic += item.magic;
                player.Avoid += item.avoid;
                player.Defense += item.defense;
                // The Defense and MaxHP gained from capping are stored on the item as bonusDefense
                // and bonusHealth, and unequipping subtracts them again. If Avoid reaches avoidCap
                // + 25, for example, 2 Defense is added and stored.
                if (player.Avoid > avoidCap)
                {
                    converter = player.Avoid - avoidCap;
                    converter = (int)(converter * 0.1);
                    player.Defense += converter;
                    item.bonusDefense = converter;
                    player.Avoid = avoidCap;
                    converter = 0;
                }
                if (player.LifeGain > lifeGainCap)
                {
                    converter = player.LifeGain - lifeGainCap;
                    converter = (int)(converter * 0.15);
                    player.MaxHP += converter;
                    item.bonusHealth = converter;
                    player.LifeGain = lifeGainCap;
                }
            }
            if (addRemove == 0)
            {
                // Removes the item's health together with any MaxHP it earned through the LifeGain
                // cap.
                player.MaxHP -= item.health + item.bonusHealth;
                player.Power -= item.power;
                player.Aoe -= item.aoe;

                // LifeGain and Avoid are rebuilt from the equipped sum (Avoid with the hero's own
                // Avoid added) before the item's own value is subtracted, and held at their caps,
                // whose excess the equip already converted.
                // This expects the item to still be in equipped when it is removed.
                player.LifeGain = ReCalcLifeGain();
                player.LifeGain -= item.lifeGain;
                if (player.LifeGain > lifeGainCap) { player.LifeGain = lifeGainCap; }
                player.Magic -= item.magic;

                player.Avoid = ReCalcAvoid();
                player.Avoid -= item.avoid;
                if (player.Avoid > avoidCap) { player.Avoid = avoidCap; }
                // Removes the item's defense together with any Defense it earned through the Avoid
                // cap.
                player.Defense -= (item.defense + item.bonusDefense);

            }
            UpdateStats();
        }

        /// <summary>
        /// Sums LifeGain over the equipped items with no base value. An empty list gives 0.
        /// </summary>
        private int ReCalcLifeGain()
        {
            int lifeGainSum = 0;
            foreach (Item e in equipped)
            {
                lifeGainSum += e.lifeGain;
            }
            return lifeGainSum;
        }

        private int ReCalcAvoid()
        {
            // The base Avoid comes from the Being named "Player" in a freshly populated Artifacts.
            // If no such entry exists, Find returns null and reading Avoid throws.
            int avoidSum = new Helper.Artifacts().Populate().Beings.Find(b => b.Name == "Player").Avoid;
            foreach (Item e in equipped)
            {
                avoidSum += e.avoid;
            }
            return avoidSum;
        }


        /// <summary>
        /// The button's StyleId picks the mode. Equipment slots disable every path tile and select
        /// an item. "Tile" enables empty path tiles, "eTile" enables ethereal tiles, and "Demo"
        /// enables occupied non-Fort tiles. Each mode sets item or tile and nulls the other,
        /// looking the selection up in lootBarContainer by ClassId.
        /// </summary>
        private void LootClicked(object sender, EventArgs e)
        {
            ClearUISelections();
            lootDesc.IsVisible = true;
            // A sender that is not an ImageButton yields null, and the next line would then throw.
            var btn = sender as ImageButton;
            btn.BorderColor = Color.Blue;
            btn.BorderWidth = 1;
            ResetLootInfo();

            UnselectPreviousLoot(btn.ClassId);

            if (btn.StyleId == "Weapon" || btn.StyleId == "Helmet" || btn.StyleId == "Off-hand" || btn.StyleId == "Ring" || btn.StyleId == "Armour" || btn.StyleId == "Boots")
            {
                ImageButtonEnable(_artifacts.PathTiles, false);
                ImageButtonEnable(_artifacts.EtherealTiles, false);
                ImageButtonEnableSpecial(_artifacts.PathTiles, false);
                item = lootBarContainer.Find(i => i.imageButtonId == btn.ClassId);
                tile = null;
                UpdateItemInfo(btn);                             
            }

            if (btn.StyleId == "Tile")
            {
                ImageButtonEnable(_artifacts.PathTiles, true);
                ImageButtonEnable(_artifacts.EtherealTiles, false);
                ImageButtonEnableSpecial(_artifacts.PathTiles, false);
                tile = lootBarContainer.Find(i => i.imageButtonId == btn.ClassId);
                item = null;
                UpdateTileInfo(btn);
                HighlightPathTiles(true);
            }

            if (btn.StyleId == "eTile")
            {
                ImageButtonEnable(_artifacts.EtherealTiles, true);
                ImageButtonEnable(_artifacts.PathTiles, false);
                ImageButtonEnableSpecial(_artifacts.PathTiles, false);
                tile = lootBarContainer.Find(i => i.imageButtonId == btn.ClassId);
                item = null;
                UpdateTileInfo(btn);
                HighlightEPathTiles(true);
            }

            if (btn.StyleId == "Demo")
            {
                ImageButtonEnable(_artifacts.PathTiles, false);
                ImageButtonEnable(_artifacts.EtherealTiles, false);
                ImageButtonEnableSpecial(_artifacts.PathTiles, true);
                tile = lootBarContainer.Find(i => i.imageButtonId == btn.ClassId);
                item = null;
                UpdateTileInfo(btn);
                HighlightSpecialPathTiles(true);
            }
        }

        /// <summary>
        /// Enabling touches only tiles with no tileType and leaves the rest as they were. Disabling
        /// touches every tile and also clears its border.
        /// </summary>
        private void ImageButtonEnable(List<PathTile> pathTiles, bool b)
        {
            if (b == true)
            {
                for (int i = 0; i < pathTiles.Count; i++)
                {
                    ImageButton imageButton = (ImageButton)FindByName(pathTiles[i].btnId);
                    if (pathTiles[i].tileType == null)
                        imageButton.IsEnabled = b;
                }
            }
            else
            {
                for (int i = 0; i < pathTiles.Count; i++)
                {
                    ImageButton imageButton = (ImageButton)FindByName(pathTiles[i].btnId);
                    imageButton.IsEnabled = b;
                    imageButton.BorderWidth = 0;
                }
            }
        }

        /// <summary>
        /// Both directions affect only tiles that have a tileType other than "Fort". Enabling
        /// leaves borders alone, and disabling clears them.
        /// </summary>
        private void ImageButtonEnableSpecial(List<PathTile> pathTiles, bool v)
        {
            if (v == true)
            {
                for (int i = 0; i < pathTiles.Count; i++)
                {
                    ImageButton imageButton = (ImageButton)FindByName(pathTiles[i].btnId);
                    if (pathTiles[i].tileType != null && pathTiles[i].tileType != "Fort")
                        imageButton.IsEnabled = v;
                }
            }
            else
            {
                for (int i = 0; i < pathTiles.Count; i++)
                {
                    ImageButton imageButton = (ImageButton)FindByName(pathTiles[i].btnId);
                    if (pathTiles[i].tileType != null && pathTiles[i].tileType != "Fort")
                    {
                        imageButton.IsEnabled = v;
                        imageButton.BorderWidth = 0;
                    }
                }
            }
        }

        private void ESelectOff()
        {
            eSelect.IsVisible = false;
            esTop.IsVisible = false;
            esBottom.IsVisible = false;
            esRight.IsVisible = false;
            esLeft.IsVisible = false;
        }

        private void HighlightPathTiles(bool v)
        {
            // Highlights only tiles with no type and no beings on them. This is narrower than
            // ImageButtonEnable, which also enables empty-type tiles that hold beings.
            var pathTiles = _artifacts.PathTiles.Where(p => p.tileType == null & p.Beings.Count == 0);
            foreach (PathTile pathTile in pathTiles)
            {               
                    ImageButton imageButton = (ImageButton)FindByName(pathTile.btnId);
                imageButton.BorderColor = Color.WhiteSmoke;
                if (v)
                    imageButton.BorderWidth = 0.3f;
                else
                    imageButton.BorderWidth = 0;
            }
        }
    }
}
