namespace Lorredex.Consumer.Mobile.View.Controls
{
    using System;
    using System.Threading.Tasks;

    using Lorredex.Consumer.Mobile.ViewModel;
    using Lorredex.Consumer.Mobile.ViewModel.Base;
    using Lorredex.Consumer.Mobile.ViewModel.Enum;
    using Lorredex.Consumer.Mobile.ViewModel.ViewModels;
    using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity;

    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    /// <summary>
    /// App header
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppHeader : ContentView
    {
        /// <summary>
        /// Gets or sets default padding as per device.
        /// </summary>
        public static Thickness DefaultPadding { get; internal set; }

        /// <summary>
        /// Internal used to count taps on app header
        /// </summary>
        private int timesTapped = 0;

        /// <summary>
        /// Internal used to govern logic for multiple taps.
        /// </summary>
        private bool isTimerStarted;

        /// <summary>
        /// Initializes a new instance of the <see cref="AppHeader"/> class. 
        /// </summary>
        public AppHeader()
        {
            this.InitializeComponent();

            // DefaultPadding is read once, when the header is built. Setting it later does not
            // change headers that already exist.
            this.Padding = DefaultPadding;
        }

        /// <summary>
        /// Gets or sets show full logo property  
        /// </summary>
        public static BindableProperty ShowFullLogoProperty = BindableProperty.Create(nameof(ShowFullLogo), typeof(bool), typeof(AppHeader), false, BindingMode.TwoWay, null);

        /// <summary>
        /// Gets or sets a value indicating whether is show full logo
        /// </summary>
        public bool ShowFullLogo
        {
            get
            {
                return (bool)this.GetValue(ShowFullLogoProperty);
            }

            set
            {
                this.SetValue(ShowFullLogoProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets is notifications page property  
        /// </summary>
        public static BindableProperty IsNotificationsPageProperty = BindableProperty.Create(nameof(IsNotificationsPage), typeof(bool), typeof(AppHeader), false, BindingMode.TwoWay, null);

        /// <summary>
        /// Gets or sets a value indicating whether is notifications page
        /// </summary>
        public bool IsNotificationsPage
        {
            get
            {
                return (bool)this.GetValue(IsNotificationsPageProperty);
            }

            set
            {
                this.SetValue(IsNotificationsPageProperty, value);
            }
        }

        /// <summary>
        /// The my lorredex tap
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MyLorredexTap(object sender, EventArgs e)
        {
            var BindingContext = this.BindingContext as ScreenViewModel;

            if (BindingContext != null)
            {
                // With any unread notifications, the profile icon opens notifications instead of
                // the profile menu. The menus stay as they are in that case.
                if (BindingContext.UnreadNotificationCount > 0)
                {
                    this.openNotifications();
                }
                else
                {
                    // Only one of the two menus can be open at a time. Opening the profile menu
                    // closes the main menu first.
                    BindingContext.IsMenuActive = false;
                    BindingContext.IsMyLorredexMenuActive = !BindingContext.IsMyLorredexMenuActive;
                }
            }
        }

        /// <summary>
        /// Opens the notifications page
        /// </summary>
        private async void openNotifications()
        {
            // The false argument is passed through to MyActivityViewModel as it stands.
            await MainViewModel.Navigation.NavigateTo(new MyActivityViewModel(false));
        }

        /// <summary>
        /// The more menu tap
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private void MoreMenuTap(object sender, EventArgs e)
        {
            var BindingContext = this.BindingContext as ScreenViewModel;

            if (BindingContext != null)
            {
                // This mirrors the profile tap, so the main menu and the profile menu are never
                // open together.
                BindingContext.IsMyLorredexMenuActive = false;
                BindingContext.IsMenuActive = !BindingContext.IsMenuActive;
            }
        }

        /// <summary>
        /// The notifications tap
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void NotificationsTap(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateTo(ScreenType.MyActivity);
        }

        /// <summary>
        /// The close notifications tap
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void CloseNotificationsTap(object sender, EventArgs e)
        {
            await MainViewModel.Navigation.NavigateBack();
        }

        /// <summary>
        /// The lorredex logo tap
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void LorredexLogoTap(object sender, EventArgs e)
        {
            // Pops back to the root page and closes its menus.
            await MainViewModel.Navigation.NavigateToRoot(closeMenusOnReturn: true);
        }

        /// <summary>
        /// The lorredex header tap
        /// </summary>
        /// <param name="sender">
        /// The sender.
        /// </param>
        /// <param name="e">
        /// The e.
        /// </param>
        private async void LorredexHeaderTap(object sender, EventArgs e)
        {
            var CurrentScreenViewModel = MainViewModel.Navigation.CurrentScreenViewModel as HomeViewModel;

            if (CurrentScreenViewModel != null && CurrentScreenViewModel.IsBannerOpen == true)
            {
                CurrentScreenViewModel.IsBannerOpen = false;
            }

            // Counts every tap on the full logo, including the tap that only closes the home
            // banner. Taps keep counting while the banner is open.
            this.timesTapped++;

            // start timer if not already started
            if (!this.isTimerStarted)
            {
                // The flag keeps a second delay from starting while one window is open. The window
                // is measured from the first tap, not the last one. For example, if the first tap
                // comes at 0 s, every tap up to 5 s falls in the same window.
                this.isTimerStarted = true;

                // Not awaited on purpose, so the tap handler returns at once while the five second
                // window runs in the background.
                this.resetTimesTapped();
            }

            // The fifteenth tap inside one window toggles debug mode. The counter then restarts,
            // so fifteen more taps are needed to toggle it back.
            if (this.timesTapped > 14)
            {
                MainViewModel.IsDebugMode = !MainViewModel.IsDebugMode;
                this.timesTapped = 0;
                // Setting the locale again to its current value is the only step that follows the
                // toggle, presumably so the change in debug mode is picked up by locale-dependent
                // content.
                await MainViewModel.SetAppLocale(MainViewModel.Locale);
            }
        }

        /// <summary>
        /// Resets tap counter
        /// </summary>
        private async void resetTimesTapped()
        {
            // If a toggle already set the counter to zero, this still clears the counter and the
            // flag when the window ends. Taps made after the toggle but before then are discarded.
            await Task.Delay(5000);
            this.timesTapped = 0;
            this.isTimerStarted = false;
        }
    }
}
