/*
 * Gives each test its own simulated phone running the real App, plus a way to write a saved run
 * that the app can continue. Game launches and quits the App through Phone. It finds controls by
 * name, or by ClassId inside the board's pathGrid, and reads text, images, visibility and grid
 * position from them. SavedRun writes the same settings keys the game uses for a run in progress,
 * stores walk speed and pause options, relaunches the app and taps continue. Console output, the
 * data folder variable and CrossSettings are all shared by the whole process, so test
 * parallelization is turned off.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using loopChamp.Stubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace loopChamp.Tests
{
    /// <summary>
    /// One player's phone for a test: its own app storage, the real App launched through the
    /// platform stand-in, a finger for named controls, and what the stand-ins printed.
    /// </summary>
    sealed class Game : IDisposable
    {
        /// <summary>
        /// Shared by every Game. The offset taken in the constructor keeps each test's Printed to
        /// its own output.
        /// </summary>
        static readonly StringWriter printed = new StringWriter();
        static readonly TextWriter console = TextWriter.Synchronized(printed);
        /// <summary>
        /// A fresh folder per Game. Relaunch keeps it, so saved data lasts across launches within
        /// one test, and Dispose deletes it.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "loopChamp-tests", Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Taken under the same lock as the writes, so the offset never falls in the middle of
        /// another write.
        /// </summary>
        readonly int printedBefore;

        public Phone Phone { get; private set; }

        public Game()
        {
            // Environment variables apply to the whole process, which is one reason tests must not
            // run in parallel.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", folder);
            Console.SetOut(console);
            lock (console)
                printedBefore = printed.GetStringBuilder().Length;
        }

        public Game Launch()
        {
            // Each launch builds a new App through the factory. Launch returns the Game itself so
            // it can be chained after the constructor.
            Phone = Phone.Start(() => new App());
            return this;
        }

        /// <summary>The player closes the app and opens it again.</summary>
        public void Relaunch()
        {
            // Quitting before launching gives the next App a fresh start from whatever was stored,
            // just as when a player reopens the app.
            Phone.Quit();
            Launch();
        }

        public void Dispose()
        {
            Phone?.Quit();
            // An IOException while deleting is swallowed so that the crash check below still runs.
            try { Directory.Delete(folder, true); }
            catch (IOException) { }
            // Fails the test if the App threw anything while it ran. Phone is null when Launch was
            // never called.
            Assert.Empty(Phone?.Crashes ?? new List<Exception>());
        }

        /// <summary>Everything the stand-ins printed (alerts, ads, browser) since this test began.</summary>
        public string Printed
        {
            get
            {
                lock (console)
                    return printed.ToString().Substring(printedBefore);
            }
        }

        /// <summary>
        /// Phone.Tap returns "tapped " plus the name on success and a reason otherwise, so any
        /// failed tap fails the test with that reason.
        /// </summary>
        public void Tap(string name) => Assert.Equal("tapped " + name, Phone.Tap(name));

        /// <summary>
        /// Looks the control up by name on the top page first. If that finds nothing, it falls back
        /// to the one pathGrid child with no StyleId whose ClassId matches, which is how the hero
        /// and creatures are found. Single throws if there is no such child or more than one.
        /// </summary>
        public T Read<T>(string name, Func<View, T> read) => Phone.Run(() => read((View)Phone.TopPage.FindByName(name)
            ?? ((Grid)Phone.TopPage.FindByName("pathGrid")).Children.Single(c => c.StyleId == null && c.ClassId == name)));

        /// <summary>The grid row and column where a control, the hero or a creature stands.</summary>
        public string Cell(string name) => Read(name, v => Grid.GetRow(v) + "," + Grid.GetColumn(v));

        public string Text(string name) => Read(name, v => ((Label)v).Text);

        public string Source(string name) => Read(name, Phone.Source);

        public bool Visible(string name) => Read(name, v => v.IsVisible);

        /// <summary>
        /// Throws if the label is empty or not a whole number.
        /// </summary>
        public int Stat(string name) => int.Parse(Text(name));

        public bool Paused => Source("pauseBtn") == "cbPaused.png";

        public Type Page => Phone.TopPage.GetType();

        /// <summary>Waits, as a person watches the screen, until the condition holds.</summary>
        public void WaitUntil(Func<bool> condition, string what, double seconds = 90)
        {
            // The condition is tested before the deadline, so a condition that already holds
            // returns at once, even with zero seconds.
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "timed out waiting until " + what);
                Thread.Sleep(50);
            }
        }

        /// <summary>Stores an option where the game's options screen stores it.</summary>
        public void Option(string key, bool on) => Phone.Run(() => Application.Current.Properties[key] = on ? "true" : "false");

        /// <summary>The path cells that show a path piece or a tile, grid1 to grid40.</summary>
        public List<string> PathCells() =>
            Enumerable.Range(1, 40).Select(n => "grid" + n).Where(c => Source(c) != "none").ToList();

        /// <summary>The loot bar's images, oldest first.</summary>
        public List<string> LootBar() =>
            Enumerable.Range(1, 5).Select(n => Source("loot" + n)).Where(s => s != "none").ToList();

        /// <summary>The creatures' images on the path (their ClassIds), where a player sees them.</summary>
        public List<string> Creatures() => Read("pathGrid", g => ((Grid)g).Children.OfType<Image>()
            .Where(i => i.StyleId == null && i.ClassId != null && i.ClassId.StartsWith("mobi") && i.IsVisible).Select(i => i.ClassId).ToList());

        /// <summary>
        /// Saved values are JSON strings. The dynamic result lets tests read fields such as Name or
        /// numberKilled by name.
        /// </summary>
        public static dynamic Saved(string key) => JsonConvert.DeserializeObject(CrossSettings.Current.GetValueOrDefault(key, ""));
    }

    /// <summary>
    /// A run saved the way the game saves one (the same keys and JSON), on a fixed rectangular
    /// path: grid1-grid8 along row 1, down column 8, back along row 3 and up to grid9, with the
    /// fort on grid1. A returning player continues it.
    /// </summary>
    sealed class SavedRun
    {
        /// <summary>
        /// Cell n sits at row (n - 1) / 8 + 1 and column (n - 1) % 8 + 1. For example, 24 is row 3,
        /// column 8.
        /// </summary>
        public static readonly int[] Path = { 1, 2, 3, 4, 5, 6, 7, 8, 16, 24, 23, 22, 21, 20, 19, 18, 17, 9 };
        /// <summary>
        /// PathImages[i] is the piece drawn on Path[i]. Its second and third letters are the
        /// openings WalkTheLoop follows.
        /// </summary>
        static readonly string[] PathImages = { "cne", "cew", "cew", "cew", "cew", "cew", "cew", "cnw", "cns", "csw", "cew", "cew", "cew", "cew", "cew", "cew", "cse", "cns" };
        static readonly Dictionary<string, string> TileImages = new Dictionary<string, string>
        {
            ["Fort"] = "fort.bmp", ["Camp"] = "camp.bmp", ["Cemetary"] = "cemetary.bmp", ["Cave"] = "cave.bmp", ["Grove"] = "grove.bmp",
            ["Bridge"] = "bridge.bmp", ["Shrine"] = "shrine.png", ["Blacksmith"] = "blacksmith.png", ["Apothecary"] = "apothecary.png",
            ["Mountain"] = "mountain.png", ["Plains"] = "plains.png", ["Swamp"] = "swamp.png",
        };
        public static readonly Dictionary<string, string> PerkControls = new Dictionary<string, string>
        {
            ["Stride"] = "perkStrideBtn", ["Haste"] = "perkHasteBtn", ["Dual Weild"] = "perkDWBtn", ["Demolition"] = "perkDemoBtn",
            ["Warden"] = "perkWardBtn", ["Balanced"] = "perkBalancedBtn", ["Bloodthirst"] = "perkBloodBtn", ["Lucky"] = "perkLuckyBtn", ["Spellcast"] = "perkUnkBtn",
        };

        /// <summary>
        /// Four completed loops open the board on Loop:5. Power and Aoe of 1000 let the hero win
        /// most fights, and tests lower them to lose.
        /// </summary>
        public int CompletedLoops = 4;
        public int Health = 500, MaxHP = 500, Power = 1000, Aoe = 1000, Defense = 0, LifeGain = 0, Magic = 0;
        /// <summary>
        /// The fort on grid1 gives the path the single fort that the board requires. Tests add
        /// other tiles by cell number.
        /// </summary>
        public Dictionary<int, string> PathTypes = new Dictionary<int, string> { [1] = "Fort" };
        public Dictionary<int, string> EtherealTypes = new Dictionary<int, string>();
        public List<object> Equipment = new List<object>();
        public List<object> LootBar = new List<object>();
        public string[] UnlockedPerks = new string[0];
        public string[] SelectedPerks = new string[0];

        /// <summary>
        /// Builds a perk in the shape the game saves, with its button's name from PerkControls. An
        /// unknown name throws KeyNotFoundException.
        /// </summary>
        public static object Perk(string name) => new { Name = name, imgSrc = "perk.png", Desc = name, control = PerkControls[name] };

        public static object Item(string name, string slot, string image, int avoid = 0, int defense = 0, int health = 0, int power = 0, int lifeGain = 0, int magic = 0) =>
            new { name, slot, imgSource = image, lootType = "equipment", avoid, defense, health, power, lifeGain, magic, rarity = 0, level = 1, lootDrop = true };

        public static object Tile(string name, string slot) =>
            new { name, slot, imgSource = TileImages[name], lootType = slot == "Tile" ? "tile" : "etile", desc = name, influences = slot == "eTile" };

        public void Write()
        {
            // These are the 22 board cells that are not on the path. A cell's place in this list
            // is its index in EtherealTiles.
            var ethereal = Enumerable.Range(1, 40).Where(n => !Path.Contains(n)).ToList();
            // Lists the ethereal tiles next to a path cell, by their index in the ethereal list,
            // leaving out neighbours that are off the board or on the path. For example, grid2's
            // only ethereal neighbour is grid10, index 0, while grid1 gets an empty list.
            Func<int, int, List<int>> influencedBy = (row, column) => new[] { (row - 1, column), (row + 1, column), (row, column + 1), (row, column - 1) }
                .Where(c => c.Item1 >= 1 && c.Item1 <= 5 && c.Item2 >= 1 && c.Item2 <= 8)
                .Select(c => ethereal.IndexOf((c.Item1 - 1) * 8 + c.Item2)).Where(i => i > -1).ToList();
            // Anonymous objects serialize to the field names the game reads, so renaming a
            // property here changes the saved JSON.
            var artifacts = new
            {
                Beings = new object[0],
                Items = TileImages.Select(t => new { name = t.Key, imgSource = t.Value }),
                Perks = PerkControls.Keys.Where(p => p != "Spellcast").Select(Perk),
                PathTiles = Path.Select((n, i) => new
                {
                    btnId = "grid" + n,
                    tileType = PathTypes.TryGetValue(n, out var type) ? type : null,
                    pathX = (n - 1) / 8 + 1,
                    pathY = (n - 1) % 8 + 1,
                    first = n == 1,
                    saveGameImage = PathImages[i] + ".png",
                    influencedByList = influencedBy((n - 1) / 8 + 1, (n - 1) % 8 + 1),
                }),
                EtherealTiles = ethereal.Select(n => new { btnId = "grid" + n, tileType = EtherealTypes.TryGetValue(n, out var type) ? type : null, pathX = n / 8 }),
            };
            // The game saves the hero's Avoid as its own 1 plus what is equipped.
            var player = new { Name = "Player", Health, MaxHP, Power, Aoe, Defense, Avoid = 1 + Equipment.Sum(e => (int)JObject.FromObject(e)["avoid"]), LifeGain, Magic, imageSource = "champ.png", attackSound = "heroAttack.mp3" };
            // Every key is written on each call, so a run always overwrites the whole of any
            // earlier save.
            var settings = CrossSettings.Current;
            settings.AddOrUpdateValue("SaveLoopCount", CompletedLoops);
            settings.AddOrUpdateValue("SavePlayer", JsonConvert.SerializeObject(player));
            settings.AddOrUpdateValue("SavePerks", JsonConvert.SerializeObject(UnlockedPerks.Select(Perk)));
            settings.AddOrUpdateValue("SaveSelPerks", JsonConvert.SerializeObject(SelectedPerks.Select(Perk)));
            settings.AddOrUpdateValue("SaveEquipment", JsonConvert.SerializeObject(Equipment));
            settings.AddOrUpdateValue("SaveSummary", JsonConvert.SerializeObject(new { loops = CompletedLoops }));
            // Each loot item is tagged with the bar slot it fills in order, loot1 for the first.
            settings.AddOrUpdateValue("SaveLootBar", JsonConvert.SerializeObject(LootBar.Select((l, i) => Merge(l, "loot" + (i + 1)))));
            settings.AddOrUpdateValue("SaveArtifacts", JsonConvert.SerializeObject(artifacts));
            settings.AddOrUpdateValue("SaveModifier", 0);
            settings.AddOrUpdateValue("SaveVersion2", JsonConvert.SerializeObject("1"));
        }

        /// <summary>
        /// Round-trips the item through JSON so an extra field can be added to an anonymous object.
        /// </summary>
        static Dictionary<string, object> Merge(object item, string button)
        {
            var values = JsonConvert.DeserializeObject<Dictionary<string, object>>(JsonConvert.SerializeObject(item));
            values["imageButtonId"] = button;
            return values;
        }

        /// <summary>Writes the run and continues it from the start page, walking fast.</summary>
        public void Continue(Game game, bool pauseAfterFight = false)
        {
            // The options are written before the relaunch, so the new App starts with fast walking
            // and the chosen pause setting. Continuing then loads the run just written.
            Write();
            game.Option("_optionsWalkSpeed", true);
            game.Option("_optionsPause", pauseAfterFight);
            game.Relaunch();
            game.Tap("contGame");
            game.WaitUntil(() => game.Page == typeof(Views.Explore), "the board opens");
        }
    }
}
