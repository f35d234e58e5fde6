/*
 * Loads and shapes the event history for one track-and-trace code. The constructor stores the code
 * and starts Initialise, which is async void and not awaited. Initialise builds a request with the
 * code and current Locale, fetches a header and auth token, asks TrackTraceService for the events
 * and hands them to setup. setup wraps each event in a TrackTraceItem, groups them by parcel
 * sequence number into TrackTraceItemGroup sections, and publishes the result through
 * TrackTraceEvents and HasNoResults.
 */
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace
{
    public class TrackTraceResultViewModel : ScreenViewModel
    {
        private string trackTraceCode;
        private ObservableCollection<TrackTraceItemGroup> trackTraceEvents;
        private bool hasNoResults;
        public override ScreenType ScreenType => ScreenType.TrackTraceResults;
        public override MetricAppFeature AppFeature => MetricAppFeature.TrackTrace;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Detail;
        public override Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements ScreenRequirements => Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements.NoRequirements;
        public string TrackTraceCode
        {
            get
            {
                return trackTraceCode;
            }
            set
            {
                var self = this;
                if (string.Equals(trackTraceCode, value, StringComparison.Ordinal))
                {
                    return;
                }
                trackTraceCode = value;
                self.OnPropertyChanged("TrackTraceCode");
            }
        }
        public ObservableCollection<TrackTraceItemGroup> TrackTraceEvents
        {
            get
            {
                return trackTraceEvents;
            }
            // Private set: only setup replaces the groups, and the setter's notification is what
            // tells the view a new set exists.
            private set
            {
                var self = this;
                if (object.Equals(trackTraceEvents, value))
                {
                    return;
                }
                trackTraceEvents = value;
                self.OnPropertyChanged("TrackTraceEvents");
            }
        }
        public TrackTraceResultViewModel(string trackTraceCode)
        {
            TrackTraceCode = trackTraceCode;
            Initialise();
        }
        public bool HasNoResults
        {
            get
            {
                return hasNoResults;
            }
            set
            {
                var self = this;
                if (hasNoResults == value)
                {
                    return;
                }
                hasNoResults = value;
                self.OnPropertyChanged("HasNoResults");
            }
        }
        public async void Initialise()
        {
            TrackTraceRegisterInput registerInput = new TrackTraceRegisterInput
            {
                TrackTraceCode = TrackTraceCode,
                LanguageCode = Locale
            };
            try
            {
                var header = await MainViewModel.GetAppRequestHeader(registerInput);
                IEnumerable<ItemTrace> events;
                string authToken = await MainViewModel.GetAuthToken();
                // Any exception from the header, token or service call is logged below and setup
                // is skipped, so HasNoResults and TrackTraceEvents keep their earlier values.
                events = await Service.Service.TrackTraceService.GetTrackTraceDetails(header, authToken);
                setup(events);
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "TrackTraceResults.Initialise", "Initialise", "C:\\Users\\devuser\\source\\repos\\Lorredex.Consumer.MobileV2\\Lorredex.Consumer.Mobile.ViewModel\\ViewModels\\TrackTrace\\TrackTraceResultViewModel.cs", 49);
            }
        }
        private void setup(IEnumerable<ItemTrace> events)
        {
            try
            {
                // A null reply is treated as no events, so the rest of setup runs on an empty
                // list.
                if (events == null)
                {
                    events = new List<ItemTrace>();
                }
                List<TrackTraceItem> items = events.Select(delegate (ItemTrace e)
                {
                    return new TrackTraceItem(e);
                }).ToList();
                if (items.Count == 0)
                {
                    HasNoResults = true;
                    TrackTraceEvents = null;
                }
                else
                {
                    HasNoResults = false;
                }
                // Min and Max skip null sequence numbers. If every number is null, minSeqNo falls
                // back to 0.
                byte minSeqNo = items.Min(delegate (TrackTraceItem e)
                {
                    return e.ParcelSequenceNo;
                }) ?? 0;
                byte? maxSeqNo = items.Max(delegate (TrackTraceItem e)
                {
                    return e.ParcelSequenceNo;
                });
                // Example: events with sequence numbers 1, 1 and 3 give minSeqNo 1 and maxSeqNo 3,
                // so groups are built for 1, 2 and 3, and group 2 is empty. Events with a null
                // sequence number match no i and appear in no group.
                List<TrackTraceItemGroup> groups = new List<TrackTraceItemGroup>();
                // Every number from min to max gets a group, including gaps with no events, which
                // give empty groups.
                for (int i = minSeqNo; i <= maxSeqNo; i++)
                {
                    // index points at the last inner list of this group, which is the run that a
                    // matching next event is appended to.
                    int index = 0;
                    TrackTraceItemGroup group = new TrackTraceItemGroup();
                    group.Items = new List<List<TrackTraceItem>>();
                    // Where keeps the service's order, so runs are formed in the order the events
                    // arrived.
                    List<TrackTraceItem> sortedItems = items.Where((TrackTraceItem e) => (int?)e.ParcelSequenceNo == i).ToList();
                    for (int j = 0; j < sortedItems.Count(); j++)
                    {
                        if (j == 0)
                        {
                            List<TrackTraceItem> item = new List<TrackTraceItem>
                            {
                                sortedItems[j]
                            };
                            group.Items.Add(item);
                            continue;
                        }
                        // An event joins the current run only when its type equals the previous
                        // event's type. For types A, A, B, A the group gets [A, A], [B], [A], so a
                        // type that comes back after another type starts a new run.
                        if (sortedItems[j].EventType == sortedItems[j - 1].EventType)
                        {
                            group.Items[index].Add(sortedItems[j]);
                            continue;
                        }
                        index++;
                        List<TrackTraceItem> item2 = new List<TrackTraceItem>
                        {
                            sortedItems[j]
                        };
                        group.Items.Add(item2);
                    }
                    // Only the group for the lowest sequence number starts expanded. The others
                    // start with ShowItem false until toggled.
                    if (i == minSeqNo)
                    {
                        group.ShowItem = true;
                    }
                    // Numbers groups from 1 whatever minSeqNo is: with minSeqNo 3, i = 3 gives
                    // Index 1 and i = 5 gives Index 3.
                    group.Index = i - minSeqNo + 1;
                    groups.Add(group);
                }
                TrackTraceEvents = new ObservableCollection<TrackTraceItemGroup>(groups);
            }
            catch (Exception e)
            {
                // A failure while grouping shows the no-results state, and TrackTraceEvents is not
                // replaced with new groups.
                HasNoResults = true;
                LoggingHelper.LogError(e, "TrackTraceResults.Setup", "setup", "C:\\Users\\devuser\\source\\repos\\Lorredex.Consumer.MobileV2\\Lorredex.Consumer.Mobile.ViewModel\\ViewModels\\TrackTrace\\TrackTraceResultViewModel.cs", 117);
            }
        }
        public override void OnStart()
        {
            onStart();
        }
        public override void OnResume()
        {
            onResume();
        }
        public override void HandleLocaleChange()
        {
            this.handleLocaleChange();
        }
    }
}
