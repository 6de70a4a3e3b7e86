// The phone stand-in (no phone runs here): does for Jalnorio's App what Android's Xamarin.Forms
// platform would and shows the screen as text. It draws no pixels and holds no app logic. It
// sets Device.PlatformServices, Device.Info and the system resources, creates the App, enables
// and lays out the shown page on a phone-sized rectangle, sends Appearing and Disappearing as
// pages come and go, clears the modal stack when MainPage is replaced, answers alerts and action
// sheets, and runs every continuation on one main-thread loop. After each command, once the app
// is idle, it prints the shown screen: each visible text, and each element a finger can use with
// a number. Commands: tap N, type N TEXT, enter N, swipe N, refresh N, set N VALUE, pick TEXT,
// back, map LAT LON, net on, net off, quit.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Internals;
using Map = Xamarin.Forms.GoogleMaps.Map;

namespace Jalnorio.Device
{
    public class Phone : IPlatformServices
    {
        static readonly Rectangle Screen = new Rectangle(0, 0, 360, 640);
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly List<object> dialogs = new List<object>();
        readonly List<Target> targets = new List<Target>();
        readonly ConditionalWeakTable<Element, Dictionary<object, Element>> rows = new ConditionalWeakTable<Element, Dictionary<object, Element>>();
        MainLoop loop;
        Application app;
        Page shown;

        public bool Quit { get; private set; }

        public void Start()
        {
            loop = new MainLoop(queue);
            SynchronizationContext.SetSynchronizationContext(loop);
            Xamarin.Forms.Device.PlatformServices = this;
            Xamarin.Forms.Device.Info = new PhoneInfo();
            Xamarin.Forms.Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResources>();
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => dialogs.Add(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => dialogs.Add(args));

            app = new App();
            app.PropertyChanged += (o, e) =>
            {
                if (e.PropertyName != nameof(Application.MainPage)) return;
                while (app.NavigationProxy.ModalStack.Count > 0) app.NavigationProxy.PopModalAsync(false);
            };
            app.SendStart();
            Show();
        }

