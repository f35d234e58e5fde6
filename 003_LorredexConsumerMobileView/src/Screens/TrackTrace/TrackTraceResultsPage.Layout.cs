/*
 * Builds the tracking results screen in code: a header, a title row with a back arrow, a
 * tracking-code row, and a scrolling list of tracking events with a no-results message, a loading
 * overlay and two menus. Every binding resolves against the page's binding context. EditTrackTrace
 * switches the code row between a read-only label and an editable entry.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;
using Lorredex.Consumer.Mobile.ViewModels.Screens;
using Lorredex.Consumer.Mobile.Services;
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.View.Model.Controls;
using Lorredex.Consumer.Methods;
using System.Windows.Input;
using FFImageLoading.Svg.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.TrackTrace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackTraceResultsPage : ContentPage
    {
        /// <summary>
        /// Created in InitializeComponent, so they are null until it has run.
        /// </summary>
        private Label TrackTraceCodeDisplay;
        private TrackedEntry TrackTraceCodeEdit;
        private SvgCachedImage TrackTraceCodeArrow;

        public TrackTraceResultsPage()
        {
            ScreenNames.CurrentScreen = ScreenNames.TRACK_TRACE_RESULT;

            InitializeComponent();

            // Only an empty string gets the prompt; null text is left as it is.
            if (TrackTraceCodeDisplay.Text != null && TrackTraceCodeDisplay.Text.Equals(""))
            {
                TrackTraceCodeDisplay.Text = GeneralMethods.GetLocale("track_trace.enter_tracking_number");
            }
        }

        private void InitializeComponent()
        {
            var mainGrid = new Grid
            {
                ColumnSpacing = 10,
                RowSpacing = 0,
                BackgroundColor = (Color)Application.Current.Resources["GreyBackground"]
            };
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1) });
            mainGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });

            var header = new AppHeader();
            Grid.SetRow(header, 0);
            header.Style = (Style)Application.Current.Resources["Header"];
            mainGrid.Children.Add(header);

            var titleGrid = new Grid();
            Grid.SetRow(titleGrid, 1);
            titleGrid.BackgroundColor = (Color)Application.Current.Resources["White"];
            titleGrid.Style = (Style)Application.Current.Resources["PageTitleGrid"];
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var backArrow = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.arrows.back_arrow_grey.svg"),
                Style = (Style)Application.Current.Resources["BackArrow"]
            };
            var backArrowTap = new TapGestureRecognizer();
            backArrowTap.Tapped += NavigateBack_Tapped;
            backArrow.GestureRecognizers.Add(backArrowTap);
            titleGrid.Children.Add(backArrow);

            var titleLabel = new Label();
            Grid.SetColumn(titleLabel, 1);
            titleLabel.Style = (Style)Application.Current.Resources["H1Strong"];
            titleLabel.SetBinding(Label.TextProperty, new Binding("Locale",
                converter: (IValueConverter)Application.Current.Resources["Translator"],
                converterParameter: "track_trace.title"));
            titleLabel.VerticalOptions = LayoutOptions.Center;
            titleGrid.Children.Add(titleLabel);
            mainGrid.Children.Add(titleGrid);

            var titleDivider = new BoxView { Style = (Style)Application.Current.Resources["Divider"] };
            Grid.SetRow(titleDivider, 2);
            mainGrid.Children.Add(titleDivider);

            var codeGrid = new Grid();
            Grid.SetRow(codeGrid, 3);
            codeGrid.BackgroundColor = (Color)Application.Current.Resources["White"];
            codeGrid.Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(50, 10) : new Thickness(30, 10);
            codeGrid.ColumnSpacing = 15;
            codeGrid.HeightRequest = 50;
            codeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            codeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            codeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var trackIcon = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_track_b.svg"),
                WidthRequest = 50,
                Margin = new Thickness(-25, -30, -15, -15)
            };
            var trackIconTap = new TapGestureRecognizer();
            trackIconTap.Tapped += EditTrackTrace;
            trackIcon.GestureRecognizers.Add(trackIconTap);
            codeGrid.Children.Add(trackIcon);

            TrackTraceCodeDisplay = new Label();
            Grid.SetColumn(TrackTraceCodeDisplay, 1);
            TrackTraceCodeDisplay.Style = (Style)Application.Current.Resources["H2"];
            TrackTraceCodeDisplay.TextColor = (Color)Application.Current.Resources["LorredexBlue1"];
            TrackTraceCodeDisplay.SetBinding(Label.TextProperty, new Binding("TrackTraceCode"));
            TrackTraceCodeDisplay.VerticalOptions = LayoutOptions.Center;
            var codeDisplayTap = new TapGestureRecognizer();
            codeDisplayTap.Tapped += EditTrackTrace;
            TrackTraceCodeDisplay.GestureRecognizers.Add(codeDisplayTap);
            codeGrid.Children.Add(TrackTraceCodeDisplay);

            TrackTraceCodeEdit = new TrackedEntry();
            TrackTraceCodeEdit.SetBinding(Entry.PlaceholderProperty, new Binding("Locale",
                converter: (IValueConverter)Application.Current.Resources["Translator"],
                converterParameter: "track_trace.enter_tracking_number"));
            TrackTraceCodeEdit.Completed += EditTrackTrace;
            TrackTraceCodeEdit.SetBinding(Entry.TextProperty, new Binding("TrackTraceCode"));
            Grid.SetColumn(TrackTraceCodeEdit, 1);
            TrackTraceCodeEdit.FontFamily = "Exo";
            TrackTraceCodeEdit.IsVisible = false;
            TrackTraceCodeEdit.VerticalOptions = LayoutOptions.Center;
            codeGrid.Children.Add(TrackTraceCodeEdit);

            TrackTraceCodeArrow = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.form.dropdown_arrow.svg"),
                WidthRequest = 50,
                Margin = new Thickness(8)
            };
            Grid.SetColumn(TrackTraceCodeArrow, 2);
            TrackTraceCodeArrow.Rotation = -90;
            TrackTraceCodeArrow.IsVisible = false;
            var codeArrowTap = new TapGestureRecognizer();
            codeArrowTap.Tapped += EditTrackTrace;
            TrackTraceCodeArrow.GestureRecognizers.Add(codeArrowTap);
            codeGrid.Children.Add(TrackTraceCodeArrow);
            mainGrid.Children.Add(codeGrid);

            var codeDivider = new BoxView { Style = (Style)Application.Current.Resources["Divider"] };
            Grid.SetRow(codeDivider, 4);
            mainGrid.Children.Add(codeDivider);

            var resultsScroll = new ScrollView();
            Grid.SetRow(resultsScroll, 5);
            resultsScroll.Padding = Device.Idiom == TargetIdiom.Tablet ? new Thickness(50, 30) : new Thickness(30);

            var resultsGrid = new Grid();

            var eventsStack = new StackLayout();
            eventsStack.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("TrackTraceEvents"));
            eventsStack.Spacing = 15;
            var eventTemplateLoader = new TrackTraceEventTemplate();
            var eventTemplate = new DataTemplate(eventTemplateLoader.LoadDataTemplate);
            eventTemplateLoader.parentValues = new object[] { eventTemplate, eventsStack, resultsGrid, resultsScroll, mainGrid, this };
            eventTemplateLoader.root = this;
            BindableLayout.SetItemTemplate(eventsStack, eventTemplate);
            resultsGrid.Children.Add(eventsStack);

            var noResultsLabel = new Label();
            noResultsLabel.SetBinding(IsVisibleProperty, new Binding("HasNoResults"));
            noResultsLabel.Style = (Style)Application.Current.Resources["H3Charcoal"];
            noResultsLabel.SetBinding(Label.TextProperty, new Binding("Locale",
                converter: (IValueConverter)Application.Current.Resources["Translator"],
                converterParameter: "track_trace.id_not_found_error"));
            noResultsLabel.HorizontalTextAlignment = TextAlignment.Center;
            resultsGrid.Children.Add(noResultsLabel);

            resultsScroll.Content = resultsGrid;
            mainGrid.Children.Add(resultsScroll);

            var loadingIndicator = new FullscreenLoadingIndicator();
            Grid.SetRow(loadingIndicator, 5);
            loadingIndicator.SetBinding(IsVisibleProperty, new Binding("IsBusy"));
            mainGrid.Children.Add(loadingIndicator);

            var myLorredexMenu = new MyLorredexMenu();
            Grid.SetRow(myLorredexMenu, 1);
            Grid.SetRowSpan(myLorredexMenu, 5);
            myLorredexMenu.SetBinding(IsVisibleProperty, new Binding("IsMyLorredexMenuActive"));
            mainGrid.Children.Add(myLorredexMenu);

            var mainMenu = new MainMenu();
            Grid.SetRow(mainMenu, 1);
            Grid.SetRowSpan(mainMenu, 5);
            mainMenu.SetBinding(IsVisibleProperty, new Binding("IsMenuActive"));
            mainGrid.Children.Add(mainMenu);

            Content = mainGrid;
        }

        private void NavigateBack_Tapped(object sender, System.EventArgs args)
        {
            if(TrackTraceEvents.Count > 0)
            {
                TrackTraceEvents.Clear();
            }

            App.NavService.GoBack();
        }

        /// <summary>
        /// Shared by the icon, label and arrow taps and by the entry's Completed event, so
        /// confirming an edit switches back to the label.
        /// </summary>
        private void EditTrackTrace(object sender, EventArgs e)
        {
            if (TrackTraceCodeDisplay.IsVisible)
            {
                TrackTraceCodeDisplay.IsVisible = false;
                TrackTraceCodeEdit.IsVisible = true;
                TrackTraceCodeArrow.IsVisible = true;
            }
            else
            {
                TrackTraceCodeDisplay.IsVisible = true;
                TrackTraceCodeEdit.IsVisible = false;
                TrackTraceCodeArrow.IsVisible = false;
            }
        }
    }
}
