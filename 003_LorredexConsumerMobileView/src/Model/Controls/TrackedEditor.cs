/*
 * Multiline editor that reports user activity to MainViewModel.RecordUserActivity under the
 * control type MultilineEntry. Gaining focus logs a Focus action and snapshots the text. Losing
 * focus logs a ValueChange with the new and old text, but only if the text differs from that
 * snapshot. When TrackValue is false, both values are masked with one asterisk per character.
 */
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel;
using System.Linq;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    public class TrackedEditor : Editor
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

        public bool TrackValue
        {
            get
            {
                return ((bool)GetValue(TrackValueProperty));
            }
            set
            {
                SetValue(TrackValueProperty, value);
            }
        }

        /// <summary>
        /// Text at the last focus; cleared after a change is recorded.
        /// </summary>
        private string _oldValue;

        public TrackedEditor()
        {
            Focused += UAEntry_Focused;
            Unfocused += UAEntry_Unfocused;
        }

        private void UAEntry_Unfocused(object sender, FocusEventArgs e)
        {
            // Unchanged text, including null on both sides, records nothing.
            if (_oldValue == Text)
            {
                return;
            }

            MainViewModel.RecordUserActivity(Label, "MultilineEntry", UserActionType.ValueChange, getValue(Text), getValue(_oldValue));
            _oldValue = null;
        }

        private void UAEntry_Focused(object sender, FocusEventArgs e)
        {
            MainViewModel.RecordUserActivity(Label, "MultilineEntry", UserActionType.Focus);
            _oldValue = Text;
        }

        private string getValue(string text)
        {
            if (text == null)
            {
                return null;
            }
            else if (!TrackValue)
            {
                // Masks the content but keeps its length: "pin42" becomes "*****", so the length
                // still reaches the activity record.
                return string.Join(string.Empty, text.Select(c => '*'));
            }
            else
            {
                return text;
            }
        }

        internal void SetText(string newValue)
        {
            Text = newValue;
        }

        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(TrackedEditor), null, BindingMode.TwoWay);

        /// <summary>
        /// TrackValue defaults to true, so values are recorded in clear text unless a page sets it
        /// to false.
        /// </summary>
        public static readonly BindableProperty TrackValueProperty = BindableProperty.Create("TrackValue", typeof(bool), typeof(TrackedEditor), true, BindingMode.TwoWay);
    }
}