        public void Run(string line)
        {
            string[] words = line.Trim().Split(' ', 2);
            string rest = words.Length > 1 ? words[1].Trim() : "";
            string[] args = rest.Split(' ', 2);
            try
            {
                switch (words[0])
                {
                    case "tap": Use(args[0], t => t.Tap); break;
                    case "enter": Use(args[0], t => t.Enter); break;
                    case "swipe": Use(args[0], t => t.Swipe); break;
                    case "refresh": Use(args[0], t => t.Refresh); break;
                    case "type": Use(args[0], t => t.Type == null ? null : () => t.Type(args.Length > 1 ? args[1] : "")); break;
                    case "set": Use(args[0], t => t.Set == null ? null : () => t.Set(args[1])); break;
                    case "pick": Pick(rest); break;
                    case "back": Back(); break;
                    case "map": MoveMap(args); break;
                    case "net": Connectivity.SetNetworkAccess(rest == "off" ? NetworkAccess.None : NetworkAccess.Internet); break;
                    case "quit": Quit = true; return;
                    case "": break;
                    default: Console.WriteLine("device: unknown command " + words[0]); break;
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("device: " + e.Message);
            }
            Show();
        }

        void Use(string number, Func<Target, Action> verb)
        {
            Action action = int.TryParse(number, out int n) && n >= 1 && n <= targets.Count ? verb(targets[n - 1]) : null;
            if (action == null)
            {
                Console.WriteLine($"device: nothing there for that at {number}");
                return;
            }
            Execute(action);
        }

        void Pick(string text)
        {
            object dialog = dialogs.FirstOrDefault();
            if (dialog is AlertArguments alert && (text == alert.Accept || text == alert.Cancel))
            {
                dialogs.Remove(dialog);
                alert.SetResult(text == alert.Accept);
            }
            else if (dialog is ActionSheetArguments sheet && Buttons(sheet).Contains(text))
            {
                dialogs.Remove(dialog);
                sheet.SetResult(text);
            }
            else
            {
                Console.WriteLine("device: no such button " + text);
            }
        }

        void Back()
        {
            var modals = app.NavigationProxy.ModalStack;
            if (modals.Count > 0)
            {
                if (!modals[modals.Count - 1].SendBackButtonPressed()) app.NavigationProxy.PopModalAsync();
            }
            else if (!app.MainPage.SendBackButtonPressed())
            {
                Console.WriteLine("device: the app closes");
                Quit = true;
            }
        }

        void MoveMap(string[] args)
        {
            string[] position = string.Join(" ", args).Split(' ', StringSplitOptions.RemoveEmptyEntries);
            Map map = Descendants(ShownPage()).OfType<Map>().First();
            map.MoveCamera(CameraUpdateFactory.NewPositionZoom(
                new Position(double.Parse(position[0], CultureInfo.InvariantCulture), double.Parse(position[1], CultureInfo.InvariantCulture)),
                map.CameraPosition?.Zoom ?? 13));
        }

        /// <summary>Runs the app until it is idle and the shown page has appeared, then prints it.</summary>
        void Show()
        {
            for (int round = 0; round < 50; round++)
            {
                RunUntilIdle();
                Page page = ShownPage();
                foreach (Page root in new[] { app.MainPage }.Concat(app.NavigationProxy.ModalStack).ToList()) Enable(root);
                page.Layout(Screen);
                page.ForceLayout();
                if (page != shown)
                {
                    Page gone = shown;
                    shown = page;
                    Execute(() => gone?.SendDisappearing());
                    Execute(page.SendAppearing);
                }
                else if (queue.Count == 0)
                {
                    break;
                }
            }
            targets.Clear();
            Console.WriteLine($"===== {shown.GetType().Name} =====");
            Print(shown);
            foreach (object dialog in dialogs)
            {
                if (dialog is AlertArguments alert)
                    Console.WriteLine($"alert: {alert.Title} | {alert.Message} | {string.Join(" ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null).Select(b => $"[{b}]"))}");
                else if (dialog is ActionSheetArguments sheet)
                    Console.WriteLine($"action sheet: {sheet.Title} | {string.Join(" ", Buttons(sheet).Select(b => $"[{b}]"))}");
            }
            Console.WriteLine("=====");
            Console.Out.Flush();
        }

        /// <summary>Idle: nothing queued for a moment and no async work under way, or a dialog waits for the user.</summary>
        void RunUntilIdle()
        {
            DateTime deadline = DateTime.UtcNow.AddSeconds(30);
            int quiet = 0;
            while (DateTime.UtcNow < deadline)
            {
                if (queue.TryTake(out Action action, 10))
                {
                    Execute(action);
                    quiet = 0;
                }
                else if ((loop.Operations == 0 || dialogs.Count > 0) && ++quiet >= 5)
                {
                    return;
                }
            }
        }

