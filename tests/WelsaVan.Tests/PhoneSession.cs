using System.Diagnostics;
using System.Text;
using System.Text.RegularExpressions;

namespace WelsaVan.Tests;

/// <summary>
/// Runs the app on the phone stand-in (stubs/Host) in its own process, with its own plan server
/// and preferences, and types commands at it as a person does.
/// </summary>
sealed class PhoneSession : IDisposable
{
    readonly Process process;
    readonly StringBuilder output = new();
    readonly string preferences;
    /// <summary>
    /// Offset in output where the next unread screen starts; only Next moves it.
    /// </summary>
    int read;

    public PhoneSession(string? preferencesJson = null, params string[] hostArgs)
    {
        // A new GUID per session keeps concurrent sessions from sharing a preferences file.
        preferences = Path.Combine(Path.GetTempPath(), $"welsavan-{Guid.NewGuid():N}.json");
        if (preferencesJson is not null) File.WriteAllText(preferences, preferencesJson);
        var start = new ProcessStartInfo("dotnet", [Path.Combine(AppContext.BaseDirectory, "Host.dll"), "--preferences", preferences, .. hostArgs])
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
            UseShellExecute = false,
        };
        // The test process sets WELSAVAN_SERVER in its module initializer, and a child inherits
        // the environment, so removing it keeps the host from seeing that loopback address.
        start.Environment.Remove("WELSAVAN_SERVER");
        process = Process.Start(start)!;
        new Thread(() =>
        {
            int c;
            // Read returns -1 at end of stream, which ends the thread; PulseAll wakes a waiting
            // Next after each character.
            while ((c = process.StandardOutput.Read()) >= 0)
                lock (output) { output.Append((char)c); Monitor.PulseAll(output); }
        }) { IsBackground = true }.Start();
        // Blocks until the host shows its first prompt, so a constructed session is ready for
        // commands.
        Screen = Next();
    }

    /// <summary>What the phone showed after the last command.</summary>
    public string Screen { get; private set; }

    /// <summary>Everything the phone and its plan server printed so far.</summary>
    public string Transcript { get { lock (output) return output.ToString(); } }

    public string Do(string line)
    {
        process.StandardInput.WriteLine(line);
        return Screen = Next();
    }

    public void Do(params string[] lines)
    {
        foreach (var line in lines) Do(line);
    }

    public void SignIn(string email, string password)
    {
        Do($"type EmailEntry {email}", $"type PasswordEntry {password}", "tap Sign In");
        if (Screen.Contains("== LegalAcceptPage"))
            Do("scroll EULAViewGrid", "tap AcceptCheckbox", "tap Next", "scroll PrivacyViewGrid", "tap AcceptCheckbox", "tap Next");
    }

    /// <summary>The last code the plan server mailed to the address.</summary>
    public string Code(string email) =>
        Regex.Matches(Transcript, $@"\[mail\] to {Regex.Escape(email)}: code (\w+)").Last().Groups[1].Value;

    public string Preferences => File.Exists(preferences) ? File.ReadAllText(preferences) : "";

    /// <summary>Waits for the prompt that follows each screen.</summary>
    string Next()
    {
        var deadline = Stopwatch.StartNew();
        lock (output)
        {
            while (true)
            {
                var text = output.ToString();
                // Example: with output "Home\n> " and read 0, end is 4, the screen is "Home" and
                // read becomes 7, just past the prompt.
                var end = text.IndexOf("\n> ", read, StringComparison.Ordinal);
                if (end < 0 && read == 0 && text.StartsWith("> ")) end = 0;
                if (end >= 0)
                {
                    var screen = text[read..end];
                    read = end + 3;
                    return screen;
                }
                if (process.HasExited || deadline.Elapsed > TimeSpan.FromMinutes(2))
                    throw new InvalidOperationException("The phone stopped answering:\n" + text[read..]);
                // Waiting in 200 ms slices rechecks the exit and the deadline even when no output
                // arrives.
                Monitor.Wait(output, 200);
            }
        }
    }

    public void Dispose()
    {
        if (!process.HasExited)
        {
            process.StandardInput.WriteLine("quit");
            if (!process.WaitForExit(10000)) process.Kill(true);
        }
        File.Delete(preferences);
    }
}
