/*
 * Builds in code the row layout for the activity list. Each row is a three-column grid holding an
 * icon, three stacked text lines, a pay button or an arrow on the right, a reference and date row,
 * and a divider. Every control binds to a property of the row's item. Styles, colors and
 * converters are looked up by key through FindResource.
 */
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.MyActivity
{
	public partial class MyActivityList : ContentView
	{
		/// <summary>
		/// Checks the view's own resources first and then the application's, so a local entry
		/// overrides a global one; returns null when neither has the key.
		/// </summary>
		private object FindResource (string key)
		{
			if (Resources != null && Resources.TryGetValue (key, out var value))
				return value;
			if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue (key, out value))
				return value;
			return null;
		}

		private DataTemplate CreateActivityItemTemplate ()
		{
			// The factory runs once for each row the list creates, so every row gets its own set
			// of controls.
			return new DataTemplate (() =>
			{
				var grid = new Grid { Padding = new Thickness (15, 20, 15, 0) };
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = new GridLength (1, GridUnitType.Star) });
				grid.ColumnDefinitions.Add (new ColumnDefinition { Width = GridLength.Auto });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				grid.RowDefinitions.Add (new RowDefinition { Height = GridLength.Auto });
				// The fixed 11-unit third row holds only the divider, which sits at its bottom.
				grid.RowDefinitions.Add (new RowDefinition { Height = new GridLength (11) });

				var icon = new SvgCachedImage
				{
					HeightRequest = 50,
					WidthRequest = 50,
					Margin = new Thickness (-15, 0, 10, 0),
					VerticalOptions = LayoutOptions.Start
				};
				icon.SetBinding (CachedImage.SourceProperty, "IconPath");
				grid.Children.Add (icon);

				var lines = new StackLayout
				{
					Spacing = 3,
					Margin = new Thickness (0, 0, 0, 8)
				};
				Grid.SetColumn (lines, 1);

				var line1 = new Label
				{
					Style = (Style)FindResource ("H3StrongBlue1"),
					Margin = new Thickness (0, 0, 0, 2)
				};
				line1.SetBinding (Label.TextProperty, "Line1");
				lines.Children.Add (line1);

				var line2 = new Label { Style = (Style)FindResource ("H4LorredexBlue1") };
				line2.SetBinding (Label.TextProperty, "Line2");
				lines.Children.Add (line2);

				var line3 = new Label
				{
					Style = (Style)FindResource ("H4"),
					TextColor = (Color)FindResource ("MidGreyText")
				};
				line3.SetBinding (Label.TextProperty, "Line3");
				lines.Children.Add (line3);
				grid.Children.Add (lines);

				var payButton = new Button
				{
					Style = (Style)FindResource ("PrimaryButton"),
					WidthRequest = 40,
					HeightRequest = 40,
					VerticalOptions = LayoutOptions.Start
				};
				// The pay button and the arrow share column 2; both take their visibility from
				// IsPayment, with the arrow's value passed through the "Toggle" converter.
				payButton.SetBinding (VisualElement.IsVisibleProperty, "IsPayment");
				payButton.SetBinding (Button.CommandProperty, "ButtonCommand");
				// The text comes from running Locale through the "Translator" converter with the
				// key as parameter, so it can change when Locale changes.
				payButton.SetBinding (Button.TextProperty, new Binding ("Locale",
					converter: (IValueConverter)FindResource ("Translator"),
					converterParameter: "my_activity.my_activity.pay"));
				Grid.SetColumn (payButton, 2);
				grid.Children.Add (payButton);

				var arrow = new SvgCachedImage
				{
					Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter ().ConvertFromInvariantString ("resource://Lorredex.Consumer.Mobile.View.assets.icons.menu.menu_arrow_blue.svg"),
					HeightRequest = 30,
					VerticalOptions = LayoutOptions.Start,
					Margin = new Thickness (0, 5, 0, 0)
				};
				Grid.SetColumn (arrow, 2);
				arrow.SetBinding (VisualElement.IsVisibleProperty, new Binding ("IsPayment",
					converter: (IValueConverter)FindResource ("Toggle")));
				var arrowTap = new TapGestureRecognizer ();
				// "." binds the parameter to the row's item itself, so the command gets the tapped
				// item; the pay button binds no parameter.
				arrowTap.SetBinding (TapGestureRecognizer.CommandParameterProperty, ".");
				arrowTap.SetBinding (TapGestureRecognizer.CommandProperty, "ButtonCommand");
				arrow.GestureRecognizers.Add (arrowTap);
				grid.Children.Add (arrow);

				var reference = new Label
				{
					Style = (Style)FindResource ("H4"),
					HorizontalOptions = LayoutOptions.Start
				};
				Grid.SetRow (reference, 1);
				// Reference spans columns 0–1 and sits left; the timestamp spans all three and
				// sits right. Both share row 1.
				Grid.SetColumnSpan (reference, 2);
				reference.SetBinding (Label.TextProperty, "Reference");
				grid.Children.Add (reference);

				var timestamp = new Label
				{
					Style = (Style)FindResource ("H4"),
					HorizontalOptions = LayoutOptions.End
				};
				Grid.SetRow (timestamp, 1);
				Grid.SetColumnSpan (timestamp, 3);
				// "{0:d}" formats the value with the current culture's short date pattern.
				timestamp.SetBinding (Label.TextProperty, new Binding ("Timestamp", stringFormat: "{0:d}"));
				grid.Children.Add (timestamp);

				var divider = new BoxView
				{
					Style = (Style)FindResource ("Divider"),
					Margin = new Thickness (-15, 0),
					VerticalOptions = LayoutOptions.End
				};
				Grid.SetRow (divider, 2);
				Grid.SetColumnSpan (divider, 3);
				grid.Children.Add (divider);

				return grid;
			});
		}
	}
}
