// Stand-in for the phone's screen and touch input (no device here): draws the page on top, or
// the popup over it, as text, one visible element a line, and turns typed commands into the
// touches the platform would deliver.
using System.Collections;
using System.Globalization;
using System.Reflection;
using System.Text;
using Microsoft.Maui.Controls.Internals;

namespace Host;

sealed class Screen
{
    /// <summary>A visible element, and the list and item it stands for when it is a list row.</summary>
    record Item(Element Element, string Text, ListView? List, object? ListItem);

    readonly List<Item> items = new();
    readonly Dictionary<Element, string> names = new(ReferenceEqualityComparer.Instance);
    int unnamed;

    public Screen(Element root)
    {
        Walk(root, null, null);
    }

    // ---- drawing ----

    public string Draw()
    {
        var text = new StringBuilder();
        foreach (var item in items)
        {
            var line = Line(item);
            if (line is not null) text.AppendLine("  " + line);
        }
        return text.ToString();
    }

    string? Line(Item item)
    {
        var name = names.GetValueOrDefault(item.Element);
        var tag = name is null ? "" : $"  #{name}";
        switch (item.Element)
        {
            case Entry entry:
                var value = entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text;
                return $"[{name ?? entry.Placeholder}] {entry.Placeholder}: {value}";
            case Editor editor:
                return $"[{name ?? editor.Placeholder}] {editor.Placeholder}: {editor.Text}";
            case DatePicker picker:
                return $"[{name}] date: {picker.Date:yyyy-MM-dd}";
            case Button button:
                return $"<{button.Text}>{tag}";
            case CheckBox box:
                return $"[{(box.IsChecked ? "x" : " ")}] check box{tag}";
            case Switch toggle:
                return $"({(toggle.IsToggled ? "on" : "off")}) switch{tag}";
            case Image { Source: FileImageSource { File: { Length: > 0 } file } }:
                return $"[image {file}]";
            case ActivityIndicator:
                return "(busy)";
            case Cell or View when item.List is not null:
                return $"- {item.Text}";
            case Label label:
                if (item.Text.Length > 0) return item.Text + Hue(label.TextColor) + tag;
                return name is not null ? $"(icon){tag}" : null;
            default:
                return null;
        }
    }

    /// <summary>Red and green text is named, as the colour is what tells on the phone.</summary>
    static string Hue(Color? color)
    {
        if (color is null) return string.Empty;
        color.ToHsl(out var hue, out var saturation, out var luminosity);
        if (saturation < 0.4 || luminosity < 0.15 || luminosity > 0.85) return string.Empty;
        return (hue * 360) switch
        {
            < 12 or > 340 => " (red)",
            > 90 and < 200 => " (green)",
            _ => string.Empty
        };
    }

    public static string TextOf(Element element) => element switch
    {
        Label label => Clean(label.FormattedText is { } formatted ? string.Concat(formatted.Spans.Select(s => s.Text)) : label.Text),
        Button button => Clean(button.Text),
        _ => string.Empty
    };

    /// <summary>Icon font glyphs (private use code points) are not text a person reads.</summary>
    static string Clean(string? text)
    {
        var clean = new string((text ?? string.Empty).Where(c => c < '\uE000' || c > '\uF8FF').ToArray()).Replace("\r", "").Replace('\n', ' ').Trim();
        return clean.Length > 100 ? clean[..99] + "…" : clean;
    }

    // ---- the visible tree ----

    void Walk(Element element, ListView? list, object? listItem)
    {
        if (element is VisualElement { IsVisible: false }) return;
        Name(element);
        if (element is InputView or CheckBox or Switch or DatePicker && !names.ContainsKey(element))
            names[element] = element.GetType().Name + (++unnamed);

        if (element is ListView listView)
        {
            foreach (var cell in ((ITemplatedItemsView<Cell>)listView).TemplatedItems)
            {
                // Only ViewCell rows are drawn; a TextCell or any other cell gives no view, and
                // its row is left out.
                var view = (cell as ViewCell)?.View;
                if (view is null) continue;
                var start = items.Count;
                Walk(view, null, null);
                var text = string.Join(" | ", items.Skip(start).Select(i => i.Text).Where(t => t.Length > 0));
                items.RemoveRange(start, items.Count - start);
                items.Add(new Item(view, text, listView, cell.BindingContext));
            }
            return;
        }

        items.Add(new Item(element, TextOf(element), list, listItem));

        // Tapping one of these views never selects the item in the CollectionView as a tap on the
        // phone would; these rows carry no list, so only buttons and tap recognizers inside the
        // template act.
        if (element is ItemsView { ItemsSource: IEnumerable source, ItemTemplate: { } template })
        {
            foreach (var item in source)
            {
                if (template.CreateContent() is View view)
                {
                    view.BindingContext = item;
                    Walk(view, null, null);
                }
            }
            return;
        }

        if (element is IVisualTreeElement tree)
            foreach (var child in tree.GetVisualChildren().OfType<Element>())
                Walk(child, list, listItem);
    }

