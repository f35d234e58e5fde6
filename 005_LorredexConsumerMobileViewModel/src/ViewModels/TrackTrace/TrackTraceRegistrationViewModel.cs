/*
 * Wraps one saved TrackTraceRegistration as a list row. It exposes the code and destination
 * postcode directly from the model. EventType is looked up once at construction from the
 * registration's event type id, and its setter notifies only if a later assignment changes it.
 */
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace
{
    public class TrackTraceRegistrationViewModel : BaseViewModel
    {
		private TrackTraceRegistration registration;
		private TrackTraceEventType eventType;
		public TrackTraceEventType EventType
		{
			get
			{
				return eventType;
			}
			set
			{
				var self = this;
				if (eventType == value)
				{
					return;
				}
				eventType = value;
				self.OnPropertyChanged("EventType");
			}
		}
		public string TrackTraceCode => registration.TrackTraceCode;
		public string ToPostcode => registration.ToPostcode;
		public TrackTraceRegistrationViewModel(TrackTraceRegistration reg)
        {
            registration = reg;
			EventType = TrackTraceEventHelper.GetTrackTraceEventType(registration.EventTypeId);
        }
	}
}
