/*
 * Code-behind for a price-finding page. The constructor builds the commands and attaches an item
 * template to ServiceOptionsList. Once the page has a parent, it hands its scroll command to a
 * FindPricesViewModel binding context so the view model can trigger scrolling.
 * ScrollToServiceOptions adds up ServiceOptions' vertical offset through its ancestors and scrolls
 * Scroll to that offset.
 */
using Lorredex.Consumer.Mobile.View.Screens.SendReceive.Specification;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.FindPrices;
using System;
using System.Windows.Input;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.FindPrices
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPricesPage : ContentPage
    {
        public FindPricesPage()
        {
            // Set before the layout loads, because the XAML binds to it; Key is read when tapped.
            OpenKeyCommand = new Command(() => Key.IsVisible = true);
            InitializeComponent();
            // This must follow InitializeComponent, which creates ServiceOptionsList.
            BindableLayout.SetItemTemplate(ServiceOptionsList, CreateOptionTemplate());

            ShowServiceOptionsCommand = new Command(ScrollToServiceOptions);
        }

        public string Locale => MainViewModel.Locale;

        protected override void OnParentSet()
        {
            base.OnParentSet();

            // A binding context of any other type does not receive the command.
            if (this.BindingContext is FindPricesViewModel viewModel)
                viewModel.ShowServiceOptionsCommand = ShowServiceOptionsCommand;
        }

        #region Commands
        public ICommand ShowServiceOptionsCommand
        {
            get { return (ICommand)GetValue(ShowServiceOptionsCommandProperty); }
            set { SetValue(ShowServiceOptionsCommandProperty, value); }
        }

        async void NavigateBack_Tapped(object sender, EventArgs e)
        {
            // Navigates back through the shared MainViewModel navigation.
            await MainViewModel.Navigation.NavigateBack();
        }

        public Command OpenKeyCommand { get; set; }

        public void ScrollToServiceOptions()
        {
            // Starts from ServiceOptions' own top margin. At each level, siblings above it add
            // their height, their top and bottom margins and the layout spacing. For example, a
            // sibling of height 40 with margins 5 and 5 and spacing 6 adds 56.
            double distanceToHeaderName = ServiceOptions.Margin.Top;

            Element previousParent = ServiceOptions;
            Element currentParent = ServiceOptions.Parent;
            do
            {
                if (currentParent is StackLayout stackParent)
                {
                    foreach (Xamarin.Forms.View child in stackParent.Children)
                    {
                        // Only children above the branch containing ServiceOptions count toward
                        // the offset.
                        if (child == previousParent)
                            break;

                        distanceToHeaderName += child.Height;
                        distanceToHeaderName += child.Margin.Top + child.Margin.Bottom;
                        distanceToHeaderName += stackParent.Spacing;
                    }

                    distanceToHeaderName += stackParent.Padding.Top;
                }

                if (currentParent is Xamarin.Forms.View viewParent)
                {
                    distanceToHeaderName += viewParent.Margin.Top;
                }

                // The loop climbs one level at a time and stops before reaching the ScrollView, so
                // that view's own margin is never added.
                previousParent = currentParent;
                currentParent = currentParent.Parent;

            } while (!(currentParent is ScrollView));

            // Scrolls vertically only, with animation, to the summed offset.
            Scroll.ScrollToAsync(0, distanceToHeaderName, true);
        }
        #endregion
    }
}
