using System;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Security.Registration;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Security.Registration
{
    /// <summary>
    /// Registration in steps: PersonalDetails (1), UserAddress (2), then VerificationPrompt (4),
    /// as RegisterViewModel.CurrentStep says.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        public RegisterPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Back goes one step back, and leaves the page from the first and the last step.
        /// </summary>
        private void GoBack_Tapped(object sender, EventArgs e)
        {
            (BindingContext as RegisterViewModel)?.GoBack();
        }
    }
}
