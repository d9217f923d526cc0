// Stand-in for the phone (no device here): it starts the plan server stand-in, points the app at
// it through WELSAVAN_SERVER, starts the app from MauiProgram.CreateMauiApp() the way the platform
// does, shows pages as they come and go, answers dialogs from the next input line, and waits
// after each command until the app has settled.
using System.Diagnostics;
using System.Globalization;
using Microsoft.Maui.Animations;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Mopups.Services;
using WelsaVan;

namespace Host;

public sealed class Phone
{
    readonly TextWriter output;
    readonly UiThread ui;
    readonly UiTicker ticker;
    Window window = null!;
    AppShell shell = null!;
    IMauiContext context = null!;
    Page? shown;
    TaskCompletionSource<string>? answer;
    string? question;
    int requestsInFlight;
    long lastRequestEvent = Stopwatch.GetTimestamp();

    Phone(TextWriter output)
    {
        this.output = output;
        ui = new UiThread(e => output.WriteLine($"[host] the app failed: {e.GetType().Name}: {e.Message}"));
        ticker = new UiTicker(ui);
    }

    /// <summary>
    /// Starts the phone with its preferences kept in <paramref name="preferencesFile"/>; device
    /// services and the plan server print to <paramref name="output"/> and standard output. Without
    /// <paramref name="mapsApp"/> no app on the phone opens map (geo:) links.
    /// </summary>
    public static Phone Start(string preferencesFile, TextWriter output, bool mapsApp = true)
    {
        // The phone's region: United States English.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentCulture = new CultureInfo("en-US");
        var phone = new Phone(output);
        DispatcherProvider.SetCurrent(phone.ui);
        Device.Install(preferencesFile, output, mapsApp);
        var server = PlanServer.PlanServerHost.StartAsync().GetAwaiter().GetResult();
        Environment.SetEnvironmentVariable("WELSAVAN_SERVER", server);
        output.WriteLine($"[host] plan server at {server}");
        phone.CountRequests();
        phone.ui.Invoke(phone.Open);
        phone.Settle();
        return phone;
    }

    bool Open()
    {
        var mauiApp = MauiProgram.CreateMauiApp();
        var keyed = new Dictionary<string, object>
        {
            ["Microsoft.Maui.Controls.DisplayAlert"] = (Func<Page, AlertArguments, Task<bool>>)Alert,
            ["Microsoft.Maui.Controls.DisplayActionSheet"] = (Func<Page, ActionSheetArguments, Task<string>>)ActionSheet,
            ["Microsoft.Maui.Controls.DisplayPrompt"] = (Func<Page, PromptArguments, Task<string>>)Prompt,
        };
        var own = new Dictionary<Type, object>
        {
            [typeof(IDispatcher)] = ui,
            [typeof(ITicker)] = ticker,
            [typeof(IAnimationManager)] = new AnimationManager(ticker),
        };
        context = new MauiContext(new PhoneServices(mauiApp.Services, own, keyed));

        var app = (Application)mauiApp.Services.GetRequiredService<IApplication>();
        Application.Current = app;
        window = (Window)((IApplication)app).CreateWindow(null!);
        var windowHandler = new WindowHandler();
        windowHandler.SetMauiContext(context);
        window.Handler = windowHandler;
        shell = (AppShell)window.Page!;
        Attach(shell);
        ((IPageController)shell).SendAppearing();
        return true;
    }

    void Attach(Page page)
    {
        if (page.Handler is not null) return;
        var handler = new PageHandler();
        handler.SetMauiContext(context);
        page.Handler = handler;
    }

