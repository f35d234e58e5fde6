/*
 * Builds, in code, the item template for a details list and loads the view's XAML. Each templated
 * item is a grid: a stack of labels bound to SKUNo, Quantity and Description, a label bound to
 * GrossAmount, and a divider along the bottom. Styles and the converter are looked up by key
 * through FindStaticResource whenever an item is created.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

[assembly: global::Xamarin.Forms.Xaml.XamlResourceIdAttribute("Lorredex.Consumer.Mobile.View.Screens.Customs.CCSDetails.xaml", "Screens/Customs/CCSDetails.xaml", typeof(global::Lorredex.Consumer.Mobile.View.Screens.Customs.CCSDetails))]

namespace Lorredex.Consumer.Mobile.View.Screens.Customs
{
    [XamlFilePathAttribute("Screens\\Customs\\CCSDetails.xaml")]
    public partial class CCSDetails : global::Xamarin.Forms.ContentView {

        private DataTemplate CreateDetailLineTemplate()
        {
            // The factory runs once per templated item, so every item gets its own grid whose
            // bindings resolve against that item's binding context.
            return new DataTemplate(() =>
            {
                var grid = new Grid();

                var textStack = new StackLayout
                {
                    Spacing = 0d,
                    Margin = new Thickness(0d, 0d, 0d, 20d)
                };
                Grid.SetColumn(textStack, 0);
                textStack.Children.Add(CreateDetailLabel("SKUNo"));
                textStack.Children.Add(CreateDetailLabel("Quantity"));
                textStack.Children.Add(CreateDetailLabel("Description"));
                grid.Children.Add(textStack);

                var amountLabel = new Label();
                Grid.SetColumn(amountLabel, 1);
                amountLabel.Style = (Style)FindStaticResource("H4StrongCharcoal");
                // The Decimal converter gets "true" as its parameter, and its output is then
                // formatted as "kr. {0}", so a converted value X shows as "kr. X".
                amountLabel.SetBinding(Label.TextProperty, new Binding("GrossAmount", BindingMode.Default, (IValueConverter)FindStaticResource("Decimal"), "true", "kr. {0}"));
                grid.Children.Add(amountLabel);

                var divider = new BoxView
                {
                    VerticalOptions = LayoutOptions.End
                };
                // Spanning both columns with End alignment lays the divider under the whole row,
                // and the stack's 20-unit bottom margin keeps the text clear of it.
                Grid.SetColumnSpan(divider, 2);
                divider.Style = (Style)FindStaticResource("Divider");
                grid.Children.Add(divider);

                return grid;
            });
        }

        private Label CreateDetailLabel(string path)
        {
            var label = new Label();
            Grid.SetColumn(label, 1);
            label.Style = (Style)FindStaticResource("H4Charcoal");
            label.SetBinding(Label.TextProperty, new Binding(path));
            return label;
        }

        private object FindStaticResource(string key)
        {
            // The walk goes from this view up through its parents, then falls back to application
            // resources, so the nearest definition of a key wins; a key found nowhere throws
            // instead of returning null.
            Element element = this;
            while (element != null)
            {
                if (element is VisualElement visual && visual.Resources != null && visual.Resources.TryGetValue(key, out var value))
                    return value;
                element = element.Parent;
            }

            if (Application.Current != null && Application.Current.Resources != null && Application.Current.Resources.TryGetValue(key, out var applicationValue))
                return applicationValue;

            throw new KeyNotFoundException("StaticResource not found for key " + key);
        }
    }
}
namespace Lorredex.Consumer.Mobile.View.Screens.Customs
{
    public partial class CCSDetails : global::Xamarin.Forms.ContentView {
        
        /// <summary>
        /// Loads the XAML resource registered for this type by the assembly attribute at the top.
        /// </summary>
        private void InitializeComponent() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(global::Lorredex.Consumer.Mobile.View.Screens.Customs.CCSDetails));
        }
    }
}