    /// <summary>Names come from the fields that pages and views keep for their named elements.</summary>
    void Name(Element element)
    {
        if (!string.IsNullOrEmpty(element.StyleId) && !names.ContainsKey(element)) names[element] = element.StyleId;
        if (element.GetType().Assembly != typeof(WelsaVan.App).Assembly) return;
        foreach (var field in element.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            if (field.GetValue(element) is Element named && !names.ContainsKey(named) && !field.Name.Contains('<'))
                names[named] = field.Name;
    }

    // ---- finding ----

    /// <summary>
    /// By name, then by the whole visible text, then by part of it; among equal matches, one that a
    /// tap acts on comes first.
    /// </summary>
    public Element? Find(string query)
    {
        bool Same(string? a) => string.Equals(a?.Trim(), query.Trim(), StringComparison.OrdinalIgnoreCase);
        Element? Best(Func<Item, bool> match) =>
            (items.Where(match).FirstOrDefault(i => Acts(i)) ?? items.FirstOrDefault(match))?.Element;
        return Best(i => Same(names.GetValueOrDefault(i.Element)))
            ?? Best(i => Same(i.Text) || (i.Element is Entry e && Same(e.Placeholder)))
            ?? Best(i => i.Text.Contains(query, StringComparison.OrdinalIgnoreCase));
    }

    static bool Acts(Item item) => item.List is not null || item.Element is Button or CheckBox or Switch || TapTarget(item.Element) is not null;

    public bool HasText(string query) =>
        items.Any(i => string.Equals(i.Text, query.Trim(), StringComparison.OrdinalIgnoreCase) || string.Equals(names.GetValueOrDefault(i.Element), query.Trim(), StringComparison.OrdinalIgnoreCase));

    // ---- touches ----

    public string Tap(Element element)
    {
        if (IsDisabled(element)) return "[host] that is disabled";
        var row = items.FirstOrDefault(i => i.Element == element && i.List is not null);
        if (row is not null)
        {
            // Only sets SelectedItem: ItemTapped is never raised, and tapping the row that is
            // already selected raises nothing, since the value does not change.
            row.List!.SelectedItem = row.ListItem;
            return string.Empty;
        }
        switch (element)
        {
            // Raises Clicked and runs the command only; Pressed and Released, which a real press
            // also raises, are not sent.
            case Button button:
                ((IButtonController)button).SendClicked();
                return string.Empty;
            case CheckBox box:
                box.IsChecked = !box.IsChecked;
                return string.Empty;
            case Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                return string.Empty;
        }
        // NumberOfTapsRequired is not checked, so a double-tap recognizer fires on a single tap
        // here.
        if (TapTarget(element) is not (var view, var tap)) return "[host] nothing happens on that tap";
        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic)!
            .Invoke(tap, [view, null]);
        return string.Empty;
    }

    static bool IsDisabled(Element element)
    {
        for (Element? e = element; e is not null; e = e.Parent)
            if (e is VisualElement { IsEnabled: false }) return true;
        return false;
    }

    /// <summary>The nearest view, from the element up, that has a tap recognizer.</summary>
    static (View, TapGestureRecognizer)? TapTarget(Element element)
    {
        for (Element? e = element; e is not null and not Page; e = e.Parent)
            if (e is View view && view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault() is { } tap)
                return (view, tap);
        return null;
    }

    public static string Type(Element element, string text)
    {
        switch (element)
        {
            case InputView input:
                // Sets the whole text at once, even when the entry is read-only: TextChanged fires
                // once, and Completed, which the keyboard's return key raises on the phone, is not
                // sent.
                input.Text = text;
                return string.Empty;
            case DatePicker picker when DateTime.TryParseExact(text, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date):
                picker.Date = date;
                return string.Empty;
            default:
                return "[host] that does not take text (dates are yyyy-MM-dd)";
        }
    }

    public static string Scroll(Element element)
    {
        // Jumps straight to the bottom in one step, e.g. content 1200 high in a view 800 high
        // scrolls to 400, and shorter content to 0. The drawn text already lists elements out of
        // view, so this matters only to code that listens for scrolling.
        var scroll = Around(element).OfType<ScrollView>().FirstOrDefault();
        if (scroll is null) return "[host] nothing scrolls there";
        ((IScrollViewController)scroll).SetScrolledPosition(0, Math.Max(0, scroll.ContentSize.Height - scroll.Height));
        return string.Empty;
    }

    public static string Swipe(Element element, SwipeDirection direction)
    {
        foreach (var view in Around(element).OfType<View>())
            foreach (var swipe in view.GestureRecognizers.OfType<SwipeGestureRecognizer>())
                if (swipe.Direction.HasFlag(direction))
                {
                    swipe.SendSwiped(view, direction);
                    return string.Empty;
                }
        return "[host] nothing takes that swipe";
    }

    /// <summary>The element, what it holds, then what holds it.</summary>
    static IEnumerable<Element> Around(Element element)
    {
        var below = new List<Element>();
        void Down(Element e)
        {
            below.Add(e);
            if (e is IVisualTreeElement tree)
                foreach (var child in tree.GetVisualChildren().OfType<Element>()) Down(child);
        }
        Down(element);
        foreach (var e in below) yield return e;
        for (var e = element.Parent; e is not null; e = e.Parent) yield return e;
    }
}
