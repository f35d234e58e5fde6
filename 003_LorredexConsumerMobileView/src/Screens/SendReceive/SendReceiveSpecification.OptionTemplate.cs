/*
 * Supplies a data template whose content is a bottom-padded grid holding one new FindPricesOption
 * view.
 */
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    public partial class SendReceiveSpecification : ContentView, INotifyPropertyChanged
    {

        DataTemplate LoadDataTemplate()
        {
            // The factory runs each time the template is instantiated, so every entry gets its own
            // grid and option view.
            return new DataTemplate(() =>
            {
                // 20 units of bottom padding space consecutive entries apart.
                Grid grid = new Grid { Padding = new Thickness(0, 0, 0, 20) };

                var itemsView = new FindPrices.FindPricesOption();
                grid.Children.Add(itemsView);

                return grid;
            });
        }
    }
}
