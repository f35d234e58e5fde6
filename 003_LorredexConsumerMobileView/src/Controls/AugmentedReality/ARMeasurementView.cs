/*
 * Carries the measurement step's settings and results as bindable properties, so the platform
 * renderer and the page's bindings share one set of values. The renderer writes the three object
 * sizes. NextCommand, created in the constructor, calls Finish, which turns those sizes into one
 * vector and passes it to FinishCommand. The title, description and button text keep their default
 * strings until a binding replaces them.
 */
using System.Numerics;
using System.Windows.Input;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.AugmentedReality
{
    /// <summary>
    /// Camera view that measures a parcel. The platform renderer draws it and reports the measured
    /// size; Finish hands the size (null when nothing was measured) to FinishCommand.
    /// </summary>
    public class ARMeasurementView : Xamarin.Forms.View
    {
        /// <summary>
        /// TwoWay lets a page binding supply the command that receives the result; with no command
        /// bound, Finish discards the size.
        /// </summary>
        public static readonly BindableProperty FinishCommandProperty = BindableProperty.Create(nameof(FinishCommand), typeof(Command<Vector3?>), typeof(ARMeasurementView), null, BindingMode.TwoWay);
        public static readonly BindableProperty ShowPreviewButtonProperty = BindableProperty.Create(nameof(ShowPreviewButton), typeof(bool), typeof(ARMeasurementView), false);
        public static readonly BindableProperty StepTitleProperty = BindableProperty.Create(nameof(StepTitle), typeof(string), typeof(ARMeasurementView), "ar.step_title");
        public static readonly BindableProperty StepDescriptionProperty = BindableProperty.Create(nameof(StepDescription), typeof(string), typeof(ARMeasurementView), "ar.step_description");
        public static readonly BindableProperty ButtonTextProperty = BindableProperty.Create(nameof(ButtonText), typeof(string), typeof(ARMeasurementView), "ar.finish");
        /// <summary>
        /// Width, depth and height are in centimetres and start at 0, which Finish reads as nothing
        /// measured.
        /// </summary>
        public static readonly BindableProperty ObjectWidthProperty = BindableProperty.Create(nameof(ObjectWidth), typeof(float), typeof(ARMeasurementView), 0f);
        public static readonly BindableProperty ObjectDepthProperty = BindableProperty.Create(nameof(ObjectDepth), typeof(float), typeof(ARMeasurementView), 0f);
        public static readonly BindableProperty ObjectHeightProperty = BindableProperty.Create(nameof(ObjectHeight), typeof(float), typeof(ARMeasurementView), 0f);

        public ARMeasurementView()
        {
            // Built once here so a button in the renderer's layout can trigger Finish without a
            // command being bound.
            NextCommand = new Command(Finish);
        }

        public Command<Vector3?> FinishCommand { get => (Command<Vector3?>)GetValue(FinishCommandProperty); set => SetValue(FinishCommandProperty, value); }
        public bool ShowPreviewButton { get => (bool)GetValue(ShowPreviewButtonProperty); set => SetValue(ShowPreviewButtonProperty, value); }
        public string StepTitle { get => (string)GetValue(StepTitleProperty); set => SetValue(StepTitleProperty, value); }
        public string StepDescription { get => (string)GetValue(StepDescriptionProperty); set => SetValue(StepDescriptionProperty, value); }
        public string ButtonText { get => (string)GetValue(ButtonTextProperty); set => SetValue(ButtonTextProperty, value); }
        public float ObjectWidth { get => (float)GetValue(ObjectWidthProperty); set => SetValue(ObjectWidthProperty, value); }
        public float ObjectDepth { get => (float)GetValue(ObjectDepthProperty); set => SetValue(ObjectDepthProperty, value); }
        public float ObjectHeight { get => (float)GetValue(ObjectHeightProperty); set => SetValue(ObjectHeightProperty, value); }

        public ICommand NextCommand { get; }

        /// <summary>
        /// A plain property with no default, so it stays null until something assigns it.
        /// </summary>
        public ICommand PreviewCommand { get; set; }

        /// <summary>
        /// Nothing measured (all sizes zero) finishes with null; else the size shown in centimetres
        /// goes out in metres, X the width, Y the height and Z the depth (the parcel's length).
        /// </summary>
        public void Finish()
        {
            // Example: width 30, height 20 and depth 40 give (0.3, 0.2, 0.4); any one size above
            // zero is enough, so width 30 with the others at 0 still gives (0.3, 0, 0).
            Vector3? size = ObjectWidth > 0 || ObjectDepth > 0 || ObjectHeight > 0
                ? new Vector3(ObjectWidth, ObjectHeight, ObjectDepth) / 100
                : (Vector3?)null;
            FinishCommand?.Execute(size);
        }
    }
}
