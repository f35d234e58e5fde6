/*
 * Builds, in code, the item template for the page's PostageCodesLayout bindable layout, so each
 * postage code item is shown as its own grid. The constructor registers a DataTemplate whose
 * factory creates a fresh PostageCodeTemplate per item and returns the grid it builds. Resources
 * are looked up on the layout, then on the page, then on the application. Item labels bind to the
 * item's properties. Translated text binds to the Locale on the binding context of the element
 * named PageRoot, with the key passed as the converter parameter.
 */
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Screens.Orders.MyOrders
{
    public partial class OrderDetailPage : ContentPage
    {
        public OrderDetailPage()
        {
            InitializeComponent();
            // The factory runs once per item, so no controls are shared between items. The array
            // order (layout, then page) is the search order used by FindResource and
            // FindReference, so a key defined on the layout wins over the page's.
            var postageCodeTemplate = new DataTemplate(() => new PostageCodeTemplate { parentValues = new object[] { PostageCodesLayout, this } }.LoadDataTemplate());
            // This must follow InitializeComponent, which is what gives PostageCodesLayout its
            // value.
            BindableLayout.SetItemTemplate(PostageCodesLayout, postageCodeTemplate);
        }

        private sealed partial class PostageCodeTemplate
        {
            /// <summary>
            /// The elements to search, in priority order; they are set by the factory before
            /// LoadDataTemplate is called.
            /// </summary>
            internal object[] parentValues;

            internal object LoadDataTemplate()
            {
                // Every translated text below uses this object as its binding source.
                object pageRoot = FindReference("PageRoot");
                IValueConverter translator = (IValueConverter)FindResource("Translator");
                IValueConverter toggle = (IValueConverter)FindResource("Toggle");
                Style h4StrongCharcoal = (Style)FindResource("H4StrongCharcoal");
                Style h1Strong = (Style)FindResource("H1Strong");
                Style divider = (Style)FindResource("Divider");
                // The cast throws if this resource is not stored as a double.
                double largeFontSize = (double)FindResource("22px");
                // This flag picks between two arrangements. Phones get three rows: code and
                // expiry/status, then dividers, then size and weight. Tablets put everything in
                // row 0, with size and weight moved to columns 2 and 3.
                bool isTablet = Device.Idiom == TargetIdiom.Tablet;

                // No ColumnDefinitions are added, so the grid takes its columns from the column
                // indexes set on the children.
                Grid grid = new Grid
                {
                    BackgroundColor = (Color)FindResource("PaleGrey"),
                    Padding = new Thickness(15d, 15d, 15d, 25d),
                    ColumnSpacing = 15d,
                    RowSpacing = isTablet ? 0d : 15d
                };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                // This one-unit row holds the divider lines on phones.
                grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1d) });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                StackLayout codeLayout = new StackLayout();

                Label postageCodeLabel = new Label { Style = h4StrongCharcoal };
                FormattedString postageCodeText = new FormattedString();
                postageCodeText.Spans.Add(CreateTranslatedSpan(pageRoot, translator, "my_orders.detail.postage_code"));
                postageCodeText.Spans.Add(new Span { Text = " " });
                Span indexSpan = new Span();
                // Binds to the item's Index, giving text such as the translated label, a space,
                // then "3".
                indexSpan.SetBinding(Span.TextProperty, "Index");
                postageCodeText.Spans.Add(indexSpan);
                postageCodeLabel.FormattedText = postageCodeText;
                codeLayout.Children.Add(postageCodeLabel);

                Label availableCodeLabel = new Label { Style = h1Strong, FontSize = largeFontSize };
                availableCodeLabel.SetBinding(Label.TextProperty, "Code");
                availableCodeLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAvailable");
                codeLayout.Children.Add(availableCodeLabel);

                Label unavailableCodeLabel = new Label { Style = h1Strong, FontSize = largeFontSize };
                unavailableCodeLabel.SetBinding(Label.TextProperty, "Code");
                // Paired with the label above: the same Code text, but visibility comes from
                // IsAvailable through the Toggle converter, and the text is greyed.
                unavailableCodeLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsAvailable", converter: toggle));
                unavailableCodeLabel.TextColor = (Color)FindResource("MidGreyText");
                codeLayout.Children.Add(unavailableCodeLabel);

                grid.Children.Add(codeLayout);

                // Expiry and status share column 1 of row 0. Aligning this one to the top and the
                // status labels to the bottom keeps them apart in the same cell.
                Label expiryLabel = new Label { Style = h4StrongCharcoal, VerticalTextAlignment = TextAlignment.Start };
                Grid.SetColumn(expiryLabel, 1);
                FormattedString expiryText = new FormattedString();
                expiryText.Spans.Add(CreateTranslatedSpan(pageRoot, translator, "my_orders.detail.expiry"));
                expiryText.Spans.Add(new Span { Text = " " });
                Span expiryDateSpan = new Span();
                // "{0:d}" formats the date with the current culture's short date pattern.
                expiryDateSpan.SetBinding(Span.TextProperty, new Binding("ExpiryDate", stringFormat: "{0:d}"));
                expiryText.Spans.Add(expiryDateSpan);
                expiryLabel.FormattedText = expiryText;
                grid.Children.Add(expiryLabel);

                Label usedLabel = new Label { Style = h4StrongCharcoal, VerticalTextAlignment = TextAlignment.End };
                Grid.SetColumn(usedLabel, 1);
                // Status has two labels: this one is visible from IsCompleted directly, the next
                // one through Toggle. Each carries a fixed translated text.
                usedLabel.SetBinding(VisualElement.IsVisibleProperty, "IsCompleted");
                FormattedString usedText = new FormattedString();
                usedText.Spans.Add(CreateTranslatedSpan(pageRoot, translator, "my_orders.detail.status"));
                usedText.Spans.Add(new Span { Text = ": " });
                usedText.Spans.Add(CreateTranslatedSpan(pageRoot, translator, "my_orders.detail.used"));
                usedLabel.FormattedText = usedText;
                grid.Children.Add(usedLabel);

                Label unusedLabel = new Label { Style = h4StrongCharcoal, VerticalTextAlignment = TextAlignment.End };
                Grid.SetColumn(unusedLabel, 1);
                unusedLabel.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsCompleted", converter: toggle));
                FormattedString unusedText = new FormattedString();
                unusedText.Spans.Add(CreateTranslatedSpan(pageRoot, translator, "my_orders.detail.status"));
                unusedText.Spans.Add(new Span { Text = ": " });
                unusedText.Spans.Add(CreateTranslatedSpan(pageRoot, translator, "my_orders.detail.unused"));
                unusedLabel.FormattedText = unusedText;
                grid.Children.Add(unusedLabel);

                BoxView leftDivider = new BoxView { Style = divider };
                // On tablets the dividers sit in row 0 and are hidden. Row 1 still exists at one
                // unit high, and RowSpacing is 0 there, so it adds almost no gap.
                Grid.SetRow(leftDivider, isTablet ? 0 : 1);
                leftDivider.IsVisible = !isTablet;
                Grid.SetColumn(leftDivider, 0);
                grid.Children.Add(leftDivider);

                BoxView rightDivider = new BoxView { Style = divider };
                Grid.SetRow(rightDivider, isTablet ? 0 : 1);
                rightDivider.IsVisible = !isTablet;
                Grid.SetColumn(rightDivider, 1);
                grid.Children.Add(rightDivider);

                StackLayout sizeLayout = new StackLayout();
                // Phone places this at row 2, column 0; tablet places it at row 0, column 2,
                // beside the code and expiry columns.
                Grid.SetRow(sizeLayout, isTablet ? 0 : 2);
                Grid.SetColumn(sizeLayout, isTablet ? 2 : 0);
                sizeLayout.Spacing = 0d;

                Label maxSizeLabel = new Label { Style = h4StrongCharcoal };
                // Here the whole label text is the translation, so it binds Text directly instead
                // of building spans.
                maxSizeLabel.SetBinding(Label.TextProperty, CreateTranslation(pageRoot, translator, "my_orders.detail.max_size"));
                sizeLayout.Children.Add(maxSizeLabel);

                Label sizeDescriptionLabel = new Label { Style = h4StrongCharcoal };
                sizeDescriptionLabel.SetBinding(Label.TextProperty, "SizeDescription");
                sizeLayout.Children.Add(sizeDescriptionLabel);

                grid.Children.Add(sizeLayout);

                StackLayout weightLayout = new StackLayout();
                Grid.SetRow(weightLayout, isTablet ? 0 : 2);
                Grid.SetColumn(weightLayout, isTablet ? 3 : 1);
                weightLayout.Spacing = 0d;

                Label maxWeightLabel = new Label { Style = h4StrongCharcoal };
                maxWeightLabel.SetBinding(Label.TextProperty, CreateTranslation(pageRoot, translator, "my_orders.detail.max_weight"));
                weightLayout.Children.Add(maxWeightLabel);

                Label weightDescriptionLabel = new Label { Style = h4StrongCharcoal };
                weightDescriptionLabel.SetBinding(Label.TextProperty, "WeightDescription");
                weightLayout.Children.Add(weightDescriptionLabel);

                grid.Children.Add(weightLayout);

                return grid;
            }

            private static Binding CreateTranslation(object pageRoot, IValueConverter translator, string key)
            {
                // The converter receives the Locale value and the key as its parameter. The text
                // is recomputed whenever this binding sees Locale change on the PageRoot's binding
                // context.
                return new Binding("BindingContext.Locale", converter: translator, converterParameter: key, source: pageRoot);
            }

            /// <summary>
            /// Wraps a translation binding in a span so translated and fixed text can be combined
            /// in one FormattedString.
            /// </summary>
            private static Span CreateTranslatedSpan(object pageRoot, IValueConverter translator, string key)
            {
                Span span = new Span();
                span.SetBinding(Span.TextProperty, CreateTranslation(pageRoot, translator, key));
                return span;
            }

            /// <summary>
            /// The first parent whose own Resources holds the key wins. If none do, the
            /// application's dictionary indexer is used, and it throws KeyNotFoundException for an
            /// unknown key.
            /// </summary>
            private object FindResource(string key)
            {
                foreach (object parent in parentValues)
                {
                    // Entries that are not VisualElements are skipped for resource lookup.
                    if (parent is VisualElement element && element.Resources != null && element.Resources.TryGetValue(key, out object value))
                    {
                        return value;
                    }
                }
                return Application.Current.Resources[key];
            }

            /// <summary>
            /// Looks the name up through each parent's name scope, returning the first match or
            /// null when no parent knows the name.
            /// </summary>
            private object FindReference(string name)
            {
                foreach (object parent in parentValues)
                {
                    if (parent is Element element)
                    {
                        object found = element.FindByName<object>(name);
                        if (found != null)
                        {
                            return found;
                        }
                    }
                }
                return null;
            }
        }
    }
}
