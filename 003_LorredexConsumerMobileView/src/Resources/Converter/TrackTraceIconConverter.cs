/*
 * One-way converter that reuses TrackTraceTitleConverter's event lookup and icon table, so an
 * event's icon and its title always come from the same event type.
 */
using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Resources.Converter
{
    /// <summary>
    /// Icon of a tracked parcel's latest event.
    /// </summary>
    public class TrackTraceIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // GetEventType turns the value into an event type and GetIcon maps that type to a
            // path; unrecognised values end as Unknown and get the delay icon.
            return TrackTraceTitleConverter.GetIcon(TrackTraceTitleConverter.GetEventType(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
