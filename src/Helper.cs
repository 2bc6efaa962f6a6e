/*
 * Supplies the game's fixed catalogue and small lookup helpers. Rarity codes 0 to 3 map to a
 * label, a colour and an image-file suffix, and any other value falls back to the code-0 result.
 * Path-tile helpers count how many tiles pass IsCorrupt to give a whole-number percentage, and
 * check whether a tile type occurs at most once in a list. The nested Artifacts class holds lists
 * of beings, items, perks and path tiles; Populate and PopulatePerks append fixed entries and
 * return the same instance, so they can be chained after construction. The other nested classes
 * are plain data holders, plus small subclasses whose Create methods each build a fresh, preset
 * Being, Item or Perk.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace loopChamp
{
    class Helper
    {
        /// <summary>
        /// Maps a rarity code to its display label. Codes outside 0 to 3, including negatives, get
        /// the same label as 0, so from this result alone an invalid code looks like Common.
        /// </summary>
        internal static String GetRarityString(int rarity)
        {
            switch (rarity)
            {
                case 0:
                    return "Common";
                case 1:
                    return "Uncommon";
                case 2:
                    return "Rare";
                case 3:
                    return "Legendary";
                default:
                    return "Common";
            }
        }
        /// <summary>
        /// Uses the same code ranges and fallback as GetRarityString, so the label and colour stay
        /// paired for every input; for example, 3 gives Legendary and Goldenrod.
        /// </summary>
        internal static Xamarin.Forms.Color GetRarityColor(int rarity)
        {
            switch (rarity)
            {
                case 0:
                    return Xamarin.Forms.Color.AntiqueWhite;
                case 1:
                    return Xamarin.Forms.Color.LightGreen;
                case 2:
                    return Xamarin.Forms.Color.CornflowerBlue;
                case 3:
                    return Xamarin.Forms.Color.Goldenrod;
                default:
                    return Xamarin.Forms.Color.AntiqueWhite;
            }
        }
        /// <summary>
        /// Returns only a file-name ending, not a full name. Code 0 and any unknown code give the
        /// bare extension, while 1 to 3 add an underscore-prefixed rarity tag before it, so a base
        /// name plus the result differs per rarity.
        /// </summary>
        internal static String GetRarityImage(int rarity)
        {
            switch (rarity)
            {
                case 0:
                    return ".png";
                case 1:
                    return "_uncommon.png";
                case 2:
                    return "_rare.png";
                case 3:
                    return "_legendary.png";
                default:
                    return ".png";
            }
        }
        /// <summary>
        /// Returns the share of tiles that IsCorrupt accepts, as a whole percentage. The counts are
        /// kept as decimal so the division is exact before scaling: 1 corrupt tile of 3 gives
        /// 0.333..., times 100 is 33.33..., which Convert.ToInt32 rounds to 33. Convert rounds
        /// halves to the even neighbour, so 1 of 8 (12.5) becomes 12 and 3 of 8 (37.5) becomes 38.
        /// An empty list makes the divisor zero, and decimal division by zero throws, so callers
        /// need at least one tile.
        /// </summary>
        internal static int UpdateCorruptAmt(List<Artifacts.PathTile> pathTiles)
        {
            decimal tileCount = pathTiles.Count;
            decimal corruptCount = 0;

            foreach(Artifacts.PathTile pt in pathTiles)
            {
                if (IsCorrupt(pt))
                    corruptCount++;
            }

            return Convert.ToInt32(corruptCount / tileCount * 100);
        }

        /// <summary>
        /// Parses a decimal integer string with Convert.ToInt32. That call returns 0 for null,
        /// throws FormatException for non-numeric text and throws OverflowException for values
        /// beyond the int range.
        /// </summary>
        internal static int ConvertCorrupt(string corruptVal)
        {
            return Convert.ToInt32(corruptVal);
        }

        /// <summary>
        /// A tile counts as corrupt only when its tileType is null, its saveGameImage begins with
        /// lowercase "c" and that string is exactly seven characters long. Any tile with a tileType
        /// set is rejected before saveGameImage is read, so only untyped tiles have that string
        /// examined.
        /// </summary>
        internal static bool IsCorrupt(Artifacts.PathTile pt)
        {
            if (pt.tileType != null)
                return false;

            if (pt.saveGameImage.StartsWith("c") && pt.saveGameImage.Length == 7)
                return true;
            else
                return false;
        }
        /// <summary>
        /// Counts the tiles whose tileType equals the given one by string value and returns true
        /// when at most one matches. A list that already holds the queried type once still counts
        /// as unique, while two Cave tiles make it false. Passing null counts the tiles that have
        /// no type.
        /// </summary>
        internal static bool IsUnique(List<Artifacts.PathTile> pathTiles, string tileType)
        {
            int count = 0;
            foreach(Artifacts.PathTile vPt in pathTiles)
            {
                if(vPt.tileType == tileType)
                {
                    count++;
                }
            }
            if (count > 1)
                return false;

            return true;
        }

        /// <summary>
        /// Container for the game's catalogues. Its five lists start empty and are filled by
        /// Populate and PopulatePerks, which only append, so calling either method twice duplicates
        /// every entry it adds.
        /// </summary>
        public class Artifacts
        {
            public List<Being> Beings = new List<Being>();
            public List<Item> Items = new List<Item>();
            public List<Perk> Perks = new List<Perk>();
            public List<PathTile> PathTiles = new List<PathTile>();
            public List<PathTile> EtherealTiles = new List<PathTile>();

            /// <summary>
            /// Adds eight perks in a fixed order, each pairing a display name, description and
            /// image with a control identifier. Returning this lets construction and population be
            /// chained in one expression.
            /// </summary>
            public Artifacts PopulatePerks() {
                Perks.Add(new Perk {Name="Stride",Desc="Increase walk speed by 20%",imgSrc="perkFastWalk.png",control="perkStrideBtn"});
                Perks.Add(new Perk {Name="Haste",Desc="Increase fight speed animation by 20%",imgSrc="perkFastFight.png",control="perkHasteBtn"});
                Perks.Add(new Perk {Name="Dual Weild",Desc="Unlock ability to equip Off-hand weapons",imgSrc="perkDualWeild.png",control="perkDWBtn"});
                Perks.Add(new Perk {Name="Demolition",Desc="Unlock loot that can remove path tiles",imgSrc="perkDemo.png",control="perkDemoBtn"});
                Perks.Add(new Perk {Name="Warden",Desc="When a hammer is equiped in your main hand it's Power is increased by 10%",imgSrc="perkHammer.png",control="perkWardBtn"});
                Perks.Add(new Perk {Name="Balanced",Desc="When a sword is equiped in your main hand it's Power and Defense are increased by 5%",imgSrc="perkSword.png",control="perkBalancedBtn"});
                Perks.Add(new Perk {Name="Bloodthirst",Desc="When a dagger is equiped in your main hand it's Life Gain is increased by 5%",imgSrc="perkDagger.png",control="perkBloodBtn"});
                Perks.Add(new Perk {Name="Lucky", Desc="10% chance to increase equipment drop rarity", imgSrc = "perkLucky.png", control = "perkLuckyBtn" });
                return this;
            }

            /// <summary>
            /// Seeds one player being and the item catalogue. Fort is the only item with lootDrop
            /// false; every other entry keeps the default true. Equipment entries keep the default
            /// lootType "equipment", while the tile and eTile entries set lootType explicitly.
            /// </summary>
            public Artifacts Populate()
            {
                Beings.Add(new Being { Name = "Player", Aoe = 0, Avoid = 1, LifeGain = 0, Defense = 0, Health = 25, Magic = 0, Power = 3, MaxHP = 25,  MagicShields = 0, imageSource = "champ.png", attackSound="heroAttack.mp3" });

                Items.Add(new Item { name = "Fort", desc = "Base of Operations. Heals 35% of Max HP. Triggers new loop.", imgSource = "fort.bmp", lootDrop = false });
                // Names embed CRLF breaks: single-word names end with a trailing break and
                // two-word names break between the words. Any code that matches items by name must
                // use these exact strings.
                Items.Add(new Item { name = "Sword\r\n", imgSource = "sword.png", aoe = 1, avoid = 0, lifeGain = 0, defense = 1, magic = 0, health = 0, power = 1, slot = "Weapon" });
                Items.Add(new Item { name = "Hammer\r\n", imgSource = "hammer.png", aoe = 1, avoid = 0, lifeGain = 0, defense = 0, magic = 0, health = 0, power = 2, slot = "Weapon"});
                Items.Add(new Item { name = "Dagger\r\n", imgSource = "dagger.png", aoe = 0, avoid = 0, lifeGain = 1, defense = 0, magic = 0, health = 0, power = 1, slot = "Weapon" });

                Items.Add(new Item { name = "Helmet\r\n", imgSource = "helmet.png", aoe = 0, avoid = 0, lifeGain = 0, defense = 1, magic = 0, health = 4, power = 0, slot = "Helmet" });
                Items.Add(new Item { name = "Blessed\r\nHelmet", imgSource = "helmet.png", aoe = 0, avoid = 0, lifeGain = 1, defense = 1, magic = 0, health = 2, power = 0, slot = "Helmet" });

                Items.Add(new Item { name = "Buckler\r\n", imgSource = "shield.png", aoe = 0, avoid = 1, lifeGain = 0, defense = 1, magic = 0, health = 1, power = 0, slot = "Off-hand" });
                Items.Add(new Item { name = "Shield\r\n", imgSource = "shieldup.png", aoe = 0, avoid = 0, lifeGain = 0, defense = 1, magic = 0, health = 2, power = 0, slot = "Off-hand" });
                Items.Add(new Item { name = "Bulwark\r\n", imgSource = "bulwark.png", aoe = 0, avoid = 0, lifeGain = 0, defense = 2, magic = 0, health = 1, power = 0, slot = "Off-hand" });

                Items.Add(new Item { name = "Ring\r\n", imgSource = "ring.png", aoe = 0, avoid = 0, lifeGain = 0, defense = 0, magic = 1, health = 0, power = 0, slot = "Ring" });
                Items.Add(new Item { name = "Blast\r\nRing\r\n", imgSource = "ring.png", aoe = 1, avoid = 0, lifeGain = 0, defense = 0, magic = 0, health = 0, power = 0, slot = "Ring" });

                Items.Add(new Item { name = "Armour\r\n", imgSource = "armour.png", aoe = 0, avoid = 0, lifeGain = 0, defense = 1, magic = 0, health = 5, power = 0, slot = "Armour" });
                Items.Add(new Item { name = "Protective\r\nArmour", imgSource = "armour.png", aoe = 0, avoid = 1, lifeGain = 0, defense = 1, magic = 0, health = 4, power = 0, slot = "Armour" });
                Items.Add(new Item { name = "Scalding\r\nArmour", imgSource = "armour.png", aoe = 0, avoid = 0, lifeGain = 0, defense = 1, magic = 0, health = 3, power = 1, slot = "Armour" });

                Items.Add(new Item { name = "Boots\r\n", imgSource = "boots.png", aoe = 0, avoid = 1, lifeGain = 0, defense = 1, magic = 0, health = 2, power = 0, slot = "Boots" });
                Items.Add(new Item { name = "Dexterous\r\nBoots", imgSource = "boots.png", aoe = 0, avoid = 2, lifeGain = 0, defense = 0, magic = 0, health = 1, power = 0, slot = "Boots" });


                //Tiles
                Items.Add(new Item { name = "Camp", desc = "This cozy fire heals 20% of lost HP. Chance to attract insects.", imgSource = "camp.bmp", slot = "Tile", lootType="tile" });
                // Tile entries set only name, description, image, slot and lootType, so their stat
                // fields stay at 0 and their rarity stays at 0 (Common).
                Items.Add(new Item { name = "Cemetary", desc = "Spawns sekeltons.", imgSource = "cemetary.bmp", slot = "Tile", lootType = "tile" });
                Items.Add(new Item { name = "Cave", desc = "Spawns Bats. Rare chance to attract a Vampire", imgSource = "cave.bmp", slot = "Tile", lootType = "tile" });
                Items.Add(new Item { name = "Grove", desc = "Spawns carnivorous plants", imgSource = "grove.bmp", slot = "Tile", lootType = "tile" });
                Items.Add(new Item { name = "Bridge", desc = "Provides fish to heal or chance to attract a troll.", imgSource = "bridge.bmp", slot = "Tile", lootType = "tile" });

                //eTiles
                Items.Add(new Item { name = "Shrine", desc = "Healing Shrine. Heals 10% of lost HP.", imgSource = "shrine.png", slot = "eTile", lootType="etile", influences=true });
                // Only Shrine, Blacksmith and Apothecary set influences to true; the Mountain,
                // Plains and Swamp entries that follow share the same slot and lootType but leave
                // influences false.
                Items.Add(new Item { name = "Blacksmith", desc = "Sharpens blades increases power by 10% during next fight. Chance to attract Bandits.", imgSource = "blacksmith.png", slot = "eTile", lootType = "etile", influences = true });
                Items.Add(new Item { name = "Apothecary", desc = "Potion that creates a magic shield reducing the next magic attack by 40%.", imgSource = "apothecary.png", slot = "eTile", lootType = "etile", influences = true  });

                //Buffs
                Items.Add(new Item { name = "Mountain", desc = "Provides ore to Blacksmith tiles, increasing his buffs.", imgSource = "mountain.png", slot = "eTile", lootType="etile"});
                Items.Add(new Item { name = "Plains", desc = "Increases all healing effects.", imgSource = "plains.png", slot = "eTile", lootType = "etile" });
                Items.Add(new Item { name = "Swamp", desc = "Provides components to improve Apothecary buffs for an additional 3%.", imgSource = "swamp.png", slot = "eTile", lootType = "etile" });

                return this;
            }

            /// <summary>
            /// Plain holder for run totals and the strongest mob's power, level and name. Every
            /// field starts at 0 or null until it is assigned.
            /// </summary>
            public class Summary
            {
                public int loops;
                public int numberKilled;
                public int dmgDealt;
                public int strongMobPower;
                public int strongMobLevel;
                public string strongMobName;

                public Summary()
                {

                }
            }

            /// <summary>
            /// Perk data. Its four public fields are filled by object initialisers in PopulatePerks
            /// and Spellcast.Create; the constructor itself sets nothing.
            /// </summary>
            public class Perk
            {
                public String Name;
                public String imgSrc;
                public String Desc;
                public String control;

                public Perk()
                {

                }
            }

            /// <summary>
            /// Shared shape for the player and every mob. Members mix auto-properties and public
            /// fields, which matters to code such as Xamarin.Forms data binding that works only
            /// with properties: MagicDefense, mover, MagicShields and the fight image and sound
            /// members are fields. Unset members fall back to the initialisers here, so a mob built
            /// without attackSound keeps mobAttack.mp3.
            /// </summary>
            public class Being
            {
                public string Name { get; set; }
                public int Health { get; set; }
                public int Power { get; set; }
                public int Aoe { get; set; } = 0;
                public int Defense { get; set; } = 0;
                public int Magic { get; set; } = 0;
                public int MagicDefense = 0;
                public int LifeGain { get; set; }
                public int Avoid { get; set; }
                public int MaxHP { get; set; }
                public bool mover = false;
                public int MagicShields = 0;
                public string imageSource { get; set; }
                public string fightGuard;
                public string fightAttack;
                public string fightDead;
                public string fightCurrentImg;
                public string attackSound = "mobAttack.mp3";
                public string mobiID;
                public string fightStats;
                public int difficulty = 5; // 0 = lowest
                public string desc;
                public Boolean boss = false;
            }

            /// <summary>
            /// Catalogue and loot entry. Its defaults describe a level 1, Common, loot-droppable
            /// equipment piece with zero stats until an initialiser overrides them.
            /// </summary>
            public class Item : ICloneable
            {
                public string name;

                public string desc;
                public string slot;
                public string lootType = "equipment";
                public int health = 0;
                public int bonusHealth = 0;
                public int power = 0;
                public int aoe = 0;
                public int defense = 0;
                public int bonusDefense = 0;
                public int magic = 0;
                public int lifeGain = 0;
                public int avoid = 0;
                public string imageButtonId;
                public string imgSource;
                public string raritys = "Common";
                public int rarity = 0;
                public int level = 1;
                public bool lootDrop = true;
                public int pathX;
                public int pathY;
                public bool influences;

                /// <summary>
                /// MemberwiseClone copies every field into a new object of the same runtime type,
                /// so cloning an Equipment yields an Equipment. Every field here is a number, a
                /// boolean or an immutable string, so the copy can be changed without affecting the
                /// original.
                /// </summary>
                public object Clone()
                {
                    return this.MemberwiseClone();
                }
            }

            /// <summary>
            /// Adds no members, so it behaves exactly as Item apart from its runtime type.
            /// </summary>
            public class Equipment : Item
            {

            }

            /// <summary>
            /// Like Equipment, this only gives Item a distinct runtime type.
            /// </summary>
            public class Tile : Item
            {

            }

            /// <summary>
            /// One square of the path. tileType defaults to null, which IsCorrupt requires before
            /// it looks at saveGameImage. The lists are created per instance, so no two tiles share
            /// them.
            /// </summary>
            public class PathTile
            {
                public string btnId;
                public string tileType = null;
                public string beingType = null;
                public List<string> beingTypes = new List<string>();
                public List<Being> Beings = new List<Being>();
                public int pathX;
                public int pathY;
                public int influencedBy = 0;
                public List<int> influencedByList = new List<int>();
                public bool first = false;
                public string saveGameImage;
                public List<String> availbleDirections = new List<String>();
            }

            /// <summary>
            /// Each mob subclass exposes Create, which returns a new plain Being rather than an
            /// instance of the subclass. The result's runtime type is therefore Being, and the
            /// subclass object itself keeps default values; creating it serves only to call Create.
            /// </summary>
            public class Skeleton : Being
            {
                public Being Create()
                {
                    // Members not set here take the Being defaults; for example, Avoid and
                    // LifeGain stay 0 and the attack sound only changes because it is set
                    // explicitly.
                    Being skeleton = new Being
                    {
                        Name = "Skeleton",
                        Health = 7,
                        Power = 1,
                        MaxHP = 7,
                        Magic = 1,
                        Defense = 1,
                        imageSource = "skeleton.png",
                        fightGuard = "skeletonGuard.png",
                        fightAttack = "skeletonAttack.png",
                        fightDead = "skeletonDead.png",
                        desc = "Undead. Magically risen.",
                        attackSound = "skeli.mp3",
                        difficulty = 3
                    };
                    return skeleton;
                }
            }

            public class Slime : Being
            {
                public Being Create()
                {
                    // Slime sets no attackSound, so it keeps the default mobAttack.mp3. Its
                    // difficulty of 0 is the lowest value any mob here uses.
                    Being slime = new Being { Name = "Slime", Health = 5, Power = 1, MaxHP = 5, mover = true, imageSource = "slime.png", fightGuard = "slimeGuard.png", fightAttack = "slimeAttack.png", fightDead = "slimeDead.png", desc = "Simple beings, the result of a temporal paradox.", difficulty = 0 };
                    return slime;
                }
            }

            public class Cultist : Being
            {
                public Being Create()
                {
                    Being cultist = new Being { Name = "Cultist", Health = 9, Power = 1, MaxHP = 7, Magic = 1, LifeGain = 1, mover = true, imageSource = "cultist.png", fightGuard = "cultistGuard.png", fightAttack = "cultistAttack.png", fightDead = "cultistDead.png", desc = "Their appearance is a mystery. What attracts these fanatics?", attackSound = "chant.mp3", difficulty = 1 };
                    return cultist;
                }
            }

            public class Vampire : Being
            {
                public Being Create()
                {
                    // Vampire, Troll and Mage Troll are the only mobs here that set boss to true.
                    Being vamp = new Being { boss = true, Name = "Vampire", Health = 10, Power = 3, Magic = 2, LifeGain = 4, MaxHP = 10, Defense = 3, imageSource = "vampire.png", fightGuard = "vampireGuard.png", fightAttack = "vampireAttack.png", fightDead = "batDead.png", desc = "Boss. Highly Magical. Healing Attacks", attackSound = "vamp.mp3", difficulty = 5 };
                    return vamp;
                }
            }

            public class Bat : Being
            {
                public Being Create()
                {
                    Being bat = new Being { Name = "Bat", Health = 7, Power = 2, MaxHP = 7, Avoid = 10, imageSource = "bat.png", fightGuard = "batGuard.png", fightAttack = "batAttack.png", fightDead = "batDead.png", desc = "Cave dwelling bat.", attackSound = "bat.mp3", difficulty = 2 };
                    return bat;
                }
            }

            public class Snake : Being
            {
                public Being Create()
                {
                    // Like Slime, Snake leaves attackSound at its default.
                    Being snake = new Being { Name = "Snake", Health = 5, Power = 4, MaxHP = 5, Avoid = 0, Defense = 0, imageSource = "snake.png", fightGuard = "snakeGuard.png", fightAttack = "snakeAttack.png", fightDead = "snakeDead.png", desc = "Protecting it's food source.", difficulty = 2 };
                    return snake;
                }
            }

            public class Mosquitos : Being
            {
                public Being Create()
                {
                    Being mosq = new Being { Name = "Mosquitos", Health = 4, Power = 1, MaxHP = 5, Avoid = 40, imageSource = "mosquitos.png", fightGuard = "mosqGuard.png", fightAttack = "mosqAttack.png", fightDead = "mosqDead.png", desc = "Annoying insect. Difficult to hit.", attackSound = "insect.mp3", difficulty = 2 };
                    return mosq;
                }
            }

            public class Plant : Being
            {
                public Being Create()
                {
                    Being plant = new Being { Name = "Plant", Health = 11, Power = 3, LifeGain = 20, MaxHP = 10, Avoid = 0, imageSource = "plant.png", fightGuard = "plantGuard.png", fightAttack = "plantAttack.png", fightDead = "plantDead.png", desc = "Feed me or don't, I WILL eat. High chance to heal on attacks.", attackSound = "plant.mp3", difficulty = 3 };
                    return plant;
                }
            }

            public class Ent : Being
            {
                public Being Create()
                {
                    Being entiity = new Being { Name = "Ent", Health = 9, Power = 5, LifeGain = 30, MaxHP = 9, Avoid = 0, Magic = 1, imageSource = "ent.png", fightGuard = "entGuard.png", fightAttack = "entAttack.png", fightDead = "entDead.png", desc = "You will pay for you negligence. High chance to heal on attacks.", attackSound = "plant.mp3", difficulty = 3 };
                    return entiity;
                }
            }

            public class Troll : Being
            {
                public Being Create()
                {
                    // Unlike Mage Troll below, Troll leaves Magic at 0 and sets only MagicDefense,
                    // to 3.
                    Being Boss = new Being { boss = true, Name = "Troll", Health = 15, Power = 3, LifeGain = 1, MaxHP = 15, Avoid = 0, MagicDefense=3, attackSound = "troll.mp3", imageSource = "troll.png", fightGuard = "trollGuard.png", fightAttack = "trollAttack.png", fightDead = "trollDead.png", desc = "I've been waiting for you! High defense against Magic", difficulty = 4 };
                    return Boss;
                }
            }
            public class MageTroll : Being
            {
                public Being Create()
                {
                    Being Boss = new Being { boss=true, Name = "Mage Troll", Health = 15, Power = 3, LifeGain = 2, MaxHP = 15, Avoid = 0, Magic=3, MagicDefense=2, attackSound = "magic11.mp3", imageSource = "magetroll.png", fightGuard = "magetrollGuard.png", fightAttack = "magetrollAttack.png", fightDead = "magetrollDead.png", desc = "You no like magic? High defense against Magic", difficulty = 4 };
                    return Boss;
                }
            }
            /// <summary>
            /// Builds a plain Item rather than a Demolition. Its slot "Demo" differs from every
            /// slot used in Populate, while its lootType "tile" matches the tile entries.
            /// </summary>
            public class Demolition : Item
            {
                public Item Create()
                {
                    Item Demo = new Item { name="Demolition", desc = "This dwarven crew removes one path tile. They don't get paid enough to remove mobs too.", imgSource = "demoPath.png", slot = "Demo", lootType="tile" };
                    return Demo;
                }
            }
            /// <summary>
            /// PopulatePerks does not add Spellcast. Its Create returns a new plain Perk, so
            /// Spellcast appears in Perks only if some caller adds it there.
            /// </summary>
            public class Spellcast : Perk
            {
                public Perk Create()
                {
                    Perk perk = new Perk { Name = "Spellcast", Desc = "Once per run clear a tile of mobs", imgSrc = "perkSpellcast.png", control = "perkUnkBtn" };
                    return perk;
                }
            }
        }
    }
}
