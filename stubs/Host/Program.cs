// Stand-in for the phone (no device here): runs the app with a text screen. Commands are read from
// standard input, one a line; see the README.
using Host;

var preferences = Path.Combine(AppContext.BaseDirectory, "preferences.json");
for (var i = 0; i + 1 < args.Length; i++)
    if (args[i] == "--preferences") preferences = args[i + 1];

var phone = Phone.Start(preferences, Console.Out, mapsApp: !args.Contains("--no-maps-app"));
Console.Write(phone.Show());
Console.Write("> ");
while (Console.ReadLine() is { } line)
{
    if (!phone.IsAsking && line.Trim() == "quit") break;
    Console.Write(phone.Run(line));
    Console.Write("> ");
}
Console.WriteLine();
