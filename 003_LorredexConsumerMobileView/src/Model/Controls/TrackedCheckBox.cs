using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    /// <summary>
    /// Check box that records each change in the user activity, under its Label, with the new and
    /// old state.
    /// </summary>
    public class TrackedCheckBox : CheckBox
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

        public TrackedCheckBox()
        {
            CheckedChanged += (sender, e) => MainViewModel.RecordUserActivity(Label, "CheckBox", UserActionType.ValueChange, e.Value.ToString(), (!e.Value).ToString());
        }

        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(TrackedCheckBox), null, BindingMode.TwoWay);
    }
}
