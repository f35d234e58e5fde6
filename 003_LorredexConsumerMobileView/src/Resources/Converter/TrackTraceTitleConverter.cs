/*
 * Turns several shapes of bound value into one TrackTraceEventType and then into a translated
 * title. Its static helpers are internal so that the icon converters can share the same event
 * lookup and icon table. Every path ends in a defined event type, Unknown when nothing matches, so
 * callers never get an exception for unexpected input.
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
    /// Title of a tracked parcel's latest event.
    /// </summary>
    public class TrackTraceTitleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The title is built from the event type that GetEventType resolves.
            return GetTitle(GetEventType(value));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The value is one tracked item or a list of them (one parcel's events, newest first),
        /// an event type id, or an event type itself (a saved registration's).
        /// </summary>
        internal static TrackTraceEventType GetEventType(object value)
        {
            switch (value)
            {
                // A single item is matched before the list case.
                case TrackTraceItem item:
                    return item.EventType;
                case System.Collections.Generic.IEnumerable<TrackTraceItem> items:
                    // Only the first element is read, so the list must be ordered newest first. An
                    // empty list, or a null first element, gives Unknown.
                    return System.Linq.Enumerable.FirstOrDefault(items)?.EventType ?? TrackTraceEventType.Unknown;
                case int eventTypeId:
                    // A numeric id, such as one from a notification, is mapped by the helper.
                    return TrackTraceEventHelper.GetTrackTraceEventType(eventTypeId);
                case TrackTraceEventType eventType:
                    return eventType;
                default:
                    // Null, strings and any other type give Unknown.
                    return TrackTraceEventType.Unknown;
            }
        }

        internal static string GetIcon(TrackTraceEventType eventType)
        {
            // Received and ReadyToCollect share an icon; Unknown and every type not listed get the
            // delay icon.
            switch (eventType)
            {
                case TrackTraceEventType.Delivered:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_11_delivered_60.svg";
                case TrackTraceEventType.Confirmed:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_01_confirmed_60.svg";
                case TrackTraceEventType.Received:
                case TrackTraceEventType.ReadyToCollect:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_03_received_60.svg";
                case TrackTraceEventType.InTransitLocationUpdate:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_08_out_for_delivery_60.svg";
                default:
                    return "resource://Lorredex.Consumer.Mobile.View.assets.icons.track_trace.tt_07_delay_60.svg";
            }
        }

        internal static string GetTitle(TrackTraceEventType eventType)
        {
            // The helper supplies a translation key, which may be null.
            string key = TrackTraceEventHelper.GetTrackTraceEventTitle(eventType);
            // A null key gives a null title. Otherwise the translated text is used, and the raw
            // key is shown when no manager is set or it returns null.
            return key == null ? null : MainViewModel.TranslationManager?.GetTranslation(key) ?? key;
        }
    }
}
