/*
 * Button subclass that logs every click through the static MainViewModel.RecordUserActivity. It
 * passes its bindable Label as the element name and "Button" as the element kind.
 */
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    /// <summary>
    /// Button that records each click in the user activity, under its Label.
    /// </summary>
    public class TrackedButton : Button
    {
        public string Label
        {
            get
            {
                return ((string)GetValue(LabelProperty));
            }
            set
            {
                SetValue(LabelProperty, value);
            }
        }

        public TrackedButton()
        {
            // Label is read when the click happens, so the latest bound value is the one recorded,
            // even if it is null.
            Clicked += (sender, e) => MainViewModel.RecordUserActivity(Label, "Button", UserActionType.Click);
        }

        /// <summary>
        /// Registered under the literal name "Label" with a null default.
        /// </summary>
        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(TrackedButton), null, BindingMode.TwoWay);
    }
}
