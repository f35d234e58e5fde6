/*
 * Builds, in code, the row view for an invoice list, binding each row's controls to the item's
 * InvoiceNo, Amount, IsPaid, LorredexId and InvoiceDateTime. A tap on a row sends that item as the
 * parameter to the ViewCommand on the page's binding context. The binding reaches the page through
 * PageRoot, because inside a row the binding context is the item itself. IsPaid drives the row
 * background, the arrow image and the pay button. LoadDataTemplate creates new controls on every
 * call, so no two rows share a view.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.PaymentsReceipts
{
    public partial class PaymentsReceiptsPage : ContentPage
    {
        public PaymentsReceiptsPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Returns a new Grid per call, laid out as two columns (star, then auto) and three rows
        /// (auto, auto, fixed 11). Every resource key used below is read with the
        /// ResourceDictionary indexer, which throws if the key is absent from
        /// Application.Current.Resources.
        /// </summary>
        private object LoadDataTemplate()
        {
            var grid = new Grid
            {
                Padding = new OnIdiom<Thickness>
                {
                    Tablet = new Thickness(30, 20, 30, 0),
                    Default = new Thickness(15, 20, 15, 0)
                },
                Style = new Style(typeof(Grid))
                {
                    Triggers =
                                {
                                    new DataTrigger(typeof(Grid))
                                    {
                                        // The trigger matches only when IsPaid is false, so only
                                        // unpaid rows get the White background. Paid rows keep
                                        // whatever background the Grid has otherwise.
                                        Value = "false",
                                        Binding = new Binding("IsPaid"),
                                        Setters =
                                        {
                                            new Setter
                                            {
                                                Property = BackgroundColorProperty,
                                                Value = Application.Current.Resources["White"]
                                            },
                                        }
                                    }
                                }
                },
            };

            var gridTapGestureRecognizer = new TapGestureRecognizer();
            // The command is read from PageRoot's BindingContext rather than the row's, while the
            // parameter binding "." passes the row item itself, so a single page-level command
            // serves every row.
            gridTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = PageRoot, Path = "BindingContext.ViewCommand" });
            gridTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            grid.GestureRecognizers.Add(gridTapGestureRecognizer);

            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("*") });
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") });
            grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") });
            grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("auto") });
            // The fixed 11-unit third row holds only the divider.
            grid.RowDefinitions.Add(new RowDefinition { Height = (GridLength)new GridLengthTypeConverter().ConvertFromInvariantString("11") });

            // InputTransparent lets taps on this column fall through to the grid's tap recognizer
            // instead of being absorbed by the labels.
            var invoiceStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                Spacing = 3,
                Margin = new Thickness(0, 0, 0, 8),
                InputTransparent = true
            };
            Grid.SetColumn(invoiceStackLayout, 0);

            var invoiceNoLabel = new Label
            {
                Style = (Style)Application.Current.Resources["H4LorredexBlue1"],
                Margin = new Thickness(0, 0, 0, 2)
            };
            invoiceNoLabel.SetBinding(Label.TextProperty, "InvoiceNo");
            invoiceStackLayout.Children.Add(invoiceNoLabel);

            var amountLabel = new Label
            {
                Style = (Style)Application.Current.Resources["H4LorredexBlue1"]
            };
            // The Decimal converter runs first with parameter "true", and its result is then
            // placed into "Kr. {0}". For example, a converted value of 12,50 displays as "Kr.
            // 12,50".
            amountLabel.SetBinding(Label.TextProperty,
                new Binding
                {
                    StringFormat = "Kr. {0}",
                    Path = "Amount",
                    Converter = (IValueConverter)Application.Current.Resources["Decimal"],
                    ConverterParameter = "true"
                });
            invoiceStackLayout.Children.Add(amountLabel);
            grid.Children.Add(invoiceStackLayout);

            var actionsStackLayout = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Spacing = 20,
                InputTransparent = true
            };
            Grid.SetColumn(actionsStackLayout, 1);

            var arrowImage = new SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter()
                    .ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.menu.menu_arrow_blue.svg"),
                HeightRequest = 30,
                VerticalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, 5, 0, 0)
            };
            Grid.SetColumn(arrowImage, 2);
            // The arrow is visible when IsPaid is true, which puts it in the opposite case from
            // the white unpaid background.
            arrowImage.SetBinding(IsVisibleProperty, "IsPaid");

            var arrowTapGestureRecognizer = new TapGestureRecognizer();
            arrowTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandParameterProperty, new Binding("."));
            arrowTapGestureRecognizer.SetBinding(TapGestureRecognizer.CommandProperty, new Binding { Source = PageRoot, Path = "BindingContext.ViewCommand" });
            arrowImage.GestureRecognizers.Add(arrowTapGestureRecognizer);
            actionsStackLayout.Children.Add(arrowImage);

            var payButton = new Button
            {
                Style = (Style)Application.Current.Resources["PrimaryButton"]
            };
            // Visibility comes from IsPaid passed through the Toggle converter, so the button and
            // the arrow share one source flag.
            payButton.SetBinding(IsVisibleProperty, new Binding { Path = "IsPaid", Converter = (IValueConverter)Application.Current.Resources["Toggle"] });
            // Because the path is Locale with the Translator converter, the text is looked up by
            // the key payments_receipts.pay. It is looked up again whenever the page's Locale
            // raises a change.
            payButton.SetBinding(Button.TextProperty, new Binding { Source = PageRoot, Path = "BindingContext.Locale", Converter = (IValueConverter)Application.Current.Resources["Translator"], ConverterParameter = "payments_receipts.pay" });
            Grid.SetColumn(payButton, 2);
            payButton.WidthRequest = 40;
            payButton.HeightRequest = 40;
            payButton.VerticalOptions = LayoutOptions.Start;
            actionsStackLayout.Children.Add(payButton);
            grid.Children.Add(actionsStackLayout);

            var idLabel = new Label
            {
                Style = (Style)Application.Current.Resources["H4"]
            };
            Grid.SetRow(idLabel, 1);
            // Row 1 is shared with the date label: this label starts at column 0 and is
            // left-aligned.
            Grid.SetColumnSpan(idLabel, 1);
            idLabel.HorizontalOptions = LayoutOptions.Start;
            idLabel.SetBinding(Label.TextProperty, "LorredexId");
            idLabel.InputTransparent = true;
            grid.Children.Add(idLabel);

            var dateLabel = new Label
            {
                Style = (Style)Application.Current.Resources["H4"]
            };
            Grid.SetRow(dateLabel, 1);
            // Spanning both columns and aligning to End puts the date at the row's right edge,
            // under the actions column. "{0:d}" renders it as a short date in the current culture.
            Grid.SetColumnSpan(dateLabel, 2);
            dateLabel.HorizontalOptions = LayoutOptions.End;
            dateLabel.SetBinding(Label.TextProperty, "InvoiceDateTime", stringFormat: "{0:d}");
            dateLabel.InputTransparent = true;
            grid.Children.Add(dateLabel);

            var divider = new BoxView
            {
                Style = (Style)Application.Current.Resources["Divider"],
                Margin = new OnIdiom<Thickness>
                {
                    Tablet = new Thickness(-30, 0),
                    Default = new Thickness(-15, 0)
                },
                VerticalOptions = LayoutOptions.End
            };
            Grid.SetRow(divider, 2);
            Grid.SetColumnSpan(divider, 2);
            grid.Children.Add(divider);

            return grid;
        }
    }
}