        static void Execute(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                e = e.GetBaseException();
                Console.WriteLine($"device: the app threw {e.GetType().Name}: {e.Message}");
            }
        }

        Page ShownPage()
        {
            var modals = app.NavigationProxy.ModalStack;
            Page page = modals.Count > 0 ? modals[modals.Count - 1] : app.MainPage;
            while (page is IPageContainer<Page> container && container.CurrentPage != null) page = container.CurrentPage;
            return page;
        }

        static IEnumerable<Element> Descendants(Element element) => element.LogicalChildren.SelectMany(SelfAndDescendants);

        static IEnumerable<Element> SelfAndDescendants(Element element) => new[] { element }.Concat(Descendants(element));

        void Number(string text, Target target)
        {
            targets.Add(target);
            Console.WriteLine($"[{targets.Count}] {text}");
        }

        static void Line(string text)
        {
            if (!string.IsNullOrWhiteSpace(text)) Console.WriteLine(text);
        }

        void Print(Element element)
        {
            if (element is VisualElement visual && !visual.IsVisible) return;
            if (element is View view)
            {
                var tap = view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null) Number("tap", new Target { Tap = () => tap.SendTapped(view) });
                var pan = view.GestureRecognizers.OfType<PanGestureRecognizer>().FirstOrDefault();
                if (pan != null) Number("swipe", new Target { Swipe = () => Pan(pan, view) });
            }
            switch (element)
            {
                case Label label:
                    string shownText = Regex.Replace(label.Text ?? label.FormattedText?.ToString() ?? "", "<[^>]+>", "");
                    Line(label.TextTransform == TextTransform.Uppercase ? shownText.ToUpperInvariant() : label.TextTransform == TextTransform.Lowercase ? shownText.ToLowerInvariant() : shownText);
                    break;
                case Button button:
                    Number((button.IsEnabled ? "button: " : "button (off): ") + button.Text, new Target { Tap = Click(button) });
                    break;
                case ImageButton imageButton:
                    Number("image button", new Target { Tap = Click(imageButton) });
                    break;
                case Entry entry:
                    string text = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                    Number($"entry \"{entry.Placeholder}\": {text}", new Target { Type = t => entry.Text = t, Enter = ((IEntryController)entry).SendCompleted });
                    break;
                case Editor editor:
                    Number($"editor \"{editor.Placeholder}\": {editor.Text}", new Target { Type = t => editor.Text = t });
                    break;
                case Slider slider:
                    Number($"slider: {slider.Value} ({slider.Minimum} to {slider.Maximum})", new Target { Set = v => slider.Value = double.Parse(v, CultureInfo.InvariantCulture) });
                    break;
                case Image image when image.Source is FileImageSource || image.Source is UriImageSource || image.Source is StreamImageSource:
                    Line("image: " + ((image.Source as FileImageSource)?.File ?? (image.Source as UriImageSource)?.Uri.ToString() ?? "(picture)"));
                    break;
                case TextCell cell:
                    Line(cell.Text);
                    Line(cell.Detail);
                    break;
                case Map map:
                    foreach (Pin pin in map.Pins.ToList()) Number("pin: " + pin.Label, new Target { Tap = () => map.SendPinClicked(pin) });
                    return;
                case RefreshView refreshView:
                    Number("pull to refresh", new Target { Refresh = () => refreshView.IsRefreshing = true });
                    break;
                case ListView list:
                    if (list.IsPullToRefreshEnabled) Number("pull to refresh", new Target { Refresh = list.BeginRefresh });
                    PrintRows(list, list.ItemsSource, list.ItemTemplate, null,
                        list.SelectionMode == ListViewSelectionMode.None ? null : (item, index, row) => list.NotifyRowTapped(index, (Cell)row));
                    return;
                case ItemsView items:
                    var selectable = items as SelectableItemsView;
                    PrintRows(items, items.ItemsSource, items.ItemTemplate, items.EmptyView as View,
                        selectable == null || selectable.SelectionMode == SelectionMode.None ? null : (item, index, row) => selectable.SelectedItem = item);
                    return;
            }
            foreach (Element child in element.LogicalChildren.ToList()) Print(child);
        }

        static Action Click(VisualElement button) => () =>
        {
            if (button.IsEnabled) ((IButtonController)button).SendClicked();
        };

        /// <summary>A list's rows, made from its template with the item as BindingContext, kept while the item stays.</summary>
        void PrintRows(Element container, IEnumerable source, DataTemplate template, View empty, Action<object, int, Element> tap)
        {
            List<object> items = source?.Cast<object>().ToList() ?? new List<object>();
            if (items.Count == 0 && empty != null)
            {
                empty.Parent ??= container;
                Enable(empty);
                Print(empty);
                return;
            }
            var cache = rows.GetOrCreateValue(container);
            foreach (object stale in cache.Keys.Except(items).ToList()) cache.Remove(stale);
            for (int i = 0; i < items.Count; i++)
            {
                object item = items[i];
                if (!cache.TryGetValue(item, out Element row))
                {
                    row = (Element)template.SelectDataTemplate(item, container).CreateContent();
                    row.BindingContext = item;
                    row.Parent = container;
                    cache[item] = row;
                }
                Enable(row);
                int index = i;
                if (tap != null) Number("row", new Target { Tap = () => tap(item, index, row) });
                Print(row);
            }
        }

        static void Enable(Element root)
        {
            foreach (Element element in SelfAndDescendants(root))
            {
                if (element is VisualElement visual) visual.IsPlatformEnabled = true;
            }
        }

        static void Pan(PanGestureRecognizer pan, View view)
        {
            var controller = (IPanGestureController)pan;
            controller.SendPanStarted(view, 1);
            controller.SendPan(view, view.Width / 2, 0, 1);
            controller.SendPan(view, view.Width, 0, 1);
            controller.SendPanCompleted(view, 1);
        }

        static IEnumerable<string> Buttons(ActionSheetArguments sheet) =>
            (sheet.Buttons ?? Enumerable.Empty<string>()).Concat(new[] { sheet.Destruction, sheet.Cancel }).Where(b => b != null);

        // IPlatformServices: what the Android platform gives Xamarin.Forms.

        public bool IsInvokeRequired => SynchronizationContext.Current != loop;

        public OSAppTheme RequestedTheme => OSAppTheme.Light;

        public string RuntimePlatform => Xamarin.Forms.Device.Android;

        public void BeginInvokeOnMainThread(Action action) => queue.Add(action);

        public Ticker CreateTicker() => new LoopTicker(queue);

        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input) => GetMD5Hash(input);

        public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small or NamedSize.Caption => 12,
            NamedSize.Medium or NamedSize.Subtitle => 16,
            NamedSize.Large => 20,
            NamedSize.Header => 18,
            NamedSize.Title => 22,
            _ => 14,
        };

        public Color GetNamedColor(string name) => Color.Default;

        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => new HttpClient().GetStreamAsync(uri, cancellationToken);

        public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();

        public void OpenUriAction(Uri uri) => Console.WriteLine("device: open " + uri);

        public void QuitApplication() => Quit = true;

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            Timer timer = null;
            timer = new Timer(_ => queue.Add(() =>
            {
                if (!callback()) timer.Dispose();
            }), null, interval, interval);
        }

        /// <summary>A text takes 8 points a character on 20-point lines; anything else 40 points.</summary>
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            double width = double.IsInfinity(widthConstraint) ? Screen.Width : widthConstraint;
            string text = (view as Label)?.Text ?? (view as Button)?.Text;
            if (text == null) return new SizeRequest(new Size(Math.Min(width, 40), 40));
            double textWidth = Math.Max(text.Length, 1) * 8;
            return new SizeRequest(new Size(Math.Min(textWidth, width), 20 * Math.Ceiling(textWidth / Math.Max(width, 8))));
        }

        class Target
        {
            public Action Tap, Enter, Swipe, Refresh;
            public Action<string> Type, Set;
        }

        class MainLoop : SynchronizationContext
        {
            readonly BlockingCollection<Action> queue;
            int operations;

            public MainLoop(BlockingCollection<Action> queue)
            {
                this.queue = queue;
            }

            public int Operations => Volatile.Read(ref operations);

            public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

            public override void Send(SendOrPostCallback d, object state)
            {
                if (Current == this)
                {
                    d(state);
                    return;
                }
                using var done = new ManualResetEventSlim();
                queue.Add(() => { d(state); done.Set(); });
                done.Wait();
            }

            public override void OperationStarted() => Interlocked.Increment(ref operations);

            public override void OperationCompleted() => Interlocked.Decrement(ref operations);

            public override SynchronizationContext CreateCopy() => this;
        }

        class LoopTicker : Ticker
        {
            readonly BlockingCollection<Action> queue;
            Timer timer;

            public LoopTicker(BlockingCollection<Action> queue)
            {
                this.queue = queue;
            }

            protected override void EnableTimer() => timer = new Timer(_ => queue.Add(() => SendSignals(16)), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        /// <summary>The app's own store (Xamarin.Forms keeps its image cache there), in the temp folder.</summary>
        class AppStore : IIsolatedStorageFile
        {
            static readonly string Root = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "jalnorio-device-store")).FullName;

            static string PathOf(string path) => Path.Combine(Root, path);

            public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(PathOf(path)));

            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(PathOf(path)));

            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(PathOf(path)));

            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(PathOf(path))));

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);

            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) =>
                Task.FromResult<Stream>(new FileStream(PathOf(path), mode, access, share));
        }

        class PhoneInfo : DeviceInfo
        {
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => Screen.Size;

            public override double ScalingFactor => 3;
        }

        class SystemResources : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }
    }
}
