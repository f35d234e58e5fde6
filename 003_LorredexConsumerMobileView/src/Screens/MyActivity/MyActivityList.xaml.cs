/*
 * Code-behind for a view that lists activity cards above a collapsible filter panel. Tapping a
 * category sets ActivityFilter and restyles the four category frames and labels so only the tapped
 * one looks active. The date-range radio buttons and the phone and tablet date pickers are kept in
 * step: choosing one month fills both picker pairs, and picking a date re-checks which radio
 * button matches the range. ClearFilters restores the one-month radio button, the All category and
 * a hidden panel.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyActivityList : ContentView
    {
        public MyActivityList()
        {
            InitializeComponent();
            // Each activity card is laid out by CreateActivityItemTemplate (MyActivityList.ItemTemplate.cs).
            var card = CreateActivityItemTemplate();
            // The template is built once, but the factory calls CreateContent for every cell, so
            // each row gets its own view instance instead of sharing one.
            ActivityList.ItemTemplate = new DataTemplate(() => new ViewCell { View = (Xamarin.Forms.View)card.CreateContent() });
        }

        /// <summary>
        /// Flips the panel's visibility each time, so the same control both opens and closes it.
        /// </summary>
        void FilterToggle(System.Object sender, System.EventArgs e)
        {
            FilterContainer.IsVisible = !FilterContainer.IsVisible;
        }

        /// <summary>
        /// Stored as a bindable property so the chosen category can be bound. The tap handlers
        /// below keep the frame and label styles in step with it.
        /// </summary>
        /// <summary>
        /// Two-way, so a tapped category reaches the list's view model, which filters by it.
        /// </summary>
        public static readonly BindableProperty ActivityFilterProperty =
            BindableProperty.Create(nameof(ActivityFilter), typeof(MyActivityCardType), typeof(MyActivityList), MyActivityCardType.All, BindingMode.TwoWay);

        /// <summary>
        /// Wraps the bindable property; the default is All until a tap or binding changes it.
        /// </summary>
        public MyActivityCardType ActivityFilter
        {
            get
            {
                return (MyActivityCardType)GetValue(ActivityFilterProperty);
            }

            set
            {
                SetValue(ActivityFilterProperty, value);
            }
        }

        /// <summary>
        /// The early return skips re-setting the property and restyling when All is already chosen.
        /// ClearFilters relies on this handler ignoring its sender and arguments, since it passes
        /// nulls.
        /// </summary>
        void AllTapped(System.Object sender, System.EventArgs e)
        {
            if (this.ActivityFilter == MyActivityCardType.All)
            {
                return;
            }

            this.ActivityFilter = MyActivityCardType.All;
            this.AllFilter.Style = ActiveCategory;
            this.OrdersFilter.Style = InactiveCategory;
            this.PaymentsFilter.Style = InactiveCategory;
            this.CustomsFilter.Style = InactiveCategory;
            this.AllText.Style = ActiveText;
            this.OrdersText.Style = InactiveText;
            this.PaymentsText.Style = InactiveText;
            this.CustomsText.Style = InactiveText;
        }

        /// <summary>
        /// Same pattern as AllTapped, with Orders as the active frame and label. Adding a category
        /// means updating all four handlers so each marks the new one inactive.
        /// </summary>
        void OrdersTapped(System.Object sender, System.EventArgs e)
        {
            if (this.ActivityFilter == MyActivityCardType.Order)
            {
                return;
            }

            this.ActivityFilter = MyActivityCardType.Order;
            this.AllFilter.Style = InactiveCategory;
            this.OrdersFilter.Style = ActiveCategory;
            this.PaymentsFilter.Style = InactiveCategory;
            this.CustomsFilter.Style = InactiveCategory;
            this.AllText.Style = InactiveText;
            this.OrdersText.Style = ActiveText;
            this.PaymentsText.Style = InactiveText;
            this.CustomsText.Style = InactiveText;
        }

        void PaymentsTapped(System.Object sender, System.EventArgs e)
        {

            if (this.ActivityFilter == MyActivityCardType.Payment)
            {
                return;
            }

            this.ActivityFilter = MyActivityCardType.Payment;
            this.AllFilter.Style = InactiveCategory;
            this.OrdersFilter.Style = InactiveCategory;
            this.PaymentsFilter.Style = ActiveCategory;
            this.CustomsFilter.Style = InactiveCategory;
            this.AllText.Style = InactiveText;
            this.OrdersText.Style = InactiveText;
            this.PaymentsText.Style = ActiveText;
            this.CustomsText.Style = InactiveText;
        }

        void CustomsTapped(System.Object sender, System.EventArgs e)
        {

            if (this.ActivityFilter == MyActivityCardType.Customs)
            {
                return;
            }

            this.ActivityFilter = MyActivityCardType.Customs;
            this.AllFilter.Style = InactiveCategory;
            this.OrdersFilter.Style = InactiveCategory;
            this.PaymentsFilter.Style = InactiveCategory;
            this.CustomsFilter.Style = ActiveCategory;
            this.AllText.Style = InactiveText;
            this.OrdersText.Style = InactiveText;
            this.PaymentsText.Style = InactiveText;
            this.CustomsText.Style = ActiveText;
        }

        /// <summary>
        /// Acts only when the button becomes checked; unchecking leaves the dates alone. Both phone
        /// and tablet pickers are set, whichever is shown. AddMonths clamps to month length, so on
        /// 31 March the start becomes the last day of February.
        /// </summary>
        void OneMonthFilter(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (e.Value)
            {
                this.FromDatePicker.Date = DateTime.Today.AddMonths(-1);
                this.ToDatePicker.Date = DateTime.Today;

                this.FromDatePickerTablet.Date = DateTime.Today.AddMonths(-1);
                this.ToDatePickerTablet.Date = DateTime.Today;
            }
        }

        /// <summary>
        /// Only opens the panel; unchecking never hides it.
        /// </summary>
        void SpecificDatesFilter(System.Object sender, Xamarin.Forms.CheckedChangedEventArgs e)
        {
            if (e.Value)
            {
                this.FilterContainer.IsVisible = true;
            }
        }

        /// <summary>
        /// Resets the radio button first, then the category through AllTapped, then hides the
        /// panel.
        /// </summary>
        void ClearFilters(System.Object sender, System.EventArgs e)
        {
            this.OneMonthRadio.IsChecked = true;
            AllTapped(null, null);
            FilterContainer.IsVisible = false;
        }

        void FromDateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            // Device.Idiom picks whether the tablet or phone To picker holds the range being
            // edited.
            DatePicker toPicker = Device.Idiom == TargetIdiom.Tablet ? ToDatePickerTablet : ToDatePicker;

            // The range counts as one month only if the start is exactly a month before today and
            // the end is today. For example, with today 15 May, 15 April to 15 May checks
            // OneMonthRadio, while 14 April switches to SpecificDatesRadio.
            if (e.NewDate == DateTime.Today.AddMonths(-1) && toPicker.Date == DateTime.Today)
            {
                // Checking only when unchecked avoids setting IsChecked to a value it already has.
                if (!OneMonthRadio.IsChecked)
                {
                    OneMonthRadio.IsChecked = true;
                }
            }
            else
            {
                if (!SpecificDatesRadio.IsChecked)
                {
                    SpecificDatesRadio.IsChecked = true;
                }
            }
        }

        void ToDateSelected(System.Object sender, Xamarin.Forms.DateChangedEventArgs e)
        {
            // Mirrors FromDateSelected: the new date is the end, and the start is read from the
            // picker for the current idiom.
            DatePicker fromPicker = Device.Idiom == TargetIdiom.Tablet ? FromDatePickerTablet : FromDatePicker;

            if (fromPicker.Date == DateTime.Today.AddMonths(-1) && e.NewDate == DateTime.Today)
            {
                if (!OneMonthRadio.IsChecked)
                {
                    OneMonthRadio.IsChecked = true;
                }
            }
            else
            {
                if (!SpecificDatesRadio.IsChecked)
                {
                    SpecificDatesRadio.IsChecked = true;
                }
            }
        }
    }
}
