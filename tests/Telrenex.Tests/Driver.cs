using System.Net;
using System.Net.Sockets;
using System.Text.RegularExpressions;
using Telrenex.Host;
using Telrenex.Server;
using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Telrenex.Tests;

/// <summary>
/// Runs the app on the stand-in phone against a fresh stand-in server, and acts as a user does:
/// through the screen as the phone shows it.
/// </summary>
public abstract class Driver : IDisposable
{
    static readonly Lazy<Phone> shared = new(() =>
    {
        var phone = new Phone();
        phone.RunLoopOnOwnThread();
        return phone;
    });

    protected readonly Phone phone = shared.Value;
    protected readonly StubServer server;

    protected Driver()
    {
        Environment.SetEnvironmentVariable("XDG_DATA_HOME", Directory.CreateTempSubdirectory("telrenex").FullName);
        var port = FreePort();
        server = new StubServer(Path.Combine(AppContext.BaseDirectory, "data.json"), port);
        server.Start();
        Environment.SetEnvironmentVariable("TELRENEX_SERVER", $"http://127.0.0.1:{port}");
        phone.Run(() => { phone.Alerts.Clear(); phone.Toasts.Clear(); phone.Errors.Clear(); phone.HasQuit = false; });
    }

    public void Dispose()
    {
        phone.WaitIdle();
        server.Dispose();
        Assert.Empty(phone.Errors);
    }

    protected static int FreePort()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        return port;
    }

    protected void Start()
    {
        phone.Run(() => { new App(); });
        phone.WaitIdle();
    }

    /// <summary>Starts signed out and signs in.</summary>
    protected void SignIn(string email = "organiser@telrenex.test", string password = "secret123")
    {
        Telrenex.Helper.Settings.isLoggedIn = false;
        Start();
        Type("(Email)", email);
        Type("(Password)", password);
        Act("enter", "entry: ****");
        See("My Events");
    }

    protected string Screen
    {
        get { phone.WaitIdle(); return phone.Run(phone.Render); }
    }

    /// <summary>Renders the screen until it passes the check, for up to 10 s; returns the last one.</summary>
    string Poll(Func<string, bool> passes)
    {
        var end = DateTime.UtcNow.AddSeconds(10);
        string screen;
        while (!passes(screen = phone.Run(phone.Render)) && DateTime.UtcNow < end)
            Thread.Sleep(50);
        return screen;
    }

    /// <summary>Waits until the screen shows the text; returns the screen.</summary>
    protected string See(string text)
    {
        var screen = Poll(s => s.Contains(text));
        Assert.Contains(text, screen);
        return screen;
    }

    /// <summary>The number the screen gives the first element whose line holds the text; waits
    /// for it to show.</summary>
    protected string Number(string text)
    {
        phone.WaitIdle();
        string line = null;
        var screen = Poll(s => (line = s.Split(Environment.NewLine).FirstOrDefault(l => l.Contains(text) && Regex.IsMatch(l, @"\[\d+\]"))) != null);
        Assert.True(line != null, $"no element with '{text}' on screen:\n{screen}");
        var numbers = Regex.Matches(line, @"\[(\d+)\]").Select(m => m.Groups[1].Value).ToList();
        return line.TrimStart().StartsWith("row ") ? numbers.Last() : numbers.First();
    }

    protected void Act(string command, string text, string rest = "")
    {
        var number = Number(text);
        phone.Run(() => phone.Execute($"{command} {number} {rest}"));
        phone.WaitIdle();
    }

    protected void Tap(string text) => Act("tap", text);
    protected void Type(string text, string value) => Act("type", text, value);
    protected void Toggle(string rowText) => Act("toggle", rowText);

    /// <summary>Taps the list row that holds the text.</summary>
    protected void Select(string rowText)
    {
        var lines = Screen.Split(Environment.NewLine);
        var row = lines.Select((l, i) => (l, i)).First(x => x.l.TrimStart().StartsWith("row ") && x.l.Contains(rowText));
        var list = lines.Take(row.i).Last(l => l.Contains("] list"));
        var index = Regex.Match(row.l, @"row (\d+):").Groups[1].Value;
        var number = Regex.Match(list, @"\[(\d+)\]").Groups[1].Value;
        phone.Run(() => phone.Execute($"select {number} {index}"));
        phone.WaitIdle();
    }

    protected void Back()
    {
        phone.Run(() => phone.Execute("back"));
        phone.WaitIdle();
    }

    /// <summary>Checks the oldest alert's text and answers it.</summary>
    protected void Answer(string message, string button = "OK")
    {
        See("ALERT");
        var alert = phone.Run(() => phone.Alerts[0]);
        Assert.Equal(message, alert.Message);
        phone.Run(() => phone.Answer(button));
        phone.WaitIdle();
    }

    protected static Page MainPage => Application.Current.MainPage;

    protected void Push(Func<Page> page)
    {
        phone.Run(() => ((MasterDetailPage)MainPage).Detail.Navigation.PushAsync(page()));
        phone.WaitIdle();
    }
}
