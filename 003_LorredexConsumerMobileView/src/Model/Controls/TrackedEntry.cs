/*
 * Single-line counterpart of TrackedEditor, recording activity under the control type Entry
 * through MainViewModel.RecordUserActivity. A focus event logs Focus and stores the current text.
 * An unfocus event compares Text with that stored value and, if they differ, logs a ValueChange
 * carrying both, masked with asterisks when TrackValue is false.
 */
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel;
using System.Linq;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    public class TrackedEntry : Entry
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
        /// Snapshot of Text taken on focus; reset to null once a change is logged.
        /// </summary>
        private string _oldValue;

        public TrackedEntry()
        {
            Focused += UAEntry_Focused;
            Unfocused += UAEntry_Unfocused;
        }

        private void UAEntry_Unfocused(object sender, FocusEventArgs e)
        {
            if (_oldValue == Text)
            {
                return;
            }

            MainViewModel.RecordUserActivity(Label, "Entry", UserActionType.ValueChange, getValue(Text), getValue(_oldValue));
            _oldValue = null;
        }

        private void UAEntry_Focused(object sender, FocusEventArgs e)
        {
            MainViewModel.RecordUserActivity(Label, "Entry", UserActionType.Focus);
            _oldValue = Text;
        }

        private string getValue(string text)
        {
            if (text == null)
            {
                return null;
            }
            else if(!TrackValue)
            {
                // An empty string stays empty, and "abc" becomes "***"; only null is passed on as
                // null.
                return string.Join(string.Empty, text.Select(c=>'*'));
            }
            else
            {
                return text;
            }
        }

        /// <summary>
        /// Setting Text raises no focus event by itself, so a change made while the control is
        /// unfocused is not logged.
        /// </summary>
        internal void SetText(string newValue)
        {
            Text = newValue;
        }

        public static readonly BindableProperty LabelProperty = BindableProperty.Create("Label", typeof(string), typeof(TrackedEntry), null, BindingMode.TwoWay);

        public static readonly BindableProperty TrackValueProperty = BindableProperty.Create("TrackValue", typeof(bool), typeof(TrackedEntry), true, BindingMode.TwoWay);
    }
}
