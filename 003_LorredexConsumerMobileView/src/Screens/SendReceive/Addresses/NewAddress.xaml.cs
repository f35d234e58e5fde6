using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive.Addresses
{
    /// <summary>
    /// Form for an address typed in by hand, bound to an address view model. The switches choose
    /// the parts a screen shows: the address book button, the Faroe Islands option, the country
    /// field, and the save/delete actions.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewAddress : ContentView
    {
        public static readonly BindableProperty PrivacyPolicyCommandProperty = BindableProperty.Create(nameof(PrivacyPolicyCommand), typeof(ICommand), typeof(NewAddress), null);
        public static readonly BindableProperty ShowActionsProperty = BindableProperty.Create(nameof(ShowActions), typeof(bool), typeof(NewAddress), false);
        public static readonly BindableProperty ShowAddressBookProperty = BindableProperty.Create(nameof(ShowAddressBook), typeof(bool), typeof(NewAddress), true);
        public static readonly BindableProperty ShowCountryFieldProperty = BindableProperty.Create(nameof(ShowCountryField), typeof(bool), typeof(NewAddress), true);
        public static readonly BindableProperty ShowFaroesOptionProperty = BindableProperty.Create(nameof(ShowFaroesOption), typeof(bool), typeof(NewAddress), true);

        public NewAddress()
        {
            InitializeComponent();
        }

        public ICommand PrivacyPolicyCommand { get => (ICommand)GetValue(PrivacyPolicyCommandProperty); set => SetValue(PrivacyPolicyCommandProperty, value); }
        public bool ShowActions { get => (bool)GetValue(ShowActionsProperty); set => SetValue(ShowActionsProperty, value); }
        public bool ShowAddressBook { get => (bool)GetValue(ShowAddressBookProperty); set => SetValue(ShowAddressBookProperty, value); }
        public bool ShowCountryField { get => (bool)GetValue(ShowCountryFieldProperty); set => SetValue(ShowCountryFieldProperty, value); }
        public bool ShowFaroesOption { get => (bool)GetValue(ShowFaroesOptionProperty); set => SetValue(ShowFaroesOptionProperty, value); }
    }
}
