// The program's start: the stand-in phone (Phone.cs) runs the app and shows it on the terminal.
// Each command line acts on the shown page; an alert is answered by typing one of its buttons.
// TELRENEX_SERVER points the app at the web service, e.g. the stand-in in stubs/Server.
using Telrenex.Host;

var phone = new Phone();
phone.OnQuit = phone.StopLoop;
new Thread(() =>
{
    phone.Post(_ => Xamarin.Forms.Application.Current = new Telrenex.App(), null);
    while (!phone.HasQuit)
    {
        phone.WaitIdle();
        if (phone.HasQuit) break;
        Console.WriteLine(phone.Run(phone.Render));
        Console.Write("> ");
        var line = Console.ReadLine();
        if (line == null || line.Trim() == "quit") break;
        if (line.Trim().Length == 0) continue;
        if (Console.IsInputRedirected) Console.WriteLine(line);
        try
        {
            if (phone.Run(() => phone.Alerts.Count) > 0) phone.Run(() => phone.Answer(line.Trim()));
            else phone.Run(() => phone.Execute(line));
        }
        catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException || e is ArgumentOutOfRangeException)
        {
            Console.WriteLine("? " + e.Message);
        }
    }
    phone.StopLoop();
}) { IsBackground = true }.Start();
phone.RunLoop();
Console.WriteLine("(the app has closed)");
