using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ShoppingListToolbar
    {
        public ShoppingListToolbar()
        {
            InitializeComponent();

            // Both inner grids bind to VelverelViewModel, so it must exist before BindingContext is
            // assigned below.
            if (MainViewModel.Instance.VelverelViewModel == null)
            {
                MainViewModel.Instance.VelverelViewModel = new VelverelViewModel();
            }

            BindingContext = MainViewModel.Instance;
        }
    }
}
