// Starts the stand-in web service (see Server.cs): dotnet run --project stubs/Server [port]
using Telrenex.Server;

var port = args.Length > 0 ? int.Parse(args[0]) : 5080;
using var server = new StubServer(Path.Combine(AppContext.BaseDirectory, "data.json"), port);
server.Start();
Console.WriteLine($"Telrenex stand-in service on http://127.0.0.1:{port}/webservices/telrenex-services.php");
Thread.Sleep(Timeout.Infinite);
