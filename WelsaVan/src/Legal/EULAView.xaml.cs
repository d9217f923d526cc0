/*
 * Tracks whether the scroll view has ever come within 20 units of the end of its content, and
 * exposes that as a flag that only turns on.
 */
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using Microsoft.Maui.Controls.Shapes;

namespace WelsaVan.Views.Legal
{
    public partial class EULAView : ContentView
    {
        bool hasScrolledToBottom;

        public EULAView()
        {
            InitializeComponent();
        }

        public bool HasScrolledToBottom => hasScrolledToBottom;

        protected void ScrollView_Scrolled(object sender, ScrolledEventArgs e)
        {
            // Nothing ever resets the flag, so scroll events after it is set are skipped.
            if (hasScrolledToBottom)
                return;

            var scrollView = (ScrollView)sender;
            //Check if the user has sroll to the bottom of the page
            if (e.ScrollY + scrollView.Height + 20 >= scrollView.ContentSize.Height)
            {
                // For example, with ScrollY 880 and height 600, 880+600+20=1500, which reaches a
                // content height of 1500.
                hasScrolledToBottom = true;
            }
        }
    }
}
