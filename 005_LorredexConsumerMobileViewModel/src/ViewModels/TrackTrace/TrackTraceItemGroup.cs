/*
 * Holds one expandable section of track-and-trace events. Items holds lists of TrackTraceItem,
 * ShowItem says whether the section is expanded, and Index is its display number. The
 * ToggleGroupVisibility command flips ShowItem, and the setter's change notification is what a
 * bound view uses to show or hide the items.
 */
using System;
using System.Collections.Generic;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace
{
    public class TrackTraceItemGroup : BaseViewModel
    {
		private bool showItem;

		private int index;

		/// <summary>
		/// Each inner list is a run of consecutive events sharing one event type, as built by
		/// TrackTraceResultViewModel.setup.
		/// </summary>
		private List<List<TrackTraceItem>> items;

		private Command toggleGroupVisibility;

		public bool ShowItem
		{
			get
			{
				return showItem;
			}
			set
			{
				var self = this;
				if (showItem == value)
				{
					return;
				}
				showItem = value;
				self.OnPropertyChanged("ShowItem");
			}
		}

		public int Index
		{
			get
			{
				return index;
			}
			set
			{
				var self = this;
				if (index == value)
				{
					return;
				}
				index = value;
				self.OnPropertyChanged("Index");
			}
		}

		public List<List<TrackTraceItem>> Items
		{
			get
			{
				return items;
			}
			set
			{
				var self = this;
				if (object.Equals(items, value))
				{
					return;
				}
				items = value;
				self.OnPropertyChanged("Items");
			}
		}

		public Command ToggleGroupVisibility
		{
			get
			{
				return toggleGroupVisibility;
			}
			set
			{
				var self = this;
				if (object.Equals(toggleGroupVisibility, value))
				{
					return;
				}
				toggleGroupVisibility = value;
				self.OnPropertyChanged("ToggleGroupVisibility");
			}
		}

		public TrackTraceItemGroup()
		{
			ToggleGroupVisibility = new Command(delegate
			{
				ShowItem = !ShowItem;
			});
		}
	}
}
