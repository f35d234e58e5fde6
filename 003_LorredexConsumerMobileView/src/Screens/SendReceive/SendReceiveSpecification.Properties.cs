/*
 * Registers one bindable property on this partial content view, through which the view hands a
 * command object out to whatever its binding context supplies.
 */
using System.ComponentModel;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Xamarin.Forms;
using Command = Lorredex.Consumer.Mobile.ViewModel.Base.Command;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    public partial class SendReceiveSpecification : ContentView, INotifyPropertyChanged
    {
        /// <summary>
        /// With OneWayToSource, the value set on the view is pushed into the bound source property
        /// and source changes are not read back. The default value is null.
        /// </summary>
        public static BindableProperty ShowServiceOptionsCommandProperty =
                  BindableProperty.Create(nameof(ShowServiceOptionsCommand),
                              typeof(Command),
                              typeof(SendReceiveSpecification),
                              null, BindingMode.OneWayToSource, null);

    }
}
