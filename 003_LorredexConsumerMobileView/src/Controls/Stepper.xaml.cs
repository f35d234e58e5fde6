/*
 * Draws a horizontal step indicator: a row of arrow icons joined by a grey bar, with a highlighted
 * bar and blue icons up to the current step. Both bindable properties feed one Refresh routine,
 * which rebuilds the grid's columns and icons each time while keeping its BoxView bars. AddStep
 * appends the columns and the icon for one step, so Refresh must reset the columns before calling
 * it in order.
 */
using FFImageLoading.Svg.Forms;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StepperView : ContentView
	{
        private Color LorredexBlue1;
        private Color StatusLine;

        public StepperView()
        {
            InitializeComponent();

            // If a resource key is missing or is not a Color, the field keeps the default Color
            // value.
            if (Application.Current.Resources.TryGetValue("LorredexBlue1", out var resourceValue) && resourceValue is Color)
            {
                Color lorredexBlue1 = (Color)resourceValue;
                LorredexBlue1 = lorredexBlue1;
            }

            if (Application.Current.Resources.TryGetValue("StatusLine", out var statusLineResourceValue) && statusLineResourceValue is Color)
            {
                Color statusLine = (Color)statusLineResourceValue;
                StatusLine = statusLine;
            }

            Refresh();
        }

        /// <summary>
        /// Shared change callback for both bindable properties, so values set through bindings also
        /// rebuild the grid, not only values set through the CLR setters.
        /// </summary>
        static void OnStepPropertyChange(BindableObject bindable, object oldValue, object newValue)
        {
            var control = (StepperView)bindable;
            control.Refresh();
        }

        public static BindableProperty StepCountProperty =
        BindableProperty.Create("StepCount", typeof(int), typeof(StepperView), 4,
                    propertyChanged: OnStepPropertyChange);

        public int StepCount
        {
            get { return (int)GetValue(StepCountProperty); }
            set { 
                SetValue(StepCountProperty, value);
                Refresh();
            }
        }

        public static BindableProperty CurrentStepProperty =
        BindableProperty.Create("CurrentStep", typeof(int), typeof(StepperView), 1,
                    propertyChanged: OnStepPropertyChange);

        public int CurrentStep
        {
            get { return (int)GetValue(CurrentStepProperty); }
            set {
                SetValue(CurrentStepProperty, value);
                Refresh();
            }
        }

        private void Refresh()
        {
            Grid.ColumnDefinitions = new ColumnDefinitionCollection();
            // Only the BoxView bars are kept and re-added; icons from the previous refresh are
            // dropped so they do not pile up.
            var controls = Grid.Children.Where(v => v is BoxView).ToList();
            Grid.Children.Clear();
            foreach (var boxView in controls)
            {
                Grid.Children.Add(boxView);
            }
            for (int i = 0; i < StepCount; i++)
            {
                AddStep(i);
            }

            // Steps occupy columns 0, 2, 4 and so on, with spacer columns between. With StepCount
            // 4 there are seven columns and the bar spans six of them.
            Grid.SetColumnSpan(Bar, ((StepCount * 2) - 2));

            if (CurrentStep > 1)
            {
                CompleteBar.IsVisible = true;
                CompleteBarOverlap.IsVisible = true;

                // With CurrentStep 3 the completed bar spans four columns, reaching the third
                // icon.
                Grid.SetColumnSpan(CompleteBar, ((CurrentStep - 1) * 2));
            }
            else
            {
                CompleteBar.IsVisible = false;
                CompleteBarOverlap.IsVisible = false;
            }
        }

        /// <summary>
        /// Step 0 adds only a 15-wide icon column. Each later step first adds a star spacer column,
        /// so step n's icon lands in column 2n.
        /// </summary>
        private void AddStep(int stepNumber)
        {
            if (stepNumber > 0)
            {
                Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            }
            Grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 15 });

            var column = stepNumber * 2;

            SvgCachedImage cachedImage = new SvgCachedImage
            {
                Source = $"resource://Lorredex.Consumer.Mobile.View.assets.icons.stepper.{((CurrentStep - 1) >= stepNumber ? "status_arrow_blue.svg" :"status_arrow_bg_grey.svg")}",
                WidthRequest = 15,
                VerticalOptions = LayoutOptions.Center,
            };

            Grid.Children.Add(cachedImage);
            Grid.SetColumn(cachedImage, column);
        }
    }
}