    /// <summary>
    /// HTTP requests still on their way, sent by the app or being answered by the plan server,
    /// from the runtime's own diagnostics.
    /// </summary>
    void CountRequests()
    {
        DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
        {
            if (listener.Name is not ("HttpHandlerDiagnosticListener" or "Microsoft.AspNetCore")) return;
            listener.Subscribe(new Observer<KeyValuePair<string, object?>>(e =>
            {
                Volatile.Write(ref lastRequestEvent, Stopwatch.GetTimestamp());
                if (e.Key.EndsWith("HttpRequestOut.Start") || e.Key.EndsWith("HttpRequestIn.Start")) Interlocked.Increment(ref requestsInFlight);
                else if (e.Key.EndsWith("HttpRequestOut.Stop") || e.Key.EndsWith("HttpRequestIn.Stop")) Interlocked.Decrement(ref requestsInFlight);
            }), (name, _, _) => name.Contains("HttpRequestOut") || name.Contains("HttpRequestIn"));
        }));
    }

    sealed class Observer<T>(Action<T> next) : IObserver<T>
    {
        public void OnNext(T value) => next(value);
        public void OnError(Exception error) { }
        public void OnCompleted() { }
    }

    // ---- dialogs: shown as text, answered by the next input line ----

    Task<string> Ask(string text)
    {
        question = text.Replace("\r", "").Replace('\n', ' ');
        answer = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
        return answer.Task;
    }

    async Task<bool> Alert(Page page, AlertArguments a)
    {
        var buttons = a.Accept is null ? a.Cancel : $"{a.Accept} / {a.Cancel}";
        var line = await Ask($"[alert] {a.Title}: {a.Message}  ({buttons})");
        return a.Accept is not null && (Same(line, a.Accept) || Same(line, "yes") || Same(line, "y"));
    }

    async Task<string> ActionSheet(Page page, ActionSheetArguments a)
    {
        var buttons = a.Buttons.Where(b => b is not null).Append(a.Destruction).Append(a.Cancel).Where(b => b is not null).ToList();
        var line = await Ask($"[action sheet] {a.Title}  ({string.Join(" / ", buttons.Select((b, i) => $"{i + 1}. {b}"))})");
        return buttons.FirstOrDefault(b => Same(line, b))
            ?? (int.TryParse(line, out var n) && n >= 1 && n <= buttons.Count ? buttons[n - 1] : a.Cancel);
    }

    async Task<string> Prompt(Page page, PromptArguments a)
    {
        var line = await Ask($"[prompt] {a.Title} {a.Message}  (type the answer, or {a.Cancel})");
        return Same(line, a.Cancel) ? null! : line;
    }

    static bool Same(string a, string? b) => string.Equals(a.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    public bool IsAsking => answer is not null;

    // ---- commands ----

    /// <summary>
    /// Runs one input line (a command, or the answer to the dialog on screen), waits until the app
    /// has settled and returns what the phone shows.
    /// </summary>
    public string Run(string line)
    {
        if (answer is { } pending)
        {
            answer = null;
            question = null;
            ui.Dispatch(() => pending.SetResult(line));
        }
        else
        {
            var message = ui.Invoke(() => Command(line));
            if (message.Length > 0) output.WriteLine(message);
        }
        Settle();
        return Show();
    }

    string Command(string line)
    {
        var parts = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        var verb = parts.Length > 0 ? parts[0].ToLowerInvariant() : "";
        var rest = parts.Length > 1 ? parts[1].Trim() : "";
        var screen = new Screen(Top());
        switch (verb)
        {
            case "show":
            case "":
                return string.Empty;
            case "back":
                if (MopupService.Instance.PopupStack.LastOrDefault() is { } popup) MopupService.Instance.RemovePageAsync(popup);
                else shell.SendBackButtonPressed();
                return string.Empty;
            case "tap":
                if (screen.Find(rest) is { } element && (screen.HasText(rest) || !IsTab(rest))) return screen.Tap(element);
                if (IsTab(rest)) { shell.GoToAsync($"//MainTabBar/{Tabs().First(t => Same(t.Title, rest)).Route}"); return string.Empty; }
                return $"[host] nothing called '{rest}' on the screen";
            case "type":
                var typed = rest.Split(' ', 2);
                return screen.Find(typed[0]) is { } input ? Screen.Type(input, typed.Length > 1 ? typed[1] : "") : $"[host] nothing called '{typed[0]}' on the screen";
            case "scroll":
                return screen.Find(rest) is { } scrolled ? Screen.Scroll(scrolled) : $"[host] nothing called '{rest}' on the screen";
            case "swipe":
                var swipe = rest.Split(' ', 2);
                if (swipe.Length < 2 || !Enum.TryParse<SwipeDirection>(swipe[1], true, out var direction)) return "[host] swipe <name> left|right";
                return screen.Find(swipe[0]) is { } swiped ? Screen.Swipe(swiped, direction) : $"[host] nothing called '{swipe[0]}' on the screen";
            default:
                return "[host] commands: show, tap <name or text>, type <name> <text>, scroll <name>, swipe <name> left|right, back, quit";
        }
    }

    // ---- what is shown ----

    IEnumerable<ShellSection> Tabs() =>
        shell.CurrentItem is TabBar bar && shown is not null && Shell.GetTabBarIsVisible(shown) ? bar.Items.Where(t => t.IsVisible) : [];

    bool IsTab(string name) => Tabs().Any(t => Same(t.Title, name));

    /// <summary>The page the shell shows now: the top of the current tab's stack, or its content.</summary>
    Page? Current()
    {
        if (shell.Navigation.ModalStack.LastOrDefault() is { } modal) return modal;
        if (shell.CurrentItem?.CurrentItem is not { } section) return null;
        if (section.Stack.Count > 1 && section.Stack[^1] is { } pushed) return pushed;
        return ((IShellContentController)section.CurrentItem).GetOrCreateContent();
    }

    Element Top() => (Element?)MopupService.Instance.PopupStack.LastOrDefault() ?? shown ?? (Element)shell;

    /// <summary>Sends disappearing and appearing as the shown page changes; true when it did.</summary>
    bool ShowCurrent()
    {
        var page = Current();
        if (page is null || page == shown) return false;
        Attach(page);
        if (shown is not null) ((IPageController)shown).SendDisappearing();
        shown = page;
        ((IPageController)page).SendAppearing();
        return true;
    }

    public string Show()
    {
        if (question is not null) return question + Environment.NewLine;
        return ui.Invoke(() =>
        {
            var popup = MopupService.Instance.PopupStack.LastOrDefault();
            var page = (Page?)popup ?? shown;
            var title = page?.GetType().Name ?? "(nothing)";
            if (popup is not null) title += $" over {shown?.GetType().Name}";
            var text = $"== {title} =={Environment.NewLine}{new Screen(Top()).Draw()}";
            var tabs = Tabs().ToList();
            if (popup is null && tabs.Count > 0)
                text += "  -- tabs: " + string.Join(" | ", tabs.Select(t => t == shell.CurrentItem.CurrentItem ? $"[{t.Title}]" : t.Title)) + Environment.NewLine;
            return text;
        });
    }

    /// <summary>
    /// Waits until nothing is queued on the UI thread or the thread pool, no request is on its way,
    /// no animation runs and every handler has finished (or all has been quiet a while, for
    /// handlers that only wait on a timer), or until a dialog waits for an answer.
    /// </summary>
    void Settle()
    {
        var deadline = Stopwatch.StartNew();
        while (deadline.Elapsed < TimeSpan.FromSeconds(60))
        {
            if (answer is not null) return;
            var sinceRequest = Stopwatch.GetElapsedTime(Volatile.Read(ref lastRequestEvent));
            var quiet = ui.QuietFor < sinceRequest ? ui.QuietFor : sinceRequest;
            if (ui.IsIdle && quiet > TimeSpan.FromMilliseconds(30) && Volatile.Read(ref requestsInFlight) == 0
                && ThreadPool.PendingWorkItemCount == 0 && !ticker.IsRunning
                && (ui.Operations == 0 || quiet > TimeSpan.FromMilliseconds(300)))
            {
                if (!ui.Invoke(ShowCurrent)) return;
                continue;
            }
            Thread.Sleep(10);
        }
        output.WriteLine("[host] the app is still busy");
    }
}
