// Stand-in for the phone's Xamarin.Forms platform: what Forms.Init and the renderers do on a
// phone, and no more. It runs one main thread, creates the app, shows its pages (the main page
// and each modal page), answers alerts by printing them and accepting, and delivers a finger's
// taps to named controls. Animations end at once, as with animations turned off on a phone.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace loopChamp.Stubs
{
    public class Phone
    {
        static Phone current;
        readonly MainThread mainThread = new MainThread();

        /// <summary>What went wrong on the main thread: on a phone each of these would crash the app.</summary>
        public List<Exception> Crashes { get; } = new List<Exception>();

        public Application App { get; private set; }

        /// <summary>The last modal page, else the main page.</summary>
        public Page TopPage => Run(() => App.MainPage.Navigation.ModalStack.LastOrDefault() ?? App.MainPage);

        /// <summary>Starts the platform and lets it create the app, as a phone does at launch.</summary>
        public static Phone Start(Func<Application> createApp)
        {
            if (current == null)
            {
                Device.PlatformServices = new PlatformServices();
                DependencyService.Register<ISystemResourcesProvider, SystemResources>();
                DependencyService.Register<IDeserializer, PropertiesFile>();
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Phone), Page.AlertSignalName, (page, alert) =>
                {
                    Console.WriteLine("[alert] " + alert.Title + ": " + alert.Message + " [" + string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null)) + "]");
                    alert.SetResult(true);
                });
            }
            current = new Phone();
            MarcTron.Plugin.CrossMTAdmob.Relaunch();
            current.mainThread.Crashed = current.Crashes.Add;
            current.Run(() =>
            {
                current.App = createApp();
                current.App.ModalPushed += (s, e) => { Below(e.Modal)?.SendDisappearing(); Show(e.Modal); };
                current.App.ModalPopped += (s, e) => { e.Modal.SendDisappearing(); current.TopPage.SendAppearing(); };
                Show(current.App.MainPage);
                current.App.SendStart();
            });
            return current;
        }

        static Page Below(Page modal)
        {
            var stack = current.App.MainPage.Navigation.ModalStack;
            int index = stack.ToList().IndexOf(modal);
            return index > 0 ? stack[index - 1] : current.App.MainPage;
        }

        static void Show(Page page)
        {
            page.IsPlatformEnabled = true;
            page.SendAppearing();
        }

        /// <summary>The app goes to the background and its process ends: nothing more runs on its main thread.</summary>
        public void Quit()
        {
            Run(() =>
            {
                TopPage.SendDisappearing();
                App.SendSleep();
            });
            mainThread.Stop();
        }

        public void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>Runs the function on the main thread and waits for it.</summary>
        public T Run<T>(Func<T> function)
        {
            if (mainThread.IsCurrent)
                return function();
            T result = default;
            Exception error = null;
            using (var done = new ManualResetEventSlim())
            {
                mainThread.Post(_ =>
                {
                    try { result = function(); }
                    catch (Exception e) { error = e; }
                    finally { done.Set(); }
                }, null);
                done.Wait();
            }
            if (error != null)
                throw new InvalidOperationException(error.Message, error);
            return result;
        }

        /// <summary>Lets the app run for a while, as a person waits and watches.</summary>
        public void Wait(double seconds) => Thread.Sleep(TimeSpan.FromSeconds(seconds));

        /// <summary>
        /// Taps the control so named (or, for the creatures on the path, with that ClassId) on the
        /// top page. Like a finger it reaches only a visible, enabled control whose parents are
        /// visible, and a tappable control laid over it in the same grid cell takes the tap.
        /// </summary>
        public string Tap(string name)
        {
            return Run(() =>
            {
                View view = Find(name);
                if (view == null)
                    return "no control named " + name;
                if (!view.IsVisible || !view.IsEnabled || Ancestors(view).Any(a => !a.IsVisible))
                    return name + " can't be tapped: it is hidden or disabled";
                View target = OnTop(view) ?? view;
                switch (target)
                {
                    case IButtonController button:
                        button.SendClicked();
                        break;
                    default:
                        var taps = target.GestureRecognizers.OfType<TapGestureRecognizer>().ToList();
                        if (taps.Count == 0)
                            return name + " does nothing when tapped";
                        taps.ForEach(t => t.SendTapped(target));
                        break;
                }
                return "tapped " + name;
            });
        }

        /// <summary>The phone's back button: the page handles it, else the modal page is closed.</summary>
        public void Back()
        {
            Run(() =>
            {
                Page top = TopPage;
                if (!top.SendBackButtonPressed() && App.MainPage.Navigation.ModalStack.Count > 0)
                    App.MainPage.Navigation.PopModalAsync();
            });
        }

        /// <summary>Each visible label of the top page that has text, by name.</summary>
        public IList<KeyValuePair<string, string>> Labels()
        {
            return Run(() => Descendants(TopPage).OfType<Label>()
                .Where(l => l.StyleId != null && !string.IsNullOrEmpty(l.Text) && l.IsVisible && Ancestors(l).All(a => a.IsVisible))
                .Select(l => new KeyValuePair<string, string>(l.StyleId, l.Text)).ToList());
        }

        /// <summary>One control's text or image source, whether it is visible and enabled, and its grid row and column.</summary>
        public string Show(string name)
        {
            return Run(() =>
            {
                View view = Find(name);
                if (view == null)
                    return "no control named " + name;
                string content = view is Label label ? "text=\"" + label.Text + "\""
                    : view is Button button ? "text=\"" + button.Text + "\""
                    : "source=" + Source(view);
                return name + ": " + content + " visible=" + view.IsVisible + " enabled=" + view.IsEnabled
                    + " row=" + Grid.GetRow(view) + " column=" + Grid.GetColumn(view);
            });
        }

        /// <summary>The file name of an Image's or ImageButton's source, or "none".</summary>
        public static string Source(View view)
        {
            ImageSource source = view is Image image ? image.Source : (view as ImageButton)?.Source;
            return (source as FileImageSource)?.File ?? "none";
        }

        View Find(string name)
        {
            Page page = TopPage;
            return page.FindByName(name) as View
                ?? Descendants(page).OfType<Image>().FirstOrDefault(i => i.ClassId == name && i.StyleId == null);
        }

        static IEnumerable<VisualElement> Ancestors(Element element)
        {
            for (Element e = element.Parent; e is VisualElement v; e = e.Parent)
                yield return v;
        }

        static IEnumerable<Element> Descendants(Element element)
        {
            foreach (Element child in ((IElementController)element).LogicalChildren)
            {
                yield return child;
                foreach (Element grandChild in Descendants(child))
                    yield return grandChild;
            }
        }

        /// <summary>A visible tappable control added later to a grid in the same cell lies on top and takes the finger.</summary>
        static View OnTop(View view)
        {
            for (View below = view; below.Parent is Grid grid; below = grid)
            {
                int row = Grid.GetRow(below), column = Grid.GetColumn(below);
                foreach (View over in grid.Children.SkipWhile(c => c != below).Skip(1).Reverse())
                {
                    bool covers = Grid.GetRow(over) <= row && row < Grid.GetRow(over) + Grid.GetRowSpan(over)
                        && Grid.GetColumn(over) <= column && column < Grid.GetColumn(over) + Grid.GetColumnSpan(over);
                    bool tappable = over is IButtonController || over.GestureRecognizers.Count > 0;
                    if (covers && tappable && over.IsVisible && over.IsEnabled)
                        return over;
                }
            }
            return null;
        }

        /// <summary>The phone's main thread: one queue, run in order on one thread, that every await comes back to.</summary>
        class MainThread : SynchronizationContext
        {
            readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
            readonly Thread thread;
            public Action<Exception> Crashed;

            public MainThread()
            {
                thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                thread.Start();
            }

            public bool IsCurrent => Thread.CurrentThread == thread;

            void Loop()
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try { callback(state); }
                    catch (Exception e)
                    {
                        Console.WriteLine("[crash] " + e);
                        Crashed?.Invoke(e);
                    }
                }
            }

            public override void Post(SendOrPostCallback d, object state)
            {
                if (!queue.IsAddingCompleted)
                    queue.TryAdd((d, state));
            }

            public override void Send(SendOrPostCallback d, object state)
            {
                if (IsCurrent)
                    d(state);
                else
                    current.Run(() => d(state));
            }

            public void Stop() => queue.CompleteAdding();
        }

        class PlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !current.mainThread.IsCurrent;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

            public void BeginInvokeOnMainThread(Action action) => current.mainThread.Post(_ => action(), null);

            public Ticker CreateTicker() => new NoTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
            }

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 12;
                    case NamedSize.Medium: return 16;
                    case NamedSize.Large: return 20;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException("no network here");

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("no isolated storage here");

            public void OpenUriAction(Uri uri) => Console.WriteLine("[browser] opening " + uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                BeginInvokeOnMainThread(async () =>
                {
                    do await Task.Delay(interval);
                    while (callback());
                });
            }

            public void QuitApplication() => current.Quit();

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(40, 40));
        }

        /// <summary>A frame clock that is switched off, so every animation jumps to its end.</summary>
        class NoTicker : Ticker
        {
            public override bool SystemEnabled => false;

            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        /// <summary>Keeps Application.Properties in a file beside the settings, as the phone keeps them between launches.</summary>
        class PropertiesFile : IDeserializer
        {
            static string FilePath => Path.Combine(AppData.Folder, "properties.json");

            public Task<IDictionary<string, object>> DeserializePropertiesAsync()
            {
                IDictionary<string, object> properties = File.Exists(FilePath)
                    ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath))
                    : null;
                return Task.FromResult(properties);
            }

            public Task SerializePropertiesAsync(IDictionary<string, object> properties)
            {
                Directory.CreateDirectory(AppData.Folder);
                File.WriteAllText(FilePath, JsonConvert.SerializeObject(properties));
                return Task.CompletedTask;
            }
        }
    }
}
