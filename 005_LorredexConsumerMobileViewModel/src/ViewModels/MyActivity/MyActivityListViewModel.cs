/*
 * Loads the user's activity feed and exposes a filtered, newest-first list of cards for display.
 * Changing the card type, from date or to date reruns applyFilter. It fetches the feed again for
 * the current date range, turns each record into a card, sorts by timestamp and keeps the cards
 * that pass validateItem. The busy callback from the owning screen is switched on before each load
 * and off after it, including on failure or a null response. Construction and OnResume both start
 * a load.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public class MyActivityListViewModel : StepViewModel
    {
        ObservableCollection<MyActivityCardViewModel> items;
        MyActivityCardType myActivityCardType;
        DateTime fromDate;
        DateTime toDate;
        /// <summary>
        /// Sorted cards from the last successful fetch, replaced on every load before filtering.
        /// </summary>
        List<MyActivityCardViewModel> unfilteredItems = new List<MyActivityCardViewModel>();
        Action<bool> setBusyAction;
        public ObservableCollection<MyActivityCardViewModel> Items
        {
            get { return items; }
            set
            {
                if (Equals(items, value)) return;
                items = value;
                OnPropertyChanged("Items");
            }
        }
        public MyActivityCardType MyActivityCardType
        {
            get => myActivityCardType;
            set
            {
                if (myActivityCardType == value) return;
                myActivityCardType = value;
                OnPropertyChanged("MyActivityCardType");

                applyFilter();
            }
        }

        public DateTime FromDate
        {
            get => fromDate;
            set
            {
                if (fromDate == value) return;
                fromDate = value;
                OnPropertyChanged("FromDate");

                applyFilter();
            }
        }


        public DateTime ToDate
        {
            get => toDate;
            set
            {
                if (toDate == value) return;
                toDate = value;
                OnPropertyChanged("ToDate");

                applyFilter();
            }
        }

        public MyActivityListViewModel(Action<bool> setBusyState)
        {
            setBusyAction = setBusyState;
            // The default window is the last month up to today. The backing fields are set
            // directly, so the setters do not each start a load before initialise runs.
            fromDate = DateTime.Now.AddMonths(-1);
            toDate = DateTime.Today;
            initialise();
        }

        async void applyFilter()
        {
            try
            {
                setBusyAction?.Invoke(true);

                var filter = await MainViewModel.GetAppRequestHeader<MyActivityFilter>(new MyActivityFilter()
                {
                    FromDate = fromDate,
                    ToDate = toDate
                });

                string auth_token = await MainViewModel.GetAuthToken();
                var activity = await Service.Service.MyLorredexService.GetMyActivity(filter, auth_token);

                // A null response keeps the previous Items and only clears the busy state.
                if (activity == null)
                {
                    setBusyAction?.Invoke(false);
                    return;
                }
                unfilteredItems = activity.Select(c => MyActivityCardViewModel.GetCard(c)).OrderByDescending(c => c.Timestamp).ToList();

                // Filtering runs on a background thread, and Items is replaced with a new
                // collection rather than changed in place.
                await Task.Run(() =>
                {
                    var result = unfilteredItems.Where(i => validateItem(i));
                    Items = new ObservableCollection<MyActivityCardViewModel>(result);
                    OnPropertyChanged(nameof(Items));
                });
                setBusyAction?.Invoke(false);
            }
            catch (Exception ex)
            {
                ex.LogError("MyActivityList.ApplyFilter", "applyFilter");
                setBusyAction?.Invoke(false);
            }
        }

        async void initialise()
        {
            try
            {
                setBusyAction?.Invoke(true);
                // applyFilter is async void, so its exceptions do not reach this catch; it logs
                // its own.
                applyFilter();
            }
            catch (Exception ex)
            {
                ex.LogError("MyActivityList.Initialise", "initialise");
                setBusyAction?.Invoke(false);
            }
        }

        bool validateItem(MyActivityCardViewModel item)
        {
            // Card types are flags. With the Payment filter, an unpaid order card (Order |
            // Payment) passes and a paid one (Order) does not. All lets every card through.
            if (myActivityCardType != MyActivityCardType.All && !item.CardType.HasFlag(myActivityCardType))
                return false;

            // Compares dates only, with both ends inclusive. A card with no timestamp uses
            // DateTime.MinValue's date, so it falls before any realistic FromDate.
            if (FromDate.Date > item.Timestamp.GetValueOrDefault().Date || item.Timestamp.GetValueOrDefault().Date > ToDate.Date)
                return false;

            return true;
        }

        public override bool CanProceedToNextStep() => true;

        internal override void Clear() { }

        internal override void OnResume()
        {
            initialise();
        }
    }
}
