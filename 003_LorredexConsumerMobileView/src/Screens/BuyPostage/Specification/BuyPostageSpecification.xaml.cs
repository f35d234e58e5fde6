/*
 * Scrolls the nearest enclosing ScrollView so the ServiceOptions element comes into view. The
 * constructor and each binding-context change hand out a command wrapping ScrollToSize. That
 * method walks up the parent chain to total ServiceOptions' vertical offset, then scrolls to that
 * offset.
 */
using System.Threading.Tasks;

using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage;

using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Command = Lorredex.Consumer.Mobile.ViewModel.Base.Command;

namespace Lorredex.Consumer.Mobile.View.Screens.BuyPostage.Specification {

    [XamlCompilationAttribute(XamlCompilationOptions.Compile)]
    public partial class BuyPostageSpecification : ContentView {

        #region properties

        /// <summary>
        /// OneWayToSource means the value set in the constructor flows out to the bound source
        /// property rather than being read from it.
        /// </summary>
        public static BindableProperty ShowServiceOptionsCommandProperty = BindableProperty.Create(
            nameof(ShowServiceOptionsCommand),
            typeof(Command),
            typeof(BuyPostageSpecification),
            defaultValue: null,
            defaultBindingMode: BindingMode.OneWayToSource);

        public Command ShowServiceOptionsCommand {
            get => (Command) this.GetValue(ShowServiceOptionsCommandProperty);
            set => this.SetValue(ShowServiceOptionsCommandProperty, value);
        }

        #endregion

        public BuyPostageSpecification() {
            this.InitializeComponent();
            this.ShowServiceOptionsCommand = new Command(this.ScrollToSize);
        }

        protected override void OnBindingContextChanged() {
            base.OnBindingContextChanged();
            var bindingContext = this.BindingContext as BuyPostageSpecificationViewModel;
            // Only a BuyPostageSpecificationViewModel context receives the command; other context
            // types are left untouched.
            if (bindingContext != null)
                bindingContext.ShowServiceOptionsCommand = new Command(this.ScrollToSize);
        }

        public async void ScrollToSize() {
            // The offset starts at ServiceOptions' own top margin and grows with each ancestor
            // level until the ScrollView is reached.
            var yPosition = this.ServiceOptions.Margin.Top;
            Element previous = this.ServiceOptions;
            Element current = this.ServiceOptions.Parent;
            do {
                if (current is StackLayout stackLayout) {
                    // Only siblings laid out before the previous element count; the loop stops on
                    // reaching it. For example, one preceding child of height 40 with spacing 6
                    // and padding top 10 adds 56.
                    foreach (Xamarin.Forms.View child in stackLayout.Children) {
                        if (child == previous)
                            break;
                        yPosition += child.Height;
                        yPosition += child.Margin.Top + child.Margin.Bottom;
                        yPosition += stackLayout.Spacing;
                    }
                    yPosition += stackLayout.Padding.Top;
                }
                if (current is Xamarin.Forms.View view)
                    yPosition += view.Margin.Top;
                previous = current;
                current = current.Parent;
            } while (!(current is ScrollView));

            if (Xamarin.Forms.Device.RuntimePlatform == "Android")
                await (current as ScrollView).ScrollToAsync(0, yPosition, true);
            else {
                // Off Android, the short delay runs before ContentSize and Height are read.
                await Task.Delay(10);
                var padding = (current as ScrollView).Padding.Top + (current as ScrollView).Padding.Bottom;
                // This is the largest reachable offset, and the target is clamped to it. For
                // example, content 900 plus padding 20 minus height 600 gives 320, so a target of
                // 400 scrolls to 320.
                var max = (current as ScrollView).ContentSize.Height + padding - (current as ScrollView).Height;
                if (yPosition > max)
                    await (current as ScrollView).ScrollToAsync(0, max, true);
                else
                    await (current as ScrollView).ScrollToAsync(0, yPosition, true);
            }
        }
    }
}
