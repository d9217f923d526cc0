/*
 * Latches a flag, read-only to callers, once the user scrolls within 20 units of the end of the
 * privacy content.
 */
namespace WelsaVan.Views.Legal;

public partial class PrivacyView : ContentView
{
    private bool hasScrolledToBottom;

    public PrivacyView()
    {
        InitializeComponent();
    }

    public bool HasScrolledToBottom
    {
        get => hasScrolledToBottom;
    }

    protected void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
    {
        if (hasScrolledToBottom)
        {
            return;
        }

        var scrollView = (ScrollView)sender;

        // For example, with content 1000 high and a viewport 600 high, ScrollY 380 gives 1000 and
        // sets the flag.
        if (e.ScrollY + scrollView.Height + 20 >= scrollView.ContentSize.Height)
        {
            hasScrolledToBottom = true;
        }
    }

}
