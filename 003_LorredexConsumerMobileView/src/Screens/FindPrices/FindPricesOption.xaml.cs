/*
 * Measures a view whose layout comes from XAML, sizing it specially on tablets only. There it
 * finds the nearest FlexLayout or ScrollView ancestor and sets its own width request to half that
 * ancestor's width less 20; elsewhere it measures normally.
 */
namespace Lorredex.Consumer.Mobile.View.Screens.FindPrices
{
    using Xamarin.Forms;
    using Xamarin.Forms.Xaml;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FindPricesOption : ContentView
    {
        public FindPricesOption()
        {
            InitializeComponent();
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            if (Device.Idiom != TargetIdiom.Tablet)
            {
                return base.OnMeasure(widthConstraint, heightConstraint);
            }

            Element parent = this.Parent;

            // The walk stops at the first matching ancestor; if none exists, parent ends null and
            // WidthRequest stays unchanged.
            while (parent != null && !(parent is FlexLayout) && !(parent is ScrollView))
            {
                parent = parent.Parent;
            }

            var targetContainer = parent as FlexLayout;
            if (targetContainer != null)
            {
                // For example, a container 500 wide gives (500 - 20) / 2 = 240.
                WidthRequest = (targetContainer.Width - 2 * 10) / 2;
            }

            // At most one branch applies, since parent is either a FlexLayout or a ScrollView, not
            // both.
            var targetContainer2 = parent as ScrollView;
            if (targetContainer2 != null)
            {
                WidthRequest = (targetContainer2.Width - 2 * 10) / 2;
            }

            return base.OnMeasure(widthConstraint, heightConstraint);
        }
    }
}
