using System.Runtime.CompilerServices;
using System.Text;
using System.Text.RegularExpressions;

namespace WelsaVan.Tests;

/// <summary>
/// Starts the plan server stand-in on loopback before any test runs and points the app at it
/// through WELSAVAN_SERVER; keeps what the server prints (the mail it would send).
/// </summary>
static class PlanServerFixture
{
    static readonly StringBuilder printed = new();

    [ModuleInitializer]
    internal static void Start()
    {
        Console.SetOut(new Tee(Console.Out));
        var server = PlanServer.PlanServerHost.StartAsync().GetAwaiter().GetResult();
        Environment.SetEnvironmentVariable("WELSAVAN_SERVER", server);
    }

    /// <summary>The last code the server mailed to the address.</summary>
    public static string LastCode(string email)
    {
        lock (printed)
            return Regex.Matches(printed.ToString(), $@"\[mail\] to {Regex.Escape(email)}: code (\w+)").Last().Groups[1].Value;
    }

    sealed class Tee(TextWriter inner) : TextWriter
    {
        public override Encoding Encoding => inner.Encoding;

        public override void Write(char value)
        {
            lock (printed) printed.Append(value);
            inner.Write(value);
        }

        public override void Write(string? value)
        {
            lock (printed) printed.Append(value);
            inner.Write(value);
        }
    }
}
