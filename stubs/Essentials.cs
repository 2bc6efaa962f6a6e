// Stand-in for Xamarin.Essentials, whose netstandard build only throws away from a phone: version
// tracking from the app's assembly version, the browser launcher and the network state.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using loopChamp.Stubs;

namespace Xamarin.Essentials
{
    public static class VersionTracking
    {
        static Version version;

        public static bool IsFirstLaunchForCurrentBuild { get; private set; }

        public static string CurrentVersion => version.ToString(2);

        public static string CurrentBuild => version.ToString();

        /// <summary>Reads the app's version and remembers, in a file beside the settings, each build launched.</summary>
        public static void Track()
        {
            Assembly app = Xamarin.Forms.Application.Current?.GetType().Assembly ?? Assembly.GetEntryAssembly();
            version = app.GetName().Version;

            string path = Path.Combine(AppData.Folder, "versions.json");
            var builds = File.Exists(path) ? JsonConvert.DeserializeObject<List<string>>(File.ReadAllText(path)) : new List<string>();
            IsFirstLaunchForCurrentBuild = !builds.Contains(CurrentBuild);
            if (IsFirstLaunchForCurrentBuild)
            {
                builds.Add(CurrentBuild);
                Directory.CreateDirectory(AppData.Folder);
                File.WriteAllText(path, JsonConvert.SerializeObject(builds));
            }
        }
    }

    public static class Launcher
    {
        /// <summary>There is no browser here: the address it would open is printed.</summary>
        public static Task OpenAsync(string uri)
        {
            Console.WriteLine("[browser] opening " + uri);
            return Task.CompletedTask;
        }
    }

    public enum NetworkAccess
    {
        Internet
    }

    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => NetworkAccess.Internet;
    }
}
