/*
 * Wraps one ItemTrace event record for binding: each property reads from and writes to the wrapped
 * model, and a setter raises a change notification only when the new value differs. EventType is
 * not stored but derived from EventTypeId through TrackTraceEventHelper. HasLocation is kept in
 * its own field and set from the model's location at construction.
 */
using System;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace
{
    public class TrackTraceItem : BaseViewModel
    {
		/// <summary>
		/// The model that every property except HasLocation reads and writes. It is supplied by the
		/// constructor and must not be null, because the constructor reads its LocationName
		/// straight away.
		/// </summary>
		private ItemTrace itemTrace;
		private bool hasLocation;
		public byte? ParcelSequenceNo
		{
			get
			{
				return itemTrace.ParcelSequenceNo;
			}
			set
			{
				var self = this;
				if (Nullable.Equals(ParcelSequenceNo, value))
				{
					return;
				}
				itemTrace.ParcelSequenceNo = value;
				self.OnPropertyChanged("ParcelSequenceNo");
			}
		}
		public byte EventCategoryTypeId
		{
			get
			{
				return itemTrace.EventCategoryTypeId;
			}
			set
			{
				var self = this;
				if (EventCategoryTypeId == value)
				{
					return;
				}
				itemTrace.EventCategoryTypeId = value;
				self.OnPropertyChanged("EventCategoryTypeId");
			}
		}
		public int EventTypeId
		{
			get
			{
				return itemTrace.EventTypeId;
			}
			set
			{
				var self = this;
				if (EventTypeId == value)
				{
					return;
				}
				itemTrace.EventTypeId = value;
				// EventType is computed from EventTypeId, so bindings to it are told to refresh
				// whenever the id changes.
				self.OnPropertyChanged("EventType");
				self.OnPropertyChanged("EventTypeId");
			}
		}
		public string EventDescription
		{
			get
			{
				return itemTrace.EventDescription;
			}
			set
			{
				var self = this;
				if (string.Equals(EventDescription, value, StringComparison.Ordinal))
				{
					return;
				}
				itemTrace.EventDescription = value;
				self.OnPropertyChanged("EventDescription");
			}
		}
		public DateTime EventDateTime
		{
			get
			{
				return itemTrace.EventDateTime;
			}
			set
			{
				var self = this;
				if (DateTime.Equals(EventDateTime, value))
				{
					return;
				}
				itemTrace.EventDateTime = value;
				self.OnPropertyChanged("EventDateTime");
			}
		}
		public string LocationName
		{
			get
			{
				return itemTrace.LocationName;
			}
			set
			{
				var self = this;
				if (string.Equals(LocationName, value, StringComparison.Ordinal))
				{
					return;
				}
				itemTrace.LocationName = value;
				self.OnPropertyChanged("LocationName");
			}
		}
		public bool HasLocation
		{
			get
			{
				return hasLocation;
			}
			set
			{
				var self = this;
				if (hasLocation == value)
				{
					return;
				}
				hasLocation = value;
				self.OnPropertyChanged("HasLocation");
			}
		}
		public TrackTraceEventType EventType => TrackTraceEventHelper.GetTrackTraceEventType(EventTypeId);
		public TrackTraceItem(ItemTrace itemTrace)
        {
            this.itemTrace = itemTrace;
			// Set once here from the model. The LocationName setter does not update it, so a later
			// name change leaves HasLocation as it was.
			HasLocation = !string.IsNullOrEmpty(itemTrace.LocationName);
		}
	}
}
