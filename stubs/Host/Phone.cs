// Stand-in for the phone that runs the app: no platform for Xamarin.Forms runs here, so this
// does what a phone's renderer does for the app, and no more. It pumps the UI loop, runs timers
// and animations, sends Appearing and Disappearing as the shown page changes, shows pages as
// text with numbered elements, takes a user's taps and typing, and shows alerts and toasts.
using System.Collections;
using System.Collections.Concurrent;
using System.Diagnostics;
using Switch = Xamarin.Forms.Switch;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Telrenex.Interfaces;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Telrenex.Host;

public class Phone : SynchronizationContext, IPlatformServices, IToast
{
    readonly BlockingCollection<(SendOrPostCallback callback, object state)> queue = new();
    Thread uiThread;
    int pendingTimers, tickers, executing, requests;
    DateTime lastBusy = DateTime.UtcNow;
    List<Page> shown = new();
    readonly List<object> numbered = new();
    int toastsShown;

    public List<AlertArguments> Alerts { get; } = new();
    public List<string> Toasts { get; } = new();
    public List<Exception> Errors { get; } = new();
    public bool HasQuit { get; set; }
    public Action OnQuit { get; set; }

    public Phone()
    {
        Device.PlatformServices = this;
        DependencyService.Register<ISystemResourcesProvider, SystemResources>();
        DependencyService.RegisterSingleton<IToast>(this);
        // Alerts are only collected here, for Answer to settle, and no dialog is drawn, whereas a
        // Xamarin.Forms platform shows DisplayAlert as a native dialog that the user dismisses.
        MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, alert) => Alerts.Add(alert));
        // The phone's network activity: the app is not idle while a request of its is out.
        ActivitySource.AddActivityListener(new ActivityListener
        {
            ShouldListenTo = source => source.Name == "System.Net.Http",
            Sample = (ref ActivityCreationOptions<ActivityContext> options) => ActivitySamplingResult.AllData,
            ActivityStarted = activity => Interlocked.Increment(ref requests),
            ActivityStopped = activity => { Interlocked.Decrement(ref requests); lastBusy = DateTime.UtcNow; }
        });
    }

    /// <summary>The app's own storage (Xamarin.Forms keeps its image cache there): a temp folder.</summary>
    class AppStore : IIsolatedStorageFile
    {
        static readonly string root = Path.Combine(Path.GetTempPath(), "telrenex-store");
        static string Full(string path) => Path.Combine(root, path);
        public Task CreateDirectoryAsync(string path) => Task.FromResult(Directory.CreateDirectory(Full(path)));
        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.Read);
        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share) => Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
    }

    class SystemResources : ISystemResourcesProvider
    {
        /// <summary>
        /// Gives an empty dictionary, so Device.Styles keys such as TitleStyle resolve to nothing
        /// in this stub, unlike the Android platform, which supplies them.
        /// </summary>
        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }

    // ---- the UI loop ----

    /// <summary>Pumps the UI loop on the calling thread until StopLoop.</summary>
    public void RunLoop()
    {
        uiThread = Thread.CurrentThread;
        SetSynchronizationContext(this);
        foreach (var (callback, state) in queue.GetConsumingEnumerable())
        {
            Interlocked.Increment(ref executing);
            try { callback(state); TrackShownPage(); }
            catch (Exception e) { Errors.Add(e); Console.Error.WriteLine("app error: " + e); }
            finally { lastBusy = DateTime.UtcNow; Interlocked.Decrement(ref executing); }
        }
    }

    /// <summary>Runs the UI loop on a thread of its own, for callers that keep their thread.</summary>
    public void RunLoopOnOwnThread()
    {
        var started = new ManualResetEventSlim();
        new Thread(() => { uiThread = Thread.CurrentThread; started.Set(); RunLoop(); }) { IsBackground = true, Name = "UI" }.Start();
        started.Wait();
    }

    public void StopLoop() => queue.CompleteAdding();

    public override void Post(SendOrPostCallback d, object state)
    {
        lastBusy = DateTime.UtcNow;
        if (!queue.IsAddingCompleted) queue.Add((d, state));
    }

    public override void Send(SendOrPostCallback d, object state) => Run(() => d(state));

    /// <summary>Runs the function on the UI thread and waits for its result.</summary>
    public T Run<T>(Func<T> func)
    {
        if (Thread.CurrentThread == uiThread) return func();
        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Post(_ => { try { done.SetResult(func()); } catch (Exception e) { done.SetException(e); } }, null);
        return done.Task.GetAwaiter().GetResult();
    }

    public void Run(Action action) => Run(() => { action(); return 0; });

    bool Busy => queue.Count > 0 || executing > 0 || pendingTimers > 0 || tickers > 0 || requests > 0;

    /// <summary>Waits until the app has had nothing to do for the given time.</summary>
    public void WaitIdle(int quietMs = 400, int timeoutMs = 15000)
    {
        var end = DateTime.UtcNow.AddMilliseconds(timeoutMs);
        while (DateTime.UtcNow < end)
        {
            if (Busy) lastBusy = DateTime.UtcNow;
            else if ((DateTime.UtcNow - lastBusy).TotalMilliseconds >= quietMs) return;
            Thread.Sleep(10);
        }
    }

    // ---- IPlatformServices ----

    public bool IsInvokeRequired => Thread.CurrentThread != uiThread;
    /// <summary>
    /// Fixed to Android, so Device.RuntimePlatform checks in the app always take their Android
    /// branch whatever machine runs it.
    /// </summary>
    public string RuntimePlatform => Device.Android;
    /// <summary>
    /// Always Light in this stub, whereas Android reports the theme that the system's dark-mode
    /// setting gives.
    /// </summary>
    public OSAppTheme RequestedTheme => OSAppTheme.Light;
    public void BeginInvokeOnMainThread(Action action) => Post(_ => action(), null);
    public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
    public string GetHash(string input) => GetMD5Hash(input);
    public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();
    /// <summary>
    /// Every name gives Color.Default here, whereas Android looks the name up among the platform's
    /// own colors.
    /// </summary>
    public Color GetNamedColor(string name) => Color.Default;
    /// <summary>
    /// Fetches nothing: every URI gives an empty stream, so images loaded from a URI stay blank,
    /// whereas the real platform downloads the content.
    /// </summary>
    public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => Task.FromResult<Stream>(new MemoryStream());
    public IIsolatedStorageFile GetUserStoreForApplication() => new AppStore();
    /// <summary>
    /// Only prints the URI, whereas Android hands it to an app that can open it.
    /// </summary>
    public void OpenUriAction(Uri uri) => Console.WriteLine("open " + uri);
    /// <summary>
    /// Every view measures 100 by 20 whatever its constraints, unlike a real renderer, which
    /// measures the native control.
    /// </summary>
    public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(new Size(100, 20));

    public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
    {
        NamedSize.Micro => 10, NamedSize.Small => 12, NamedSize.Medium => 16, NamedSize.Large => 20,
        NamedSize.Title => 24, NamedSize.Subtitle => 18, NamedSize.Header => 22, NamedSize.Caption => 11, _ => 14
    };

    public void StartTimer(TimeSpan interval, Func<bool> callback)
    {
        Interlocked.Increment(ref pendingTimers);
        Timer timer = null;
        timer = new Timer(_ => Post(__ =>
        {
            var again = false;
            try { again = callback(); }
            finally
            {
                if (again) timer.Change(interval, Timeout.InfiniteTimeSpan);
                else { timer.Dispose(); Interlocked.Decrement(ref pendingTimers); }
            }
        }, null));
        timer.Change(interval, Timeout.InfiniteTimeSpan);
    }

    public Ticker CreateTicker() => new PhoneTicker(this);

    /// <summary>Drives the app's animations: a signal every 16 ms, on the UI thread.</summary>
    class PhoneTicker : Ticker
    {
        readonly Phone phone;
        Timer timer;
        public PhoneTicker(Phone phone) => this.phone = phone;

        protected override void EnableTimer()
        {
            Interlocked.Increment(ref phone.tickers);
            timer = new Timer(_ => phone.Post(__ => { if (timer != null) SendSignals(); }, null), null, 0, 16);
        }

        protected override void DisableTimer()
        {
            if (timer == null) return;
            timer.Dispose();
            timer = null;
            Interlocked.Decrement(ref phone.tickers);
        }
    }

    public void QuitApplication()
    {
        HasQuit = true;
        OnQuit?.Invoke();
    }

    public void Show(string message, bool isLong) => Toasts.Add(message);

    // ---- the shown page ----

    /// <summary>The pages on screen, from the app's main page down to the one shown on top.</summary>
    static List<Page> Chain(Page page)
    {
        var chain = new List<Page>();
        Page master = null;
        while (page != null)
        {
            chain.Add(page);
            if (page is MasterDetailPage md)
            {
                if (md.IsPresented) master = md.Master;
                page = md.Detail;
            }
            else page = (page as NavigationPage)?.CurrentPage;
        }
        if (master != null) chain.Add(master);
        return chain;
    }

    public Page ShownPage => shown.LastOrDefault();

    /// <summary>What a renderer does when the shown page changes: enables the pages and sends
    /// Disappearing to those that left and Appearing to those that came.</summary>
    void TrackShownPage()
    {
        var now = Chain(Application.Current?.MainPage);
        if (now.SequenceEqual(shown)) return;
        foreach (var page in now) page.IsPlatformEnabled = true;
        var gone = shown.Except(now).Reverse().ToList();
        var come = now.Except(shown).ToList();
        shown = now;
        foreach (var page in gone) page.SendDisappearing();
        foreach (var page in come) page.SendAppearing();
    }

    // ---- the screen as text ----

    /// <summary>The shown page as text; each element a user can act on gets a number.</summary>
    public string Render()
    {
        numbered.Clear();
        var lines = new List<string>();
        var page = ShownPage;
        if (page != null)
        {
            lines.Add($"== {page.GetType().Name}{(string.IsNullOrEmpty(page.Title) ? "" : " (" + page.Title + ")")} ==");
            Walk(page, lines);
        }
        foreach (var toast in Toasts.Skip(toastsShown))
            lines.Add("TOAST " + toast);
        toastsShown = Toasts.Count;
        foreach (var alert in Alerts)
            lines.Add($"ALERT {alert.Title}: {alert.Message} [{string.Join("] [", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}]");
        return string.Join(Environment.NewLine, lines);
    }

    int Number(object target)
    {
        numbered.Add(target);
        return numbered.Count;
    }

    static string SourceName(ImageSource source) => source switch
    {
        FileImageSource file => file.File,
        UriImageSource uri => uri.Uri?.ToString(),
        _ => null
    };

    void Walk(Element element, List<string> output)
    {
        if (element is VisualElement visual && !visual.IsVisible) return;
        if (element is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().Any())
        {
            var inner = new List<string>();
            Describe(element, inner);
            output.Add($"[{Number(view)}] tap{(Enabled(view) ? "" : " (disabled)")}: {string.Join(" ", inner)}");
            return;
        }
        Describe(element, output);
    }

    static bool Enabled(Element element)
    {
        for (; element != null; element = element.Parent)
            if (element is VisualElement visual && !visual.IsEnabled) return false;
        return true;
    }

    void Describe(Element element, List<string> output)
    {
        switch (element)
        {
            case Label label:
                var text = label.FormattedText?.ToString() ?? label.Text;
                if (!string.IsNullOrEmpty(text)) output.Add(label.TextType == TextType.Html ? "html: " + text : text);
                return;
            case Entry entry:
                output.Add($"[{Number(entry)}] entry: {(string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.IsPassword ? new string('*', entry.Text.Length) : entry.Text)}");
                return;
            case Switch toggle:
                output.Add($"[{Number(toggle)}] switch {(toggle.IsToggled ? "on" : "off")}");
                return;
            case Picker picker:
                var items = picker.Items.ToList();
                output.Add($"[{Number(picker)}] picker{(picker.IsEnabled ? "" : " (disabled)")}: {(picker.SelectedIndex >= 0 && picker.SelectedIndex < items.Count ? items[picker.SelectedIndex] : picker.Title)} | items: {string.Join(", ", items.Select((item, i) => $"{i}={item}"))}");
                return;
            case Image image:
                var name = SourceName(image.Source);
                if (!string.IsNullOrEmpty(name)) output.Add("image " + name);
                return;
            case WebView web:
                output.Add("web: " + (web.Source as HtmlWebViewSource)?.Html);
                return;
            case ActivityIndicator indicator:
                if (indicator.IsRunning) output.Add("(loading...)");
                return;
            case ListView list:
                DescribeList(list, output);
                return;
        }
        foreach (var child in ((IElementController)element).LogicalChildren)
            Walk(child, output);
    }

    void DescribeList(ListView list, List<string> output)
    {
        output.Add($"[{Number(list)}] list{(list.IsPullToRefreshEnabled ? " (pull to refresh)" : "")}:");
        if (list.Header is View header) Walk(header, output);
        var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
        for (var i = 0; i < cells.Count; i++)
        {
            var row = new List<string>();
            switch (cells[i])
            {
                case ViewCell cell: Walk(cell.View, row); break;
                case TextCell cell: row.Add(cell.Text); break;
            }
            output.Add($"  row {i}: {string.Join(" | ", row)}");
        }
        if (list.Footer is View footer) Walk(footer, output);
    }

    // ---- a user's input ----

    T Target<T>(string number) where T : class
    {
        var index = int.Parse(number) - 1;
        return index >= 0 && index < numbered.Count && numbered[index] is T target
            ? target : throw new ArgumentException($"element {number} is not a {typeof(T).Name.ToLowerInvariant()}");
    }

    /// <summary>Carries out one command line on the shown page, numbered as last rendered.</summary>
    public void Execute(string line)
    {
        var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        switch (words[0])
        {
            case "tap":
                var view = Target<View>(words[1]);
                if (!Enabled(view)) throw new ArgumentException("that element is disabled");
                foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>().ToList()) tap.SendTapped(view);
                break;
            case "type":
                Target<Entry>(words[1]).Text = words.Length > 2 ? words[2] : "";
                break;
            case "enter":
                Target<Entry>(words[1]).SendCompleted();
                break;
            case "pick":
                Target<Picker>(words[1]).SelectedIndex = int.Parse(words[2]);
                break;
            case "select":
                var list = Target<ListView>(words[1]);
                var row = int.Parse(words[2]);
                ((IListViewController)list).NotifyRowTapped(row, ((ITemplatedItemsView<Cell>)list).TemplatedItems[row]);
                break;
            case "toggle":
                var toggle = Target<Switch>(words[1]);
                toggle.IsToggled = !toggle.IsToggled;
                break;
            case "refresh":
                Target<ListView>(words[1]).SendRefreshing();
                break;
            case "back":
                if (Application.Current.MainPage?.SendBackButtonPressed() != true) QuitApplication();
                break;
            default:
                throw new ArgumentException("commands: tap N, type N TEXT, enter N, pick N I, select N I, toggle N, refresh N, back, quit");
        }
    }

    /// <summary>Answers the oldest alert with the button whose text is given.</summary>
    public void Answer(string button)
    {
        var alert = Alerts[0];
        if (!string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase) && !string.Equals(button, alert.Cancel, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException($"answer with {string.Join(" or ", new[] { alert.Accept, alert.Cancel }.Where(b => b != null))}");
        Alerts.RemoveAt(0);
        alert.SetResult(string.Equals(button, alert.Accept, StringComparison.OrdinalIgnoreCase));
    }
}
