// Stand-in for Mopups' MopupService (the Mopups package is not served here): keeps the stack of
// popups shown over the current page; the last one is on top.
using Mopups.Pages;

namespace Mopups.Services;

public sealed class MopupService
{
    public static MopupService Instance { get; } = new();

    readonly List<PopupPage> _stack = new();

    public IReadOnlyList<PopupPage> PopupStack => _stack.ToList();

    public Task PushAsync(PopupPage page, bool animate = true)
    {
        _stack.Add(page);
        ((IPageController)page).SendAppearing();
        return Task.CompletedTask;
    }

    public Task PopAllAsync(bool animate = true)
    {
        while (_stack.Count > 0)
            RemovePageAsync(_stack[^1], animate);
        return Task.CompletedTask;
    }

    public Task RemovePageAsync(PopupPage page, bool animate = true)
    {
        if (_stack.Remove(page))
            ((IPageController)page).SendDisappearing();
        return Task.CompletedTask;
    }
}
