/*
 * Builds, in code, the visual tree for one postage-code item. It returns a grid in which an
 * envelope image, a title-and-index label, a code label and a stack of size and weight details sit
 * on top of each other. Text and visibility come from bindings on the item's binding context.
 * Styles and converters come from FindResource, which searches parentValues before the
 * application's resources.
 */
namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Payment
{
	using global::System.Collections.Generic;
	using global::FFImageLoading.Svg.Forms;
	using global::Xamarin.Forms;

	public partial class BuyPostageConfirmation : global::Xamarin.Forms.ContentView
	{
		private sealed partial class PostageCodeTemplate
		{
			/// <summary>
			/// Searched in order by FindResource, and the first element holding the key wins.
			/// Entries that are not VisualElements are skipped, and a null array goes straight to
			/// the application's resources.
			/// </summary>
			internal object[] parentValues;
			internal BuyPostageConfirmation root;

			internal object LoadDataTemplate()
			{
				// On tablets the card is centred at a fixed 280 width. Elsewhere -1 leaves the
				// width unrequested, so the card fills its container.
				var isTablet = Device.Idiom == TargetIdiom.Tablet;

				var grid = new Grid
				{
					Padding = new Thickness(10),
					HorizontalOptions = isTablet ? LayoutOptions.Center : LayoutOptions.Fill,
					WidthRequest = isTablet ? 280 : -1
				};
				// Every child is added without a row or column, so all of them land in row 0 (150
				// high) and overlap. Their alignment options place them: the title at top-left,
				// the code at top-right and the details at bottom-left. Row 1 holds no child.
				grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(150) });
				grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

				var envelopeImage = new SvgCachedImage
				{
					Source = (ImageSource)new global::FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.confirmations.1_envelope.svg"),
					HorizontalOptions = LayoutOptions.FillAndExpand,
					VerticalOptions = LayoutOptions.FillAndExpand
				};
				grid.Children.Add(envelopeImage);

				var postageCodeTitle = new Span();
				// The Translator converter receives the localisation key as its parameter and the
				// Locale value as its input. The key, not the bound property, selects the text.
				postageCodeTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: "send_receive.send_receive.confirmation.postage_code"));
				var indexSpan = new Span();
				indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));
				var indexText = new FormattedString();
				indexText.Spans.Add(postageCodeTitle);
				// A literal space span joins the translated title to the Index value, for example
				// title, then " ", then 3.
				indexText.Spans.Add(new Span { Text = " " });
				indexText.Spans.Add(indexSpan);

				var indexLabel = new Label
				{
					Style = (Style)FindResource("H3Charcoal"),
					Padding = new Thickness(10),
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.Start,
					FormattedText = indexText
				};
				grid.Children.Add(indexLabel);

				var codeLabel = new Label
				{
					Style = (Style)FindResource("H3StrongBlue1"),
					HorizontalOptions = LayoutOptions.End,
					VerticalOptions = LayoutOptions.Start,
					Padding = new Thickness(10)
				};
				// Styled differently from the title label and end-aligned, so the code sits
				// opposite it in the same row.
				codeLabel.SetBinding(Label.TextProperty, new Binding("Code"));
				grid.Children.Add(codeLabel);

				var detailsLayout = new StackLayout
				{
					HorizontalOptions = LayoutOptions.Start,
					VerticalOptions = LayoutOptions.End,
					Padding = new Thickness(10),
					Spacing = 0
				};

				var sizeLabel = new Label
				{
					Style = (Style)FindResource("H4Charcoal")
				};
				sizeLabel.SetBinding(Label.TextProperty, new Binding("SizeDescription"));
				detailsLayout.Children.Add(sizeLabel);

				var maxWeightTitle = new Span { FontFamily = "ExoSemiBold" };
				maxWeightTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: "send_receive.send_receive.confirmation.max_weight"));
				var maxWeightSpan = new Span();
				maxWeightSpan.SetBinding(Span.TextProperty, new Binding("MaxWeight"));
				var weightUnitSpan = new Span();
				weightUnitSpan.SetBinding(Span.TextProperty, new Binding("WeightUnit"));
				var maxWeightText = new FormattedString();
				maxWeightText.Spans.Add(maxWeightTitle);
				maxWeightText.Spans.Add(new Span { Text = " " });
				maxWeightText.Spans.Add(maxWeightSpan);
				// No separator is added between these two spans, so a MaxWeight of 2 with a
				// WeightUnit of "kg" renders as "2kg".
				maxWeightText.Spans.Add(weightUnitSpan);

				var maxWeightLabel = new Label
				{
					Style = (Style)FindResource("H4Charcoal"),
					FormattedText = maxWeightText
				};
				// Bound directly to HasMaxWeight, so this line shows only when that flag is true.
				maxWeightLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasMaxWeight"));
				detailsLayout.Children.Add(maxWeightLabel);

				var weightTitle = new Span { FontFamily = "ExoSemiBold" };
				weightTitle.SetBinding(Span.TextProperty, new Binding("Locale", converter: (IValueConverter)FindResource("Translator"), converterParameter: "send_receive.send_receive.confirmation.max_weight"));
				var weightDescriptionSpan = new Span();
				weightDescriptionSpan.SetBinding(Span.TextProperty, new Binding("WeightDescription"));
				var weightText = new FormattedString();
				weightText.Spans.Add(weightTitle);
				weightText.Spans.Add(new Span { Text = " " });
				weightText.Spans.Add(weightDescriptionSpan);

				var weightLabel = new Label
				{
					Style = (Style)FindResource("H4Charcoal"),
					FormattedText = weightText
				};
				// Uses the same HasMaxWeight flag as the label above, but passed through the
				// Toggle converter.
				weightLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("HasMaxWeight", converter: (IValueConverter)FindResource("Toggle")));
				detailsLayout.Children.Add(weightLabel);

				grid.Children.Add(detailsLayout);
				return grid;
			}

			private object FindResource(string key)
			{
				if (parentValues != null)
				{
					foreach (var parent in parentValues)
					{
						// Only elements hold resources; reading Resources gives an element that has
						// none an empty dictionary.
						if (parent is VisualElement element && element.Resources.TryGetValue(key, out var resource))
							return resource;
					}
				}

				// Application.Current can be null, and then only parentValues are consulted. A key
				// found nowhere throws, so a missing style or converter stops the template from
				// being built instead of leaving a label unstyled.
				if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out var applicationResource))
					return applicationResource;

				throw new KeyNotFoundException($"StaticResource not found for key {key}");
			}
		}
	}
}
