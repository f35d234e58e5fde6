/*
 * Builds the shopping list page in code as a four-row grid of header, title, scrolling content and
 * footer, with overlays shown through bound flags.
 */
#pragma warning disable CS0612 // Type or member is obsolete

using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    public partial class ShoppingListDetailsPage : ContentPage
    {
        /// <summary>
        /// Throws if the key is missing from the application resources.
        /// </summary>
        private static object GetResource(string key) => Application.Current.Resources[key];

        private static ImageSource ResourceImage(string uri) =>
            (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(uri);

        private void InitializeComponent()
        {
            bool isTablet = Device.Idiom == TargetIdiom.Tablet;

            Binding Translated(string key) =>
                new Binding("Locale", converter: (IValueConverter)GetResource("Translator"), converterParameter: key);

            var rootGrid = new Grid
            {
                ColumnSpacing = 10,
                RowSpacing = 0,
                BackgroundColor = (Color)GetResource("GreyBackground")
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(isTablet ? 116 : 82) });

            // Header
            var header = new AppHeader { Style = (Style)GetResource("Header") };
            Grid.SetRow(header, 0);
            rootGrid.Children.Add(header);

            // Page title
            var titleGrid = new Grid
            {
                BackgroundColor = (Color)GetResource("White"),
                Style = (Style)GetResource("PageTitleGrid")
            };
            Grid.SetRow(titleGrid, 1);
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20) });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40) });

            var backArrow = new SvgCachedImage
            {
                Source = ResourceImage("resource://Lorredex.Consumer.Mobile.View.assets.icons.arrows.back_arrow_grey.svg"),
                Style = (Style)GetResource("BackArrow")
            };
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += NavigateBack_Tapped;
            backArrow.GestureRecognizers.Add(backTap);
            titleGrid.Children.Add(backArrow);

            var titleLabel = new Label
            {
                Style = (Style)GetResource("H1Strong"),
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, Translated("velverel.edit_list.title"));
            titleGrid.Children.Add(titleLabel);
            rootGrid.Children.Add(titleGrid);

            var divider = new BoxView
            {
                Style = (Style)GetResource("Divider"),
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(divider, 1);
            rootGrid.Children.Add(divider);

            // Content
            var contentGrid = new Grid { RowSpacing = 0 };
            Grid.SetRow(contentGrid, 2);

            var scroll = new ScrollView
            {
                Padding = isTablet ? new Thickness(50, 30) : new Thickness(20)
            };

            var contentLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 20
            };

            var listActionsGrid = new Grid
            {
                ColumnSpacing = 15,
                RowSpacing = 15
            };
            listActionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(isTablet ? 9 : 6, GridUnitType.Star) });
            listActionsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(3, GridUnitType.Star) });

            var listDropdown = new Dropdown();
            listDropdown.SetBinding(Dropdown.ItemsProperty, "ShoppingLists");
            listDropdown.SetBinding(Dropdown.SelectedItemProperty, "SelectedList");
            listActionsGrid.Children.Add(listDropdown);

            var shareFrame = new Frame
            {
                Style = (Style)GetResource("PanelLorredexBlue1"),
                Padding = new Thickness(0),
                HeightRequest = 40
            };
            Grid.SetColumn(shareFrame, 1);
            shareFrame.SetBinding(IsVisibleProperty, new Binding("BindingContext.IsLoggedIn", source: this));
            var shareTap = new TapGestureRecognizer();
            shareTap.SetBinding(TapGestureRecognizer.CommandProperty, "ShareCommand");
            shareFrame.GestureRecognizers.Add(shareTap);

            var shareGrid = new Grid { VerticalOptions = LayoutOptions.Center };
            shareGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            shareGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var shareLabel = new Label
            {
                Style = (Style)GetResource("BodyWhite"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            shareLabel.SetBinding(Label.TextProperty, Translated("velverel.edit_list.share"));
            shareGrid.Children.Add(shareLabel);

            var shareIcon = new SvgCachedImage
            {
                Source = ResourceImage("resource://Lorredex.Consumer.Mobile.View.assets.icons.velverel.lists.share_white.svg"),
                HeightRequest = 24.02,
                WidthRequest = 18.3,
                Margin = new Thickness(0, 0, 10, 0)
            };
            Grid.SetColumn(shareIcon, 1);
            shareGrid.Children.Add(shareIcon);

            shareFrame.Content = shareGrid;
            listActionsGrid.Children.Add(shareFrame);

            var addManualItemButton = new Button
            {
                Style = (Style)GetResource("SecondaryButtonBlueText"),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(addManualItemButton, 1);
            addManualItemButton.Clicked += ScrollToManualItems;
            addManualItemButton.SetBinding(Button.TextProperty, Translated("velverel.edit_list.add_manual_item"));
            listActionsGrid.Children.Add(addManualItemButton);

            var deleteListButton = new Button
            {
                Style = (Style)GetResource("SecondaryButton"),
                BackgroundColor = Color.Transparent
            };
            Grid.SetRow(deleteListButton, 1);
            Grid.SetColumn(deleteListButton, 1);
            deleteListButton.SetBinding(Button.CommandProperty, "DeleteListCommand");
            deleteListButton.SetBinding(Button.TextProperty, Translated("velverel.edit_list.delete_list"));
            listActionsGrid.Children.Add(deleteListButton);

            contentLayout.Children.Add(listActionsGrid);

            var noItemsLabel = new Label();
            noItemsLabel.SetBinding(Label.TextProperty, Translated("velverel.edit_list.no_items"));
            noItemsLabel.SetBinding(IsVisibleProperty, new Binding("HasContents", converter: (IValueConverter)GetResource("Toggle")));
            noItemsLabel.Style = (Style)GetResource("H2StrongCharcoal");
            noItemsLabel.HorizontalTextAlignment = TextAlignment.Center;
            noItemsLabel.VerticalTextAlignment = TextAlignment.Start;
            contentLayout.Children.Add(noItemsLabel);

            var retailersLayout = new StackLayout { Spacing = 20 };
            retailersLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Retailers");
            var retailerTemplate = new DataTemplate();
            var retailerTemplateLoader = new RetailerTemplate
            {
                parentValues = new object[] { retailerTemplate, retailersLayout, contentLayout, scroll, contentGrid, rootGrid, this },
                root = this
            };
            ((IDataTemplate)retailerTemplate).LoadTemplate = retailerTemplateLoader.LoadDataTemplate;
            BindableLayout.SetItemTemplate(retailersLayout, retailerTemplate);
            contentLayout.Children.Add(retailersLayout);

            scroll.Content = contentLayout;
            contentGrid.Children.Add(scroll);
            rootGrid.Children.Add(contentGrid);

            // Footer
            var footerGrid = new Grid
            {
                BackgroundColor = (Color)GetResource("White"),
                Padding = isTablet ? new Thickness(50, 38) : new Thickness(30, 20),
                ColumnSpacing = 17
            };
            Grid.SetRow(footerGrid, 3);

            var cancelButton = new Button { Style = (Style)GetResource("SecondaryButtonBlueText") };
            cancelButton.SetBinding(Button.TextProperty, Translated("velverel.edit_list.cancel"));
            cancelButton.Clicked += NavigateBack_Tapped;
            footerGrid.Children.Add(cancelButton);

            var saveButton = new Button { Style = (Style)GetResource("PrimaryButton") };
            Grid.SetColumn(saveButton, 1);
            saveButton.SetBinding(Button.TextProperty, Translated("velverel.edit_list.save"));
            saveButton.Clicked += NavigateBack_Tapped;
            footerGrid.Children.Add(saveButton);
            rootGrid.Children.Add(footerGrid);

            // Overlays
            var loadingIndicator = new FullscreenLoadingIndicator();
            Grid.SetRow(loadingIndicator, 1);
            Grid.SetRowSpan(loadingIndicator, 2);
            loadingIndicator.SetBinding(IsVisibleProperty, "IsBusy");
            rootGrid.Children.Add(loadingIndicator);

            var myLorredexMenu = new MyLorredexMenu();
            Grid.SetRow(myLorredexMenu, 1);
            Grid.SetRowSpan(myLorredexMenu, 3);
            myLorredexMenu.SetBinding(IsVisibleProperty, "IsMyLorredexMenuActive");
            rootGrid.Children.Add(myLorredexMenu);

            var mainMenu = new MainMenu();
            Grid.SetRow(mainMenu, 1);
            Grid.SetRowSpan(mainMenu, 3);
            mainMenu.SetBinding(IsVisibleProperty, "IsMenuActive");
            rootGrid.Children.Add(mainMenu);

            PageRoot = this;
            Scroll = scroll;

            Content = rootGrid;
        }
    }
}
