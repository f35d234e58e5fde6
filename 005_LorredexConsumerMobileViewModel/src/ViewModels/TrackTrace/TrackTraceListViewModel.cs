/*
 * Drives the screen that lists saved track-and-trace registrations and holds the code entry box.
 * The constructor wires three commands and starts loading the list. initialise fetches a request
 * header and auth token, asks TrackTraceService for the registrations and replaces TrackTraceItems
 * with wrapped rows. Searching or viewing a row navigates to a TrackTraceResultViewModel for the
 * chosen code, deleting removes a row once the service confirms, and each sets IsBusy around its
 * awaited call. On resume the entry box is cleared and the list reloaded.
 */
using System.Collections.Generic;

using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Service.Service;
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace
{
	internal class TrackTraceListViewModel : ScreenViewModel
	{
        private Command trackTraceCommand;

        private Command<TrackTraceRegistrationViewModel> viewTraceCommand;

        private Command<TrackTraceRegistrationViewModel> deleteTraceCommand;

        private string trackTraceText;

        /// <summary>
        /// Replaced as a whole on every load rather than edited, except that a successful delete
        /// removes one row in place.
        /// </summary>
        private ObservableCollection<TrackTraceRegistrationViewModel> trackTraceItems;

		public override ScreenType ScreenType => ScreenType.TrackTraceList;

		public override MetricAppFeature AppFeature => MetricAppFeature.TrackTrace;

		public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.List;

		public override Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements ScreenRequirements => Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements.NoRequirements;

		public TrackTraceListViewModel()
		{
			TrackTraceCommand = new Command(delegate
			{
				searchEvents();
			});
			// The row's own code is passed on, so the result screen loads details for the tapped
			// registration.
			ViewTraceCommand = new Command<TrackTraceRegistrationViewModel>(async delegate (TrackTraceRegistrationViewModel registration)
			{
				// IsBusy is raised for the length of the navigation and lowered once it completes.
				IsBusy = true;
				await MainViewModel.Navigation.NavigateTo(new TrackTraceResultViewModel(registration.TrackTraceCode));
				IsBusy = false;
			});
			DeleteTraceCommand = new Command<TrackTraceRegistrationViewModel>(deleteRegistration);
			// initialise is async void, so the constructor returns before the list arrives. The
			// rows appear when TrackTraceItems is set and its change is raised.
			initialise();
		}

		private async void searchEvents()
		{
			// A null, empty or whitespace-only code stops here with a translated alert, and IsBusy
			// is never set.
			if (string.IsNullOrWhiteSpace(TrackTraceText))
			{
				await MainViewModel.Navigation.ShowAlertTranslated("track_trace.no_code_given_error", "track_trace.no_code_given_error_body", "alert.ok");
				return;
			}
			IsBusy = true;
			await MainViewModel.Navigation.NavigateTo(new TrackTraceResultViewModel(TrackTraceText));
			IsBusy = false;
		}

		private async void initialise()
		{
			try
			{
				IsBusy = true;
				EmptyAppRequestHeaderContainer headerContainer = await MainViewModel.GetAppRequestHeader();
				IEnumerable<TrackTraceRegistration> registrations;
				string authToken = await MainViewModel.GetAuthToken();
				IEnumerable<TrackTraceRegistration> trackTraceRegistrations = await Service.Service.TrackTraceService.GetTrackTraceRegistrations(headerContainer, authToken);
				registrations = trackTraceRegistrations;
				// A null reply from the service still gives an empty collection, so the bound list
				// is not left null once this call succeeds.
				if (registrations == null)
				{
					TrackTraceItems = new ObservableCollection<TrackTraceRegistrationViewModel>();
				}
				else
				{
					TrackTraceItems = new ObservableCollection<TrackTraceRegistrationViewModel>(registrations.Select(delegate (TrackTraceRegistration r)
					{
						return new TrackTraceRegistrationViewModel(r);
					}));
				}
			}
			catch (System.Exception ex)
			{
				LoggingHelper.LogError(ex, "TrackTraceList.Initialise", "initialise", "C:\\Users\\devuser\\source\\repos\\Lorredex.Consumer.MobileV2\\Lorredex.Consumer.Mobile.ViewModel\\ViewModels\\TrackTrace\\TrackTraceListViewModel.cs", 70);
			}
			// Reached both after success and after a logged exception, so the busy state is
			// cleared in either case.
			IsBusy = false;
		}

		/// <summary>
		/// The row is dropped locally only when the service reports success, so a failed delete
		/// leaves the list unchanged. An exception is only logged, and IsBusy is still cleared.
		/// </summary>
		private async void deleteRegistration(TrackTraceRegistrationViewModel registration)
		{
			IsBusy = true;
			try
			{
				AppRequestHeaderContainer<TrackTraceRemoveInput> headerContainer = await MainViewModel.GetAppRequestHeader(new TrackTraceRemoveInput
				{
					TrackTraceCode = registration.TrackTraceCode
				});
				string authToken = await MainViewModel.GetAuthToken();
				if (await Service.Service.TrackTraceService.RemoveTrackTraceRegistration(headerContainer, authToken))
				{
					// Removes the same view model the command was invoked with. Other rows and the
					// collection instance stay as they are.
					TrackTraceItems.Remove(registration);
				}
			}
			catch (System.Exception ex)
			{
				LoggingHelper.LogError(ex, "TrackTraceList.DeleteRegistration");
			}
			IsBusy = false;
		}

		public Command TrackTraceCommand
		{
			get
			{
				return trackTraceCommand;
			}
			set
			{
				var self = this;
				if (object.Equals(trackTraceCommand, value))
				{
					return;
				}
				trackTraceCommand = value;
				self.OnPropertyChanged("TrackTraceCommand");
			}
		}

		public Command<TrackTraceRegistrationViewModel> ViewTraceCommand
		{
			get
			{
				return viewTraceCommand;
			}
			set
			{
				var self = this;
				if (object.Equals(viewTraceCommand, value))
				{
					return;
				}
				viewTraceCommand = value;
				self.OnPropertyChanged("ViewTraceCommand");
			}
		}

		public Command<TrackTraceRegistrationViewModel> DeleteTraceCommand
		{
			get
			{
				return deleteTraceCommand;
			}
			set
			{
				var self = this;
				if (object.Equals(deleteTraceCommand, value))
				{
					return;
				}
				deleteTraceCommand = value;
				self.OnPropertyChanged("DeleteTraceCommand");
			}
		}

		public string TrackTraceText
		{
			get
			{
				return trackTraceText;
			}
			set
			{
				var self = this;
				if (string.Equals(trackTraceText, value, StringComparison.Ordinal))
				{
					return;
				}
				trackTraceText = value;
				self.OnPropertyChanged("TrackTraceText");
			}
		}

		public ObservableCollection<TrackTraceRegistrationViewModel> TrackTraceItems
		{
			get
			{
				return trackTraceItems;
			}
			set
			{
				var self = this;
				if (object.Equals(trackTraceItems, value))
				{
					return;
				}
				trackTraceItems = value;
				self.OnPropertyChanged("TrackTraceItems");
			}
		}

		public override void OnStart()
		{
			onStart();
		}

		public override void OnResume()
		{
			onResume();
			// Clearing the entry box and calling initialise again means that returning to this
			// screen shows a fresh list of registrations.
			TrackTraceText = string.Empty;
			initialise();
		}

		public override void HandleLocaleChange()
		{
			handleLocaleChange();
		}
	}
}
