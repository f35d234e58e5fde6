/*
 * Builds in code the view for one retailer in a shopping list. It is a three-row grid holding the
 * retailer name, a bindable list of product rows, and a bottom row with a divider and an
 * entry-plus-button row for adding a manual item. Resources are looked up through parentValues
 * from the nearest container outward, and then in the application resources. parentValues and root
 * must be set before LoadDataTemplate runs.
 */
using System.Linq;
using Lorredex.Consumer.Mobile.View.Controls.Form;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel {
    public partial class ShoppingListDetailsPage : ContentPage {
        private sealed partial class RetailerTemplate {
            internal object[] parentValues;
            internal ShoppingListDetailsPage root;

            internal object LoadDataTemplate() {
                // Entries that are not VisualElements, such as DataTemplate objects in the chain,
                // are skipped. If no element has the key, the application dictionary indexer is
                // used, and it throws KeyNotFoundException for an unknown key.
                object Resource(string key) {
                    foreach (var parent in parentValues) {
                        if (parent is VisualElement element && element.Resources.TryGetValue(key, out var value))
                            return value;
                    }
                    return Application.Current.Resources[key];
                }

                var grid = new Grid { BackgroundColor = (Color)Resource("White") };
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

                var retailerName = new Label { Style = (Style)Resource("H3StrongBlue1") };
                retailerName.SetBinding(Label.TextProperty, "RetailerName");
                retailerName.Padding = new Thickness(15.0, 8.0);
                grid.Children.Add(retailerName);

                var products = new StackLayout();
                Grid.SetRow(products, 1);
                products.Spacing = 0.0;
                products.SetBinding(BindableLayout.ItemsSourceProperty, "Products");
                var productTemplate = new DataTemplate();
                // Prepends productTemplate, products and grid so each product row searches the
                // nearest containers first. For example, a key defined in grid.Resources would win
                // over the same key defined on the page.
                var productLoader = new ProductTemplate {
                    parentValues = new object[] { productTemplate, products, grid }.Concat(parentValues).ToArray(),
                    root = root
                };
                ((IDataTemplate)productTemplate).LoadTemplate = productLoader.LoadDataTemplate;
                BindableLayout.SetItemTemplate(products, productTemplate);
                grid.Children.Add(products);

                var divider = new BoxView { Style = (Style)Resource("Divider") };
                // The divider shares row 2 with customItemRow, and Start keeps it along the top
                // edge of that row. It stays visible even when the custom row is hidden.
                Grid.SetRow(divider, 2);
                divider.VerticalOptions = LayoutOptions.Start;
                grid.Children.Add(divider);

                var customItemRow = new Grid();
                Grid.SetRow(customItemRow, 2);
                customItemRow.ColumnSpacing = 0.0;
                customItemRow.Padding = new Thickness(0.0, 15.0);
                customItemRow.SetBinding(VisualElement.IsVisibleProperty, "IsCustomRetailer");
                // The 2* and 1* widths give the entry two thirds of the row and the button one
                // third. For example, 300 units of width splits into 200 and 100, before margins
                // are applied.
                customItemRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(2, GridUnitType.Star) });
                customItemRow.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

                var customItemName = new EditText();
                customItemName.SetBinding(EditText.TextProperty, "NewCustomItemName");
                customItemName.Margin = new Thickness(15.0, 0.0, 0.0, 0.0);
                // Binding to Locale makes the Translator converter run again when Locale changes.
                // The converter parameter is the translation key.
                customItemName.SetBinding(EditText.PlaceholderProperty, new Binding("Locale",
                    converter: (IValueConverter)Resource("Translator"),
                    converterParameter: "velverel.edit_list.enter_manual_item"));
                customItemRow.Children.Add(customItemName);

                var addButton = new Button();
                Grid.SetColumn(addButton, 1);
                addButton.Margin = new Thickness(0.0, 0.0, 15.0, 0.0);
                addButton.SetBinding(Button.CommandProperty, "AddCustomCommand");
                addButton.Style = (Style)Resource("PrimaryButton");
                addButton.SetBinding(Button.TextProperty, new Binding("Locale",
                    converter: (IValueConverter)Resource("Translator"),
                    converterParameter: "velverel.edit_list.submit"));
                customItemRow.Children.Add(addButton);

                grid.Children.Add(customItemRow);
                return grid;
            }
        }
    }
}
