/*
 * Builds a scrollable panel in code: a header whose back and close icons both hide the view, then
 * sections of icon rows whose text follows the Locale of the BindingContext through the
 * "Translator" converter.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive.Specification
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SpecificationKey : ContentView
    {
        public SpecificationKey()
        {
			InitializeComponent();
        }

        private void InitializeComponent()
        {
			BackgroundColor = ColorOf("LorredexBlue3");

			Content = new ScrollView
			{
				Content = new StackLayout
				{
					Padding=30,
					Spacing=15,
					Children =
					{
						new Grid
						{
							ColumnSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage{
										HeightRequest = 26,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.panel.back_arrow_blue_70.svg"),
										GestureRecognizers = {
											CloseTap()
										}
									}, 0, 0
								},
								{
									TranslatedLabel("H2StrongWhite", "send_receive.send_receive.service_options.key"), 1, 0
								},
								{
									new SvgCachedImage{
										HeightRequest = 26,
										WidthRequest = 26,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.panel.close_blue_70.svg"),
										GestureRecognizers = {
											CloseTap()
										}
									}, 2, 0
								}
							}
						},
						new BoxView { BackgroundColor = ColorOf("White"), HeightRequest = 1 },

						TranslatedLabel("H3StrongWhite", "send_receive.send_receive.service_options.drop_off_collection_title"),

						new Grid
						{
							ColumnSpacing = 15,
							RowSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowDefinitions =
							{
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage
									{
										HeightRequest = 36,
										WidthRequest = 36,
										HorizontalOptions = LayoutOptions.Center,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.key_drop_off_white.svg")
									}, 0, 1, 0, 2
								},
								{
									TranslatedLabel("H4StrongWhite", "send_receive.send_receive.service_options.drop_off_name"), 1, 0
								},
								{
									TranslatedLabel("H5LightGrey", "send_receive.send_receive.service_options.drop_off_description"), 1, 1
								}
							}
						},

						new Grid
						{
							ColumnSpacing = 15,
							RowSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowDefinitions =
							{
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage
									{
										HeightRequest = 36,
										WidthRequest = 36,
										HorizontalOptions = LayoutOptions.Center,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.key_p_collection_white.svg")
									}, 0, 1, 0, 2
								},
								{
									TranslatedLabel("H4StrongWhite", "send_receive.send_receive.service_options.collection_name"), 1, 0
								},
								{
									TranslatedLabel("H5LightGrey", "send_receive.send_receive.service_options.collection_description"), 1, 1
								}
							}
						},
						new BoxView { BackgroundColor = ColorOf("White"), HeightRequest = 1 },

						TranslatedLabel("H3StrongWhite", "send_receive.send_receive.service_options.delivery_title"),

						new Grid
						{
							ColumnSpacing = 15,
							RowSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowDefinitions =
							{
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage
									{
										HeightRequest = 36,
										WidthRequest = 36,
										HorizontalOptions = LayoutOptions.Center,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.key_one_delivery_white.svg")
									}, 0, 1, 0, 2
								},
								{
									TranslatedLabel("H4StrongWhite", "send_receive.send_receive.service_options.delivery_attempt"), 1, 0
								},
								{
									TranslatedLabel("H5LightGrey", "send_receive.send_receive.service_options.collect_from_depot"), 1, 1
								}
							}
						},

						new Grid
						{
							ColumnSpacing = 15,
							RowSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowDefinitions =
							{
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage
									{
										HeightRequest = 36,
										WidthRequest = 36,
										HorizontalOptions = LayoutOptions.Center,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.key_guaranteed_delivery_white.svg")
									}, 0, 1, 0, 2
								},
								{
									TranslatedLabel("H4StrongWhite", "send_receive.send_receive.service_options.guaranteed_delivery"), 1, 0
								},
								{
									TranslatedLabel("H5LightGrey", "send_receive.send_receive.service_options.unlimited_attempts_collection"), 1, 1
								}
							}
						},
						new BoxView { BackgroundColor = ColorOf("White"), HeightRequest = 1 },

						TranslatedLabel("H3StrongWhite", "send_receive.send_receive.service_options.track_title"),

						new Grid
						{
							ColumnSpacing = 15,
							RowSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowDefinitions =
							{
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage
									{
										HeightRequest = 36,
										WidthRequest = 36,
										HorizontalOptions = LayoutOptions.Center,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.key_track_trace_white.svg")
									}, 0, 1, 0, 2
								},
								{
									TranslatedLabel("H4StrongWhite", "send_receive.send_receive.service_options.track_trace"), 1, 0
								},
								{
									TranslatedLabel("H5LightGrey", "send_receive.send_receive.service_options.track_trace_description"), 1, 1
								}
							}
						},

						new Grid
						{
							ColumnSpacing = 15,
							RowSpacing = 0,
							ColumnDefinitions =
							{
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Auto) },
								new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) }
							},
							RowDefinitions =
							{
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) },
								new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) }
							},
							Children =
							{
								{
									new SvgCachedImage
									{
										HeightRequest = 36,
										WidthRequest = 36,
										HorizontalOptions = LayoutOptions.Center,
										VerticalOptions = LayoutOptions.Start,
										Source = Icon("resource://Lorredex.Consumer.Mobile.View.assets.icons.find_prices.key_signature_delivery_white.svg")
									}, 0, 1, 0, 2
								},
								{
									TranslatedLabel("H4StrongWhite", "send_receive.send_receive.service_options.signature_on_receipt"), 1, 0
								},
								{
									TranslatedLabel("H5LightGrey", "send_receive.send_receive.service_options.signature_on_receipt_description"), 1, 1
								}
							}
						}
					}
				}
			};

        }

		private static Color ColorOf(string key)
		{
			// The cast throws when the key is absent from the application resources or holds
			// another type.
			return (Color)Application.Current.Resources[key];
		}

		private static Style StyleOf(string key)
		{
			return (Style)Application.Current.Resources[key];
		}

		private static Label TranslatedLabel(string styleKey, string textKey)
		{
			Label label = new Label { Style = StyleOf(styleKey) };
			// The converter gets the Locale value with textKey as its parameter, so the text
			// updates whenever Locale changes.
			label.SetBinding(Label.TextProperty, new Binding("Locale", converter: (IValueConverter)Application.Current.Resources["Translator"], converterParameter: textKey));
			return label;
		}

		private static ImageSource Icon(string source)
		{
			return (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString(source);
		}

		private TapGestureRecognizer CloseTap()
		{
			TapGestureRecognizer tap = new TapGestureRecognizer();
			tap.Tapped += Close;
			return tap;
		}

		/// <summary>
		/// The pages open the key by making it visible, so closing hides it again.
		/// </summary>
		private void Close(object sender, System.EventArgs e)
		{
			IsVisible = false;
		}

    }
}
