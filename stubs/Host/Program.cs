// Stand-in for the phone: a console host that does the platform's part for the real App and no
// more. Main-thread work runs on this one thread, a ticker drives animations, opened links and
// alerts are printed, alerts are answered from standard input, and each input line taps the
// view of that name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DalsaZa.Host
{
    public class Program : ISystemResourcesProvider
    {
        private static readonly Platform platform = new Platform();

        static Program()
        {
            Device.PlatformServices = platform;
            DependencyService.Register<ISystemResourcesProvider, Program>();
            MessagingCenter.Subscribe<Page, AlertArguments>(platform, Page.AlertSignalName, (page, alert) =>
            {
                var buttons = new[] { alert.Accept, alert.Cancel }.Where(b => b != null);
                Console.WriteLine("Alert: " + alert.Title + " / " + alert.Message + " [" + string.Join("] [", buttons) + "]");
                alert.SetResult(Console.ReadLine() == alert.Accept);
            });
        }

        public static void Main()
        {
            var app = Start();
            string name;
            while ((name = Console.ReadLine()) != null)
            {
                Tap(app, name);
            }
        }

        public static App Start()
        {
            SynchronizationContext.SetSynchronizationContext(platform);
            var app = new App();
            var navigation = (NavigationPage)app.MainPage;
            navigation.IsPlatformEnabled = true;
            navigation.CurrentPage.IsPlatformEnabled = true;
            return app;
        }

        /// <summary>
        /// Taps the named view and runs until its handler, animations and delays have finished,
        /// then prints the text of each visible label.
        /// </summary>
        public static void Tap(App app, string name)
        {
            var page = ((NavigationPage)app.MainPage).CurrentPage;
            var view = page.FindByName<Xamarin.Forms.View>(name);
            if (view == null)
            {
                Console.WriteLine("The page has no view named " + name);
                return;
            }
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
            {
                tap.SendTapped(view);
            }
            platform.RunUntilIdle();
            foreach (var label in ((IElementController)page).Descendants().OfType<Label>().Where(l => l.IsVisible))
            {
                Console.WriteLine("Shown: " + label.Text);
            }
        }

        public IResourceDictionary GetSystemResources()
        {
            // This gives an empty dictionary, so no system styles are defined, unlike a device
            // platform, which supplies its built-in styles here.
            return new ResourceDictionary();
        }
    }

    class Platform : SynchronizationContext, IPlatformServices
    {
        private readonly Queue<Action> queue = new Queue<Action>();
        private readonly HostTicker ticker = new HostTicker();
        private int running;

        public override void Post(SendOrPostCallback callback, object state)
        {
            BeginInvokeOnMainThread(() => callback(state));
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref running);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref running);
        }

        /// <summary>
        /// Runs posted work and animation frames until no async handler, animation or posted
        /// work is left.
        /// </summary>
        public void RunUntilIdle()
        {
            while (true)
            {
                if (ticker.Enabled)
                {
                    ticker.Tick();
                }
                Action next = null;
                lock (queue)
                {
                    if (queue.Count == 0 && running == 0 && !ticker.Enabled)
                    {
                        return;
                    }
                    if (queue.Count == 0)
                    {
                        Monitor.Wait(queue, ticker.Enabled ? 16 : Timeout.Infinite);
                    }
                    if (queue.Count > 0)
                    {
                        next = queue.Dequeue();
                    }
                }
                next?.Invoke();
            }
        }

        public void BeginInvokeOnMainThread(Action action)
        {
            lock (queue)
            {
                queue.Enqueue(action);
                Monitor.Pulse(queue);
            }
        }

        public bool IsInvokeRequired => Current != this;

        public string RuntimePlatform => "Host";

        public OSAppTheme RequestedTheme => OSAppTheme.Unspecified;

        public Ticker CreateTicker()
        {
            return ticker;
        }

        public Assembly[] GetAssemblies()
        {
            return AppDomain.CurrentDomain.GetAssemblies();
        }

        public void OpenUriAction(Uri uri)
        {
            // This only prints the address, where a device platform hands it to the system to
            // open, usually in the browser.
            Console.WriteLine("Opened " + uri);
        }

        public string GetHash(string input) => throw new NotSupportedException();
        public string GetMD5Hash(string input) => throw new NotSupportedException();
        /// <summary>
        /// Named font sizes throw here, where a device platform returns a size in its own units.
        /// </summary>
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => throw new NotSupportedException();
        public Color GetNamedColor(string name) => throw new NotSupportedException();
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        /// <summary>
        /// This throws, unlike the Xamarin.Forms platforms, where Device.StartTimer calls the
        /// callback at each interval until it returns false, so app code that starts a timer fails
        /// on this host.
        /// </summary>
        public void StartTimer(TimeSpan interval, Func<bool> callback) => throw new NotSupportedException();
        public void QuitApplication() => throw new NotSupportedException();
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => throw new NotSupportedException();
    }

    class HostTicker : Ticker
    {
        public bool Enabled;

        protected override void EnableTimer()
        {
            Enabled = true;
        }

        protected override void DisableTimer()
        {
            Enabled = false;
        }

        public void Tick()
        {
            SendSignals(-1);
        }
    }
}
