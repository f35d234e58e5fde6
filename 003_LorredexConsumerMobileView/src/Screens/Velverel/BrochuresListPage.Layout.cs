/*
 * Builds the brochures page in code: header, title bar, search, category filter and a horizontally
 * scrolling brochure list, with menus and a loading overlay shown by view-model flags.
 */
using FFImageLoading.Svg.Forms;
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
	public partial class BrochuresListPage : ContentPage
	{
		private void InitializeComponent()
		{
			var isTablet = Device.Idiom == TargetIdiom.Tablet;

			var pageGrid = new Grid
			{
				ColumnSpacing = 10,
				RowSpacing = 0,
				BackgroundColor = GetResource<Color>("GreyBackground")
			};
			pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			pageGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			pageGrid.RowDefinitions.Add(new RowDefinition { Height = isTablet ? 116 : 82 });

			var header = new AppHeader { Style = GetResource<Style>("Header") };
			Grid.SetRow(header, 0);
			pageGrid.Children.Add(header);

			var titleGrid = new Grid
			{
				BackgroundColor = GetResource<Color>("White"),
				Style = GetResource<Style>("PageTitleGrid")
			};
			Grid.SetRow(titleGrid, 1);
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			titleGrid.RowDefinitions.Add(new RowDefinition { Height = 40 });

			var backArrow = new SvgCachedImage
			{
				Source = FromResource("resource://Lorredex.Consumer.Mobile.View.assets.icons.arrows.back_arrow_grey.svg"),
				Style = GetResource<Style>("BackArrow")
			};
			var backTap = new TapGestureRecognizer();
			backTap.Tapped += NavigateBack_Tapped;
			backArrow.GestureRecognizers.Add(backTap);
			titleGrid.Children.Add(backArrow);

			var titleLabel = new Label
			{
				Style = GetResource<Style>("H1Strong"),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, Translate("velverel.brochures.title"));
			titleGrid.Children.Add(titleLabel);

			var productsFrame = new Frame
			{
				Style = GetResource<Style>("PanelWhite"),
				BorderColor = GetResource<Color>("PaleGreyLine"),
				Padding = new Thickness(10, 0, 15, 0),
				Margin = new Thickness(0, 0, -5, 0)
			};
			Grid.SetColumn(productsFrame, 2);
			var productsTap = new TapGestureRecognizer();
			productsTap.SetBinding(TapGestureRecognizer.CommandProperty, "ViewProductsCommand");
			productsFrame.GestureRecognizers.Add(productsTap);

			var productsLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			productsLayout.Children.Add(new SvgCachedImage
			{
				WidthRequest = 24,
				HeightRequest = 24,
				Source = FromResource("resource://Lorredex.Consumer.Mobile.View.assets.icons.velverel.product.product_search.svg"),
				VerticalOptions = LayoutOptions.Center
			});
			var productsLabel = new Label
			{
				Style = GetResource<Style>("H3LorredexBlue1"),
				VerticalOptions = LayoutOptions.Center
			};
			productsLabel.SetBinding(Label.TextProperty, Translate("velverel.brochures.search_products"));
			productsLayout.Children.Add(productsLabel);
			productsFrame.Content = productsLayout;
			titleGrid.Children.Add(productsFrame);
			pageGrid.Children.Add(titleGrid);

			var divider = new BoxView
			{
				Style = GetResource<Style>("Divider"),
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(divider, 1);
			pageGrid.Children.Add(divider);

			var contentGrid = new Grid { RowSpacing = 0 };
			Grid.SetRow(contentGrid, 2);
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = isTablet ? 60 : 50 });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var searchGrid = new Grid
			{
				BackgroundColor = GetResource<Color>("White"),
				Padding = isTablet ? new Thickness(50, 0) : new Thickness(25, 0),
				ColumnSpacing = 10
			};
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

			var searchText = new EditText();
			Grid.SetColumnSpan(searchText, 2);
			searchText.SetBinding(EditText.TextProperty, "SearchText");
			searchText.SetBinding(EditText.SubmitCommandProperty, "SearchCommand");
			searchText.SetBinding(EditText.PlaceholderProperty, Translate("velverel.brochures.search_placeholder"));
			searchGrid.Children.Add(searchText);

			var searchButton = new Button
			{
				Style = GetResource<Style>("PrimaryButton"),
				Padding = new Thickness(15, 0),
				VerticalOptions = LayoutOptions.Center
			};
			searchButton.SetBinding(Button.TextProperty, Translate("velverel.brochures.search"));
			searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
			Grid.SetColumn(searchButton, 2);
			searchGrid.Children.Add(searchButton);
			contentGrid.Children.Add(searchGrid);

			var filterGrid = new Grid
			{
				Padding = isTablet ? new Thickness(50, 30) : new Thickness(20, 20),
				ColumnSpacing = 17
			};
			Grid.SetRow(filterGrid, 1);
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(isTablet ? 10 : 4, GridUnitType.Star) });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });

			var categoryDropdown = new Dropdown();
			categoryDropdown.SetBinding(Dropdown.ItemsProperty, "Categories");
			categoryDropdown.SetBinding(Dropdown.SelectedItemProperty, "CategoryFilter");
			categoryDropdown.SetBinding(Dropdown.PlaceholderProperty, Translate("velverel.brochures.view_all_categories"));
			filterGrid.Children.Add(categoryDropdown);

			var viewAllButton = new Button
			{
				Style = GetResource<Style>("TransparentButton"),
				TextColor = GetResource<Color>("TextGrey"),
				BorderColor = GetResource<Color>("LightGrey1")
			};
			Grid.SetColumn(viewAllButton, 1);
			viewAllButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
			viewAllButton.SetBinding(Button.TextProperty, Translate("velverel.brochures.view_all"));
			filterGrid.Children.Add(viewAllButton);
			contentGrid.Children.Add(filterGrid);

			var brochuresScroll = new ScrollView
			{
				Orientation = ScrollOrientation.Horizontal,
				HorizontalOptions = LayoutOptions.Fill,
				Padding = isTablet ? new Thickness(50, 0, 0, 30) : new Thickness(20, 0, 0, 20)
			};
			Grid.SetRow(brochuresScroll, 2);
			brochuresScroll.Scrolled += OnScrolled;

			var brochuresLayout = new StackLayout { Orientation = StackOrientation.Horizontal };
			brochuresLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Brochures");

			var emptyFrame = new Frame
			{
				Margin = new Thickness(0, 0, 20, 0),
				Padding = new Thickness(10),
				WidthRequest = isTablet ? 404 : 212,
				HasShadow = false,
				CornerRadius = 0,
				Opacity = 0.5
			};
			var emptyTap = new TapGestureRecognizer();
			emptyTap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("BindingContext.ViewBrochureCommand", source: this));
			emptyTap.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
			emptyFrame.GestureRecognizers.Add(emptyTap);

			var emptyGrid = new Grid();
			var emptyLabel = new Label
			{
				Style = GetResource<Style>("H4"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			emptyLabel.SetBinding(Label.TextProperty, Translate("velverel.brochures.no_brochures"));
			emptyGrid.Children.Add(emptyLabel);
			emptyFrame.Content = emptyGrid;
			BindableLayout.SetEmptyView(brochuresLayout, emptyFrame);
			BindableLayout.SetItemTemplate(brochuresLayout, new DataTemplate(new BrochureItemTemplate(this).LoadDataTemplate));

			brochuresScroll.Content = brochuresLayout;
			contentGrid.Children.Add(brochuresScroll);
			pageGrid.Children.Add(contentGrid);

			var shoppingListToolbar = new ShoppingListToolbar();
			Grid.SetRow(shoppingListToolbar, 3);
			shoppingListToolbar.SetBinding(IsVisibleProperty, "ShowProductsView");
			pageGrid.Children.Add(shoppingListToolbar);

			var loadingIndicator = new FullscreenLoadingIndicator();
			Grid.SetRow(loadingIndicator, 1);
			Grid.SetRowSpan(loadingIndicator, 2);
			loadingIndicator.SetBinding(IsVisibleProperty, "IsBusy");
			pageGrid.Children.Add(loadingIndicator);

			var myLorredexMenu = new MyLorredexMenu();
			Grid.SetRow(myLorredexMenu, 1);
			Grid.SetRowSpan(myLorredexMenu, 3);
			myLorredexMenu.SetBinding(IsVisibleProperty, "IsMyLorredexMenuActive");
			pageGrid.Children.Add(myLorredexMenu);

			var mainMenu = new MainMenu();
			Grid.SetRow(mainMenu, 1);
			Grid.SetRowSpan(mainMenu, 3);
			mainMenu.SetBinding(IsVisibleProperty, "IsMenuActive");
			pageGrid.Children.Add(mainMenu);

			Content = pageGrid;
		}

		private T GetResource<T>(string key)
		{
			// Page resources win; otherwise the application dictionary is used, which throws on a
			// missing key.
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return (T)value;
			return (T)Application.Current.Resources[key];
		}

		private Binding Translate(string key)
		{
			// Binding to Locale re-translates the text whenever the locale changes.
			return new Binding("Locale", converter: GetResource<IValueConverter>("Translator"), converterParameter: key);
		}

		private static ImageSource FromResource(string resource)
		{
			return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(resource);
		}
	}
}
