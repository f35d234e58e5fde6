/*
 * Sets item templates for two bindable layouts, exposes a command that scrolls the enclosing
 * ScrollView to the service options section, and lets tapped radio controls be unchecked. The
 * scroll offset comes from walking up the parent chain from ServiceOptions and adding the height
 * of everything laid out above it.
 */
using System.Linq;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Command = Lorredex.Consumer.Mobile.ViewModel.Base.Command;

namespace Lorredex.Consumer.Mobile.View.Screens.SendReceive
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendReceiveSpecification : ContentView
    {
        public SendReceiveSpecification()
        {
            InitializeComponent();
            BindableLayout.SetItemTemplate(ItemsList, new DataTemplate(CreateItemView));
            BindableLayout.SetItemTemplate(ServiceOptionsList, LoadDataTemplate());
            // The command depends on measured Height values, so scrolling lands correctly only
            // after layout has run.
            ShowServiceOptionsCommand = new Command(() => ScrollToServiceOptions());
        }

        public Command ShowServiceOptionsCommand
        {
            get
            {
                return (Command)GetValue(ShowServiceOptionsCommandProperty);
            }

            set
            {
                SetValue(ShowServiceOptionsCommandProperty, value);
            }
        }

        public void ScrollToServiceOptions()
        {
            double height = ServiceOptions.Margin.Top;
            Element elem = ServiceOptions;
            Element parent = ServiceOptions.Parent;

            // Each pass climbs one level and accumulates offsets until the first ScrollView
            // ancestor is reached.
            while (!(parent is ScrollView))
            {
                if (parent is StackLayout stackLayout)
                {
                    // Adds the height, vertical margins and spacing of each child before elem. For
                    // example, two earlier children of height 50 with no margins and spacing 6 add
                    // 112.
                    foreach (Xamarin.Forms.View sibling in stackLayout.Children)
                    {
                        if (sibling == elem) { break; }
                        height += sibling.Height;
                        height += sibling.Margin.Top + sibling.Margin.Bottom;
                        height += stackLayout.Spacing;
                    }

                    height += stackLayout.Padding.Top;
                }

                // The ancestor's own top margin also shifts elem down.
                if (parent is Xamarin.Forms.View view)
                {
                    height += view.Margin.Top;
                }

                elem = parent;
                parent = parent.Parent;
            }

            (parent as ScrollView)?.ScrollToAsync(0, height, true);
        }

        void QuantityRadio_Tapped(object sender, System.EventArgs e)
        {
            // A tap on an already-checked QuantityRadio clears it.
            if (QuantityRadio.IsChecked)
            {
                QuantityRadio.IsChecked = false;
            }
        }

        void DimensionsRadio_Tapped(object sender, System.EventArgs e)
        {
            if (sender is BoxView dimensionsRadio)
            {
                // The tapped BoxView's first gesture recognizer carries its RadioButton as
                // CommandParameter, and that radio is cleared if checked.
                if (dimensionsRadio.GestureRecognizers.FirstOrDefault() is TapGestureRecognizer recognizer)
                {
                    if (recognizer.CommandParameter is RadioButton parentRadio &&
                        parentRadio.IsChecked == true)
                    {
                        parentRadio.IsChecked = false;
                    }
                }
            }
        }
    }
}
