/*
 * Builds in code the layout for one item of the send/receive specification: a five-row grid with a
 * title, a measure button, three whole-number dimension fields in centimetres and a section that
 * can swap them for a volume field. CreateItemView lays out the grid and calls AddDimensionRow
 * once for each dimension. Both look up styles and converters through GetResource, which tries the
 * view's own resources before the application's. Most bindings read the item's binding context;
 * the title visibility instead reads the enclosing SendReceiveSpecification's context through an
 * ancestor binding source.
 */
using FFImageLoading.Forms;
using Lorredex.Consumer.Mobile.ViewModel;
using System;
using System.ComponentModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.View.Controls.Form;
namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    public partial class SendReceiveSpecification : ContentView, INotifyPropertyChanged
    {
        /// <summary>
        /// Local resources win over application-wide ones with the same key, so the view can
        /// override a shared style or converter.
        /// </summary>
        private object GetResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // The dictionary indexer is used here rather than TryGetValue, so a key found in
            // neither dictionary fails here instead of returning null.
            return Application.Current.Resources[key];
        }

        /// <summary>
        /// Binds to the context's Locale property and lets the Translator converter look up the key
        /// as its parameter, so the text is recomputed whenever Locale reports a change;
        /// stringFormat is applied to the translated result.
        /// </summary>
        private Binding TranslatedBinding(string key, string stringFormat = null)
        {
            return new Binding("Locale", converter: (IValueConverter)GetResource("Translator"), converterParameter: key, stringFormat: stringFormat);
        }

        /// <summary>
        /// Walks up the visual tree to the nearest SendReceiveSpecification, so a binding can read
        /// that view's BindingContext instead of the item's own.
        /// </summary>
        private RelativeBindingSource SpecificationSource()
        {
            return new RelativeBindingSource(RelativeBindingSourceMode.FindAncestor, typeof(SendReceiveSpecification));
        }

        /// <summary>
        /// Builds the view of a single item: its dimensions or, when they are unknown, its volume.
        /// </summary>
        private Grid CreateItemView()
        {
            // Star widths are relative: a tablet gets 3:6:3 and a phone 2:4, with the third column
            // set to zero width so that content ends at column 1.
            var itemGrid = new Grid { RowSpacing = 20d };
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Device.Idiom == TargetIdiom.Tablet ? new GridLength(3, GridUnitType.Star) : new GridLength(2, GridUnitType.Star)
            });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Device.Idiom == TargetIdiom.Tablet ? new GridLength(6, GridUnitType.Star) : new GridLength(4, GridUnitType.Star)
            });
            itemGrid.ColumnDefinitions.Add(new ColumnDefinition
            {
                Width = Device.Idiom == TargetIdiom.Tablet ? new GridLength(3, GridUnitType.Star) : new GridLength(0)
            });
            // Row 0 holds the title and measure button, rows 1 to 3 the length, width and height
            // rows, and row 4 the unknown-dimensions section.
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            itemGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var itemTitle = new Label { Style = (Style)GetResource("H3StrongBlue3") };
            // The quantity flag lives on the enclosing view's context, not on the item, which is
            // why the ancestor source is needed; the Toggle converter is applied to it here but
            // not in the total title's binding below.
            itemTitle.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsUnknownQuantity", converter: (IValueConverter)GetResource("Toggle"), source: SpecificationSource()));
            var itemText = new FormattedString();
            var itemSpan = new Span();
            itemSpan.SetBinding(Span.TextProperty, TranslatedBinding("send_receive.send_receive.step_two.item"));
            itemText.Spans.Add(itemSpan);
            itemText.Spans.Add(new Span { Text = " " });
            // The index span binds with no explicit source, so it takes the item's Index; the
            // title reads as the translated word, a space, then that number.
            var indexSpan = new Span();
            indexSpan.SetBinding(Span.TextProperty, new Binding("Index"));
            itemText.Spans.Add(indexSpan);
            itemTitle.FormattedText = itemText;
            itemGrid.Children.Add(itemTitle);

            var totalTitle = new Label { Style = (Style)GetResource("H3StrongBlue3") };
            totalTitle.SetBinding(Label.TextProperty, TranslatedBinding("send_receive.send_receive.step_two.total"));
            // The total title shares cell (0, 0) with the item title, but it spans two columns so
            // longer text is not squeezed into the narrow first column.
            Grid.SetColumnSpan(totalTitle, 2);
            totalTitle.SetBinding(VisualElement.IsVisibleProperty, new Binding("BindingContext.IsUnknownQuantity", source: SpecificationSource()));
            itemGrid.Children.Add(totalTitle);

            // Starts the AR measurement of this item; its result fills length, width and height.
            var measureButton = new Button { Style = (Style)GetResource("SecondaryButton"), HorizontalOptions = LayoutOptions.End };
            measureButton.SetBinding(Button.TextProperty, TranslatedBinding("send_receive.send_receive.step_two.measure"));
            measureButton.SetBinding(Button.CommandProperty, new Binding("ARMeasurementCommand"));
            Grid.SetColumn(measureButton, 1);
            itemGrid.Children.Add(measureButton);

            AddDimensionRow(itemGrid, 1, "send_receive.send_receive.step_two.length", "Length", "Length");
            AddDimensionRow(itemGrid, 2, "send_receive.send_receive.step_two.width", "Width", "Width");
            AddDimensionRow(itemGrid, 3, "send_receive.send_receive.step_two.height", "Height", "Height");

            var unknownSection = new StackLayout { Spacing = 20d };
            // The section spans columns 0 and 1 only, so on tablets the wide third column stays
            // empty beside it.
            Grid.SetRow(unknownSection, 4);
            Grid.SetColumnSpan(unknownSection, 2);

            var radioHolder = new Grid();
            var dimensionsRadio = new RadioButton { StyleId = "DimensionsRadio" };
            dimensionsRadio.SetBinding(RadioButton.IsCheckedProperty, new Binding("IsUnknownDimensions"));
            dimensionsRadio.SetBinding(RadioButton.ContentProperty, TranslatedBinding("send_receive.send_receive.step_two.dont_know"));
            radioHolder.Children.Add(dimensionsRadio);
            // The BoxView sits in the same grid cell as the radio and is added after it, so it is
            // drawn on top and takes taps; it is visible only while IsUnknownDimensions is true.
            var radioCover = new BoxView();
            radioCover.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsUnknownDimensions"));
            // The radio itself is passed as CommandParameter, so DimensionsRadio_Tapped gets the
            // covered radio when the cover is tapped.
            var radioTap = new TapGestureRecognizer { CommandParameter = dimensionsRadio };
            radioTap.Tapped += DimensionsRadio_Tapped;
            radioCover.GestureRecognizers.Add(radioTap);
            radioHolder.Children.Add(radioCover);
            unknownSection.Children.Add(radioHolder);

            // The trigger compares IsUnknownDimensions with the string "False"; on a match it
            // hides the volume grid and sets its height request to 0.
            var hiddenWhenDimensionsKnown = new DataTrigger(typeof(Grid))
            {
                Binding = new Binding("IsUnknownDimensions"),
                Value = "False"
            };
            hiddenWhenDimensionsKnown.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
            // Setting a zero height request as well as hiding the grid keeps it from reserving
            // space in the StackLayout.
            hiddenWhenDimensionsKnown.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 0d });
            var volumeStyle = new Style(typeof(Grid));
            volumeStyle.Triggers.Add(hiddenWhenDimensionsKnown);

            var volumeGrid = new Grid { Style = volumeStyle };
            volumeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
            volumeGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(4, GridUnitType.Star) });

            var volumeTitle = new Label { Style = (Style)GetResource("FormFieldTitle") };
            volumeTitle.SetBinding(Label.TextProperty, TranslatedBinding("send_receive.send_receive.step_two.volume"));
            volumeGrid.Children.Add(volumeTitle);

            // Same two-column shape as a dimension editor: the field takes the rest of the width
            // and a fixed 40-unit column holds the unit.
            var volumeEditor = new Grid { ColumnSpacing = 0d };
            Grid.SetColumn(volumeEditor, 1);
            volumeEditor.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            volumeEditor.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var volumeText = new EditText();
            volumeText.SetValue(EditText.LabelProperty, "Volume");
            // Volume uses the Decimal converter, whereas length, width and height use Integer, so
            // volume may hold a fractional value.
            volumeText.SetBinding(EditText.TextProperty, new Binding("Volume", converter: (IValueConverter)GetResource("Decimal")));
            volumeText.SetValue(EditText.SelectOnFocusProperty, true);
            volumeText.SetValue(EditText.KeyboardProperty, Keyboard.Numeric);
            // AboveZeroValidation drives IsValid from the bound value, with "True" passed as its
            // parameter in the same way as for the dimension fields.
            volumeText.SetBinding(EditText.IsValidProperty, new Binding("Volume", converter: (IValueConverter)GetResource("AboveZeroValidation"), converterParameter: "True"));
            volumeEditor.Children.Add(volumeText);

            var volumeUnitButton = new Button { Style = (Style)GetResource("ActiveToggleButton") };
            Grid.SetColumn(volumeUnitButton, 1);
            volumeEditor.Children.Add(volumeUnitButton);

            // This label pair is placed in column 1 after the button, so it is drawn over the
            // textless unit button and shows "m" followed by a smaller "3".
            var volumeUnit = new StackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0d
            };
            Grid.SetColumn(volumeUnit, 1);
            volumeUnit.Children.Add(new Label { Text = "m", Style = (Style)GetResource("BodyWhite") });
            // The "10px" resource is unboxed straight to double, so it has to be stored as a
            // double and not as another numeric type.
            volumeUnit.Children.Add(new Label { Text = "3", Style = (Style)GetResource("BodyWhite"), FontSize = (double)GetResource("10px") });
            volumeEditor.Children.Add(volumeUnit);

            volumeGrid.Children.Add(volumeEditor);
            unknownSection.Children.Add(volumeGrid);
            itemGrid.Children.Add(unknownSection);

            return itemGrid;
        }

        /// <summary>
        /// Fills one row of itemGrid with a title in column 0 and an editor in column 1; label and
        /// path name the field, and the same path feeds both the text and the validity bindings.
        /// </summary>
        private void AddDimensionRow(Grid itemGrid, int row, string titleKey, string label, string path)
        {
            var title = new Label { Style = (Style)GetResource("FormFieldTitle") };
            Grid.SetRow(title, row);
            // The format "{0}*" appends an asterisk to the translated title, so "Length" becomes
            // "Length*".
            title.SetBinding(Label.TextProperty, TranslatedBinding(titleKey, "{0}*"));
            itemGrid.Children.Add(title);

            var editor = new Grid { ColumnSpacing = 0d };
            Grid.SetRow(editor, row);
            Grid.SetColumn(editor, 1);
            editor.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            editor.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(40) });

            var editText = new EditText();
            editText.SetValue(EditText.LabelProperty, label);
            editText.SetBinding(EditText.TextProperty, new Binding(path, converter: (IValueConverter)GetResource("Integer")));
            editText.SetValue(EditText.SelectOnFocusProperty, true);
            editText.SetValue(EditText.KeyboardProperty, Keyboard.Numeric);
            // The "0" placeholder shows when the field is empty, which is not the same as holding
            // 0; 0 is still passed to the above-zero check.
            editText.SetValue(EditText.PlaceholderProperty, "0");
            editText.SetBinding(EditText.IsValidProperty, new Binding(path, converter: (IValueConverter)GetResource("AboveZeroValidation"), converterParameter: "True"));
            // The Toggle converter maps IsUnknownDimensions to IsEnabled, tying whether the three
            // dimension fields can be edited to the "don't know" radio.
            editText.SetBinding(VisualElement.IsEnabledProperty, new Binding("IsUnknownDimensions", converter: (IValueConverter)GetResource("Toggle")));
            // AllowedCharacters comes from a shared resource, so the characters a user may type
            // are defined in one place.
            editText.AllowedCharacters = (string)GetResource("IntegerCharacters");
            editor.Children.Add(editText);

            // Uses the same toggle-button style as the volume unit but carries the fixed text "cm"
            // and has no command set.
            var unitButton = new Button { Style = (Style)GetResource("ActiveToggleButton"), Text = "cm" };
            Grid.SetColumn(unitButton, 1);
            editor.Children.Add(unitButton);

            itemGrid.Children.Add(editor);
        }
    }
}
