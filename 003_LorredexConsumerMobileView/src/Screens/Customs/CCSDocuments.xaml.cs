/*
 * Code-behind for a Xamarin.Forms view whose layout is declared in its XAML, compiled at build
 * time.
 */
using System.Diagnostics.CodeAnalysis;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Customs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CCSDocuments : ContentView
    {
        public CCSDocuments()
        {
            // Builds the elements declared in the paired XAML; without it the view stays empty.
            InitializeComponent();
        }
    }
}
