/*
 * Builds the products page in code as a four-row grid: header, title, search and filters over a
 * bound product list, and a toolbar, with loading and menu overlays shown through bindings.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Lorredex.Consumer.Mobile.View.Controls;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Lorredex.Consumer.Mobile.View.Screens;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel {
	public partial class ProductsListPage : ContentPage {
		private const string BackArrowSource = "resource://Lorredex.Consumer.Mobile.View.assets.icons.arrows.back_arrow_grey.svg";

		private void InitializeComponent() {
			bool isTablet = Device.Idiom == TargetIdiom.Tablet;

			var nameScope = NameScope.GetNameScope(this) ?? new NameScope();
			NameScope.SetNameScope(this, nameScope);
			nameScope.RegisterName("PageRoot", this);
			if (StyleId == null)
				StyleId = "PageRoot";
			PageRoot = this;

			var translator = (IValueConverter)FindStaticResource("Translator");

			var rootGrid = new Grid {
				ColumnSpacing = 10d,
				RowSpacing = 0d,
				BackgroundColor = (Color)FindStaticResource("GreyBackground")
			};
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
			rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(isTablet ? 116d : 82d) });

			var appHeader = new AppHeader {
				Style = (Style)FindStaticResource("Header")
			};
			Grid.SetRow(appHeader, 0);
			rootGrid.Children.Add(appHeader);

			var titleGrid = new Grid {
				BackgroundColor = (Color)FindStaticResource("White"),
				Style = (Style)FindStaticResource("PageTitleGrid")
			};
			Grid.SetRow(titleGrid, 1);
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(20d) });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
			titleGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40d) });
			titleGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(40d) });

			var backArrow = new FFImageLoading.Svg.Forms.SvgCachedImage {
				Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(BackArrowSource),
				Style = (Style)FindStaticResource("BackArrow")
			};
			var backTap = new TapGestureRecognizer();
			backTap.Tapped += NavigateBack_Tapped;
			backArrow.GestureRecognizers.Add(backTap);
			titleGrid.Children.Add(backArrow);

			var titleLabel = new Label {
				Style = (Style)FindStaticResource("H1Strong"),
				VerticalOptions = LayoutOptions.Center
			};
			Grid.SetColumn(titleLabel, 1);
			titleLabel.SetBinding(Label.TextProperty, new Binding("Locale", converter: translator, converterParameter: "velverel.products.title"));
			titleGrid.Children.Add(titleLabel);
			rootGrid.Children.Add(titleGrid);

			var divider = new BoxView {
				Style = (Style)FindStaticResource("Divider"),
				VerticalOptions = LayoutOptions.End
			};
			Grid.SetRow(divider, 1);
			rootGrid.Children.Add(divider);

			var contentGrid = new Grid {
				RowSpacing = 0d
			};
			Grid.SetRow(contentGrid, 2);
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(isTablet ? 60d : 50d) });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
			contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

			var searchGrid = new Grid {
				BackgroundColor = (Color)FindStaticResource("White"),
				Padding = isTablet ? new Thickness(50d, 0d) : new Thickness(25d, 0d),
				ColumnSpacing = 20d
			};
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(isTablet ? 10d : 4d, GridUnitType.Star) });
			searchGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });

			var searchText = new EditText();
			searchText.SetBinding(EditText.TextProperty, "SearchText");
			searchText.SetBinding(EditText.PlaceholderProperty, new Binding("Locale", converter: translator, converterParameter: "velverel.products.search_placeholder"));
			searchGrid.Children.Add(searchText);

			var searchButton = new Button {
				Style = (Style)FindStaticResource("PrimaryButton"),
				Padding = new Thickness(15d, 0d),
				VerticalOptions = LayoutOptions.Center
			};
			searchButton.SetBinding(Button.TextProperty, new Binding("Locale", converter: translator, converterParameter: "velverel.brochures.search"));
			searchButton.SetBinding(Button.CommandProperty, "SearchCommand");
			Grid.SetColumn(searchButton, 1);
			searchGrid.Children.Add(searchButton);
			contentGrid.Children.Add(searchGrid);

			var filterGrid = new Grid {
				Padding = isTablet ? new Thickness(50d, 30d) : new Thickness(20d),
				ColumnSpacing = 17d
			};
			Grid.SetRow(filterGrid, 1);
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(isTablet ? 10d : 4d, GridUnitType.Star) });
			filterGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2d, GridUnitType.Star) });

			var categoryDropdown = new Dropdown();
			categoryDropdown.SetBinding(Dropdown.ItemsProperty, "Categories");
			categoryDropdown.SetBinding(Dropdown.SelectedItemProperty, "CategoryFilter");
			categoryDropdown.SetBinding(Dropdown.PlaceholderProperty, new Binding("Locale", converter: translator, converterParameter: "velverel.products.view_all_categories"));
			filterGrid.Children.Add(categoryDropdown);

			var clearFilterButton = new Button {
				Style = (Style)FindStaticResource("TransparentButton"),
				TextColor = (Color)FindStaticResource("TextGrey"),
				BorderColor = (Color)FindStaticResource("LightGrey1")
			};
			Grid.SetColumn(clearFilterButton, 1);
			clearFilterButton.SetBinding(Button.CommandProperty, "ClearFilterCommand");
			clearFilterButton.SetBinding(Button.TextProperty, new Binding("Locale", converter: translator, converterParameter: "velverel.products.view_all"));
			filterGrid.Children.Add(clearFilterButton);
			contentGrid.Children.Add(filterGrid);

			var resultsScrollView = new ScrollView {
				Padding = isTablet ? new Thickness(50d, 0d, 50d, 20d) : new Thickness(20d, 0d, 20d, 20d)
			};
			Grid.SetRow(resultsScrollView, 2);
			resultsScrollView.Scrolled += OnScrolled;

			var productsLayout = new StackLayout {
				Spacing = 14d
			};
			productsLayout.SetBinding(BindableLayout.ItemsSourceProperty, "Products");

			var emptyFrame = new Frame {
				BackgroundColor = (Color)FindStaticResource("White"),
				HasShadow = false,
				CornerRadius = 0f,
				BorderColor = (Color)FindStaticResource("LightGrey1"),
				Padding = new Thickness(15d),
				Opacity = 0.5
			};
			var emptyGrid = new Grid();
			var emptyLabel = new Label {
				Style = (Style)FindStaticResource("H4"),
				HorizontalOptions = LayoutOptions.Center,
				VerticalOptions = LayoutOptions.Center
			};
			emptyLabel.SetBinding(Label.TextProperty, new Binding("Locale", converter: translator, converterParameter: "velverel.brochures.no_products"));
			emptyGrid.Children.Add(emptyLabel);
			emptyFrame.Content = emptyGrid;
			BindableLayout.SetEmptyView(productsLayout, emptyFrame);

			var productTemplate = new DataTemplate();
			var productTemplateLoader = new ProductTemplateLoader {
				parentValues = new object[] { productTemplate, productsLayout, resultsScrollView, contentGrid, rootGrid, this },
				root = this
			};
			((IDataTemplate)productTemplate).LoadTemplate = new Func<object>(productTemplateLoader.LoadDataTemplate);
			BindableLayout.SetItemTemplate(productsLayout, productTemplate);

			resultsScrollView.Content = productsLayout;
			contentGrid.Children.Add(resultsScrollView);
			rootGrid.Children.Add(contentGrid);

			var shoppingListToolbar = new ShoppingListToolbar();
			Grid.SetRow(shoppingListToolbar, 3);
			shoppingListToolbar.SetBinding(VisualElement.IsVisibleProperty, "ShowProductsView");
			rootGrid.Children.Add(shoppingListToolbar);

			var loadingIndicator = new FullscreenLoadingIndicator();
			Grid.SetRow(loadingIndicator, 1);
			Grid.SetRowSpan(loadingIndicator, 2);
			loadingIndicator.SetBinding(VisualElement.IsVisibleProperty, "IsBusy");
			rootGrid.Children.Add(loadingIndicator);

			var myLorredexMenu = new MyLorredexMenu();
			Grid.SetRow(myLorredexMenu, 1);
			Grid.SetRowSpan(myLorredexMenu, 3);
			myLorredexMenu.SetBinding(VisualElement.IsVisibleProperty, "IsMyLorredexMenuActive");
			rootGrid.Children.Add(myLorredexMenu);

			var mainMenu = new MainMenu();
			Grid.SetRow(mainMenu, 1);
			Grid.SetRowSpan(mainMenu, 3);
			mainMenu.SetBinding(VisualElement.IsVisibleProperty, "IsMenuActive");
			rootGrid.Children.Add(mainMenu);

			Content = rootGrid;
		}

		/// <summary>
		/// Looks in the page's own resources first, then falls back to the application dictionary,
		/// whose indexer throws if neither has the key.
		/// </summary>
		private object FindStaticResource(string key) {
			if (Resources != null && Resources.TryGetValue(key, out var value))
				return value;
			return Application.Current.Resources[key];
		}
	}
}
