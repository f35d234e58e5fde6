/*
 * Code-behind for a view whose content is declared in its paired XAML and compiled with the
 * assembly.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.UploadMissingDocuments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmationStep : ContentView
    {
        public ConfirmationStep()
        {
            // Builds the XAML-declared elements; named element fields stay null until this call
            // runs.
            InitializeComponent();
        }
    }
}
