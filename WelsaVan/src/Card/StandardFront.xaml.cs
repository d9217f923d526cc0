/*
 * MAUI content view whose layout comes from its paired XAML markup.
 */
using Microsoft.Maui.Controls;

namespace WelsaVan.Views.Card
{
    public partial class StandardFront : ContentView
    {
        public StandardFront()
        {
            // Creates the controls declared in XAML; named elements are null before this.
            InitializeComponent();
        }
    }
}
