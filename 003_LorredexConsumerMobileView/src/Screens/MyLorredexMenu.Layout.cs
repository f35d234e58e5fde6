/*
 * Builds the menu view's whole visual tree in code: a scrolling stack with a title bar,
 * notification and activity shortcuts, a send/receive banner, a bound list of menu entries,
 * language flags, login status and account buttons, with a toolbar pinned in the auto-height
 * second row of the root grid. Most texts bind to Locale through the shared "Translator"
 * converter, so they refresh when the language changes.
 */
using System;
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;
namespace Lorredex.Consumer.Mobile.View.Screens
{
    public partial class MyLorredexMenu : ContentView
    {
        /// <summary>
        /// Icon paths are appended to this prefix, so "menu.fo_flag.svg" names an embedded resource
        /// in the icons folder.
        /// </summary>
        private const string IconRoot = "resource://Lorredex.Consumer.Mobile.View.assets.icons.";

        private void InitializeComponent()
        {
            var translator = GetResource<IValueConverter>("Translator");

            var pageLayout = new StackLayout { Spacing = 0 };

            // title bar
            var titleGrid = new Grid
            {
                Style = GetResource<Style>("PageTitleGrid"),
                BackgroundColor = GetResource<Color>("White"),
            };
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 40 });
            titleGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });

            var backArrow = new SvgCachedImage
            {
                Source = SvgResource("arrows.back_arrow_grey.svg"),
                Style = GetResource<Style>("BackArrow"),
            };
            var backTap = new TapGestureRecognizer();
            backTap.Tapped += this.NavigateBack_Tapped;
            backArrow.GestureRecognizers.Add(backTap);
            titleGrid.Children.Add(backArrow);

            var titleLabel = new Label
            {
                Style = GetResource<Style>("H1Strong"),
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(titleLabel, 1);
            titleLabel.SetBinding(Label.TextProperty, Translated(translator, "homepage.my_lorredex"));
            titleGrid.Children.Add(titleLabel);
            pageLayout.Children.Add(titleGrid);

            // notifications and activity shortcuts
            var shortcutsGrid = new Grid { ColumnSpacing = 0, HeightRequest = 60 };
            shortcutsGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLoggedIn");
            shortcutsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            shortcutsGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var notificationsCell = new Grid();
            var notificationsButton = new Button { Style = GetResource<Style>("SecondaryButton") };
            notificationsButton.SetBinding(Button.CommandProperty, "NotificationsCommand");
            notificationsCell.Children.Add(notificationsButton);

            var notificationsLabel = CreateShortcutLabel();
            var notificationsText = new FormattedString();
            var notificationsTitle = new Span();
            notificationsTitle.SetBinding(Span.TextProperty, Translated(translator, "homepage.notifications"));
            notificationsText.Spans.Add(notificationsTitle);
            var notificationsCount = new Span();
            notificationsCount.SetBinding(Span.TextProperty, new Binding("UnreadNotificationCount", stringFormat: " ({0})"));
            notificationsText.Spans.Add(notificationsCount);
            notificationsLabel.FormattedText = notificationsText;
            notificationsCell.Children.Add(notificationsLabel);
            shortcutsGrid.Children.Add(notificationsCell);

            var activityCell = new Grid();
            Grid.SetColumn(activityCell, 1);
            var activityButton = new Button { Style = GetResource<Style>("SecondaryButton") };
            activityButton.SetBinding(Button.CommandProperty, "ActivityCommand");
            activityCell.Children.Add(activityButton);

            var activityLabel = CreateShortcutLabel();
            activityLabel.SetBinding(Label.TextProperty, Translated(translator, "homepage.my_activity"));
            activityCell.Children.Add(activityLabel);
            shortcutsGrid.Children.Add(activityCell);
            pageLayout.Children.Add(shortcutsGrid);

            // new send / receive
            var sendReceiveGrid = new Grid
            {
                BackgroundColor = GetResource<Color>("LorredexBlue1"),
                Padding = ByIdiom(new Thickness(80, 0), new Thickness(30, 0)),
            };
            var sendReceiveTap = new TapGestureRecognizer();
            sendReceiveTap.Tapped += this.OpenSendReceive;
            sendReceiveGrid.GestureRecognizers.Add(sendReceiveTap);

            var sendReceiveRow = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 13,
                HeightRequest = 58,
            };
            sendReceiveRow.Children.Add(new SvgCachedImage
            {
                WidthRequest = 17,
                HeightRequest = 17,
                Source = SvgResource("menu.menu_plus_white.svg"),
            });
            var sendReceiveLabel = new Label
            {
                Style = GetResource<Style>("H3White"),
                VerticalTextAlignment = TextAlignment.Center,
            };
            sendReceiveLabel.SetBinding(Label.TextProperty, Translated(translator, "homepage.new_send_receive"));
            sendReceiveRow.Children.Add(sendReceiveLabel);
            sendReceiveGrid.Children.Add(sendReceiveRow);
            pageLayout.Children.Add(sendReceiveGrid);

            // menu entries
            var menuItems = new StackLayout
            {
                Spacing = 0,
                BackgroundColor = GetResource<Color>("White"),
            };
            menuItems.SetBinding(BindableObject.BindingContextProperty, new Binding(
                "BindingContext.MenuViewModel",
                source: new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(MainPage))));
            menuItems.SetBinding(BindableLayout.ItemsSourceProperty, "MyLorredexMenu");
            BindableLayout.SetItemTemplate(menuItems, this.LoadDataTemplate());
            pageLayout.Children.Add(menuItems);

            pageLayout.Children.Add(new BoxView { Style = GetResource<Style>("Divider") });

            // language selection
            var languageGrid = new Grid
            {
                BackgroundColor = GetResource<Color>("GreyBackground"),
                Padding = ByIdiom(new Thickness(80, 20), new Thickness(30, 20)),
            };
            Grid.SetRow(languageGrid, 2);
            languageGrid.Children.Add(CreateLanguageOption("menu.fo_flag.svg", "fo", "Føroyskt", this.FaroeseSelected, 0));
            languageGrid.Children.Add(CreateLanguageOption("menu.uk_english.svg", "en", "English", this.EnglishSelected, 1));
            pageLayout.Children.Add(languageGrid);

            pageLayout.Children.Add(new BoxView { Style = GetResource<Style>("Divider") });

            // login status
            var loginStatusLabel = new Label
            {
                Style = GetResource<Style>("Body"),
                Padding = ByIdiom(new Thickness(80, 20), new Thickness(30, 20)),
            };
            loginStatusLabel.SetBinding(VisualElement.IsVisibleProperty, "IsLoggedIn");
            var loginStatusText = new FormattedString();
            var loggedInSpan = new Span();
            loggedInSpan.SetBinding(Span.TextProperty, Translated(translator, "homepage.you_are_logged_in_to"));
            loginStatusText.Spans.Add(loggedInSpan);
            loginStatusText.Spans.Add(new Span { Text = " " });
            var roleSpan = new Span();
            roleSpan.SetBinding(Span.TextProperty, new Binding("RoleName", converter: translator));
            loginStatusText.Spans.Add(roleSpan);
            loginStatusText.Spans.Add(new Span { Text = " " });
            var accountAsSpan = new Span();
            accountAsSpan.SetBinding(Span.TextProperty, Translated(translator, "homepage.account_as"));
            loginStatusText.Spans.Add(accountAsSpan);
            loginStatusText.Spans.Add(new Span { Text = ": " });
            var userNameSpan = new Span();
            userNameSpan.SetBinding(Span.TextProperty, "UserName");
            loginStatusText.Spans.Add(userNameSpan);
            loginStatusLabel.FormattedText = loginStatusText;
            pageLayout.Children.Add(loginStatusLabel);

            // account buttons
            var accountGrid = new Grid();
            accountGrid.SetBinding(VisualElement.IsVisibleProperty, "IsLoggedIn");
            accountGrid.Padding = ByIdiom(new Thickness(80, 10), new Thickness(30, 10));
            accountGrid.ColumnSpacing = 20;

            var logoutButton = new Button { Style = GetResource<Style>("TertiaryButton") };
            Grid.SetColumn(logoutButton, 0);
            logoutButton.SetBinding(Button.TextProperty, Translated(translator, "homepage.log_out"));
            logoutButton.Clicked += this.Logout;
            accountGrid.Children.Add(logoutButton);

            var businessLoginButton = new Button();
            Grid.SetColumn(businessLoginButton, 1);
            businessLoginButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusinessUser", converter: GetResource<IValueConverter>("Toggle")));
            businessLoginButton.Style = GetResource<Style>("TertiaryButton");
            businessLoginButton.SetBinding(Button.TextProperty, Translated(translator, "homepage.business_log_in"));
            businessLoginButton.Clicked += this.BusinessLogin;
            accountGrid.Children.Add(businessLoginButton);

            var privateLoginButton = new Button();
            Grid.SetColumn(privateLoginButton, 1);
            privateLoginButton.SetBinding(VisualElement.IsVisibleProperty, "IsBusinessUser");
            privateLoginButton.Style = GetResource<Style>("TertiaryButton");
            privateLoginButton.SetBinding(Button.TextProperty, Translated(translator, "homepage.private_log_in"));
            privateLoginButton.Clicked += this.PrivateLogin;
            accountGrid.Children.Add(privateLoginButton);
            pageLayout.Children.Add(accountGrid);

            var scroller = new ScrollView { Content = pageLayout };

            var toolbar = new IconToolbar();
            Grid.SetRow(toolbar, 1);
            toolbar.SetValue(IconToolbar.IsDarkModeProperty, true);
            toolbar.BackgroundColor = GetResource<Color>("White");

            var rootGrid = new Grid
            {
                BackgroundColor = GetResource<Color>("GreyBackground"),
                RowSpacing = 0,
            };
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            rootGrid.Children.Add(scroller);
            rootGrid.Children.Add(toolbar);

            this.Content = rootGrid;
        }

        private Label CreateShortcutLabel()
        {
            // InputTransparent lets taps on the label reach the button it overlays in the same
            // cell.
            return new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Style = GetResource<Style>("H3StrongBlue1"),
                Padding = new Thickness(0, 18, 0, 22),
                InputTransparent = true,
            };
        }

        /// <summary>
        /// Tapping anywhere in the flag-and-name row raises the given handler.
        /// </summary>
        private StackLayout CreateLanguageOption(string icon, string locale, string name, EventHandler tapped, int column)
        {
            var option = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 10,
            };
            Grid.SetColumn(option, column);
            var tap = new TapGestureRecognizer();
            tap.Tapped += tapped;
            option.GestureRecognizers.Add(tap);

            // the flag is dimmed unless its language is the current one
            var selectedTrigger = new DataTrigger(typeof(SvgCachedImage))
            {
                Binding = new Binding("Locale"),
                Value = locale,
            };
            // The trigger restores full opacity over the 0.25 set below only while Locale equals
            // this option's locale.
            selectedTrigger.Setters.Add(new Setter { Property = VisualElement.OpacityProperty, Value = 1d });
            var flagStyle = new Style(typeof(SvgCachedImage));
            flagStyle.Triggers.Add(selectedTrigger);

            option.Children.Add(new SvgCachedImage
            {
                Source = SvgResource(icon),
                Opacity = 0.25,
                HeightRequest = 24,
                Style = flagStyle,
            });
            option.Children.Add(new Label
            {
                Style = GetResource<Style>("H3"),
                Text = name,
                VerticalOptions = LayoutOptions.Center,
            });
            return option;
        }

        private static Binding Translated(IValueConverter translator, string key)
        {
            // Binding to Locale makes the converter rerun with the key whenever the language
            // changes.
            return new Binding("Locale", converter: translator, converterParameter: key);
        }

        private static ImageSource SvgResource(string path)
        {
            return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(IconRoot + path);
        }

        private static Thickness ByIdiom(Thickness tablet, Thickness other)
        {
            // Any idiom other than tablet, such as a phone, gets the second thickness.
            return Device.Idiom == TargetIdiom.Tablet ? tablet : other;
        }

        private static T GetResource<T>(string key)
        {
            // Throws on the cast if the stored resource is not of type T.
            return (T)Application.Current.Resources[key];
        }
    }
}
