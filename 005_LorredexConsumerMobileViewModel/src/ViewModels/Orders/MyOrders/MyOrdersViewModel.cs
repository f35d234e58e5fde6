/*
 * Loads the signed-in user's orders five at a time and exposes them to a bound view, filtered by
 * active or completed status, an optional search string and a date range. Changing IsActive,
 * either filter date or the range choice clears the list and starts a fresh load through
 * initialise. LoadMoreCommand asks for the next page by skipping the orders already held. Each
 * fresh load bumps loadVersion, and a reply whose version is no longer current, or a page whose
 * list was replaced meanwhile, is thrown away, so overlapping requests cannot mix results. The row
 * commands open tracking, order details or the send-receive flow depending on the order's tracking
 * code, service type and paid state.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;


namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders
{
    public class MyOrdersViewModel : ScreenViewModel
    {
        /// <summary>
        /// True lists active orders and false lists completed ones; it becomes the Status of every
        /// request.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// Set once a reply returns fewer than takeCount orders, it blocks further load-more calls
        /// until a filter change or reset clears it.
        /// </summary>
        private bool hasLoadedAllData;
        /// <summary>
        /// Each fresh load increments this, while load-more calls keep it; initialise compares it
        /// after the await to spot replies that a newer load has overtaken.
        /// </summary>
        private int loadVersion;

        private ObservableCollection<UserOrder> orders;
        private Command loadMoreCommand;
        private Command<UserOrder> trackCommand;
        private Command<UserOrder> viewCommand;
        private Command applySearchCommand;
        private Command clearFiltersCommand;
        private Command openSendReceiveCommand;

        private string searchKey;
        private DateTime startDate;
        private DateTime endDate;
        private OrderListFilterRange filterRange;

        /// <summary>
        /// Page size for each request, and also the threshold for deciding that the last page has
        /// arrived.
        /// </summary>
        private int takeCount = 5;

        /// <summary>
        /// Screen identity, metric section and the logged-in requirement are fixed values for the
        /// base class to read.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.MyOrders;
        public override MetricAppFeature AppFeature => MetricAppFeature.MyLorredex;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.MyOrders;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;

        public bool IsActive
        {
            get => isActive;
            set
            {
                if (isActive == value)
                {
                    return;
                }

                // A real change discards the list and the end-of-data flag, then loads the first
                // page for the other status; setting the same value does nothing.
                isActive = value;
                OnPropertyChanged(nameof(IsActive));
                Orders = null;
                this.hasLoadedAllData = false;
                this.initialise(false);
            }
        }

        /// <summary>
        /// Construction already starts the first load, because clearFilters ends by calling
        /// initialise.
        /// </summary>
        public MyOrdersViewModel()
        {
            this.filterRange = OrderListFilterRange.SpecificDates;
            this.clearFilters();

            this.ApplySearchCommand = new Command(() =>
            {
                this.initialise();
            });

            this.LoadMoreCommand = new Command(() =>
            {
                this.initialise(true);
            });

            this.TrackCommand = new Command<UserOrder>(async order =>
            {
                // Rows without a tracking code are ignored, so the command does nothing on them.
                if (string.IsNullOrEmpty(order.TrackingCode))
                {
                    return;
                }
                await MainViewModel.Navigation.NavigateTo(new TrackTraceResultViewModel(order.TrackingCode));
            });

            this.ViewCommand = new Command<UserOrder>(async order =>
            {
                // Service types 0 and 3 open by item id, and 2, 5, 6 and 9 open by order; any
                // other value does nothing.
                switch (order.ServiceTypeId)
                {
                    case 0:
                    case 3:
                        await MainViewModel.Navigation.NavigateTo(new ViewCCSViewModel(order.ItemId, false));
                        break;
                    case 2:
                    case 5:
                    case 6:
                    case 9:
                        if (order.IsPaid)
                        {
                            await MainViewModel.Navigation.NavigateTo(new OrderDetailsViewModel(order));
                        }
                        else
                        {
                            // An unpaid order is fetched again by reference, and the reply picks
                            // the screen: direct bookings and business users get the details view,
                            // while others resume the send-receive flow with the fetched order. A
                            // null reply leaves the user on this screen.
                            var input = await MainViewModel.GetAppRequestHeader(new OrderGetInput(order.OrderReference, Locale));
                            var authToken = await MainViewModel.GetAuthToken();
                            var getOrderResponse = await Lorredex.Consumer.Mobile.Service.Service.SendReceiveService.GetOrder(input, authToken);
                            if (getOrderResponse != null)
                            {
                                if (getOrderResponse.IsDirectBooking == true || IsBusinessUser)
                                    await MainViewModel.Navigation.NavigateTo(new OrderDetailsViewModel(order));
                                else
                                    await MainViewModel.Navigation.NavigateTo(new SendReceiveViewModel(getOrderResponse));
                            }
                        }
                        break;
                }
            });

            this.ClearFiltersCommand = new Command(() =>
            {
                this.clearFilters();
                // clearFilters has already started a load; this second call bumps loadVersion
                // again, so the earlier reply is dropped and only this one fills the list.
                this.initialise();
            });

            this.OpenSendReceiveCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.SendReceive);
            });
        }

        private void clearFilters()
        {
            // This writes the field, not the IsActive property, so resetting filters does not
            // trigger the property's own reload. A change notification for IsActive is raised
            // so bound controls follow the reset.
            this.isActive = true;
            this.OnPropertyChanged(nameof(IsActive));
            this.SearchKey = null;
            this.filterRange = OrderListFilterRange.SpecificDates;
            this.OnPropertyChanged(nameof(FilterRange));
            // Dates are written to the fields so the date setters' own reloads do not fire; on 15
            // March the range becomes 15 February to 15 March.
            this.startDate = DateTime.Today.AddMonths(-1);
            this.OnPropertyChanged(nameof(FilterStartDate));
            this.endDate = DateTime.Today;
            this.OnPropertyChanged(nameof(FilterEndDate));
            this.Orders = null;
            this.hasLoadedAllData = false;
            this.initialise();
        }

        /// <summary>
        /// Runs as async void, so callers never wait on it and its errors go nowhere else; the
        /// catch logs them and clears IsBusy.
        /// </summary>
        private async void initialise(bool loadMore = false)
        {
            try
            {
                // Once the last page is known, load-more requests stop, but fresh loads always
                // proceed.
                if (this.hasLoadedAllData && loadMore)
                {
                    return;
                }

                this.IsBusy = true;
                // With loadVersion at 4, a fresh load takes 5. A load-more started during it also
                // keeps 5, so it passes the check unless another fresh load begins.
                var version = loadMore ? this.loadVersion : ++this.loadVersion;
                // Captured so that, after the await, a load-more can confirm it still targets the
                // same collection instance.
                var startOrders = this.Orders;
                // Load-more skips what is already held: with 10 orders shown it asks for skip 10,
                // take 5, while a fresh load always starts at skip 0.
                var ordersInput = new UserOrdersInput
                {
                    Status = this.IsActive ? OrderStatus.Active : OrderStatus.Completed,
                    SearchString = this.SearchKey,
                    FromDate = this.FilterStartDate,
                    ToDate = this.FilterEndDate,
                    SkipCount = loadMore ? this.Orders?.Count ?? 0 : 0,
                    TakeCount = this.takeCount
                };
                var header = await MainViewModel.GetAppRequestHeader(ordersInput);
                var authToken = await MainViewModel.GetAuthToken();
                var orders = await MyLorredexService.GetOrderList(header, authToken);
                // A reply for a superseded load, or a page meant for a list that has since been
                // replaced, is dropped.
                if (version != this.loadVersion || (loadMore && !ReferenceEquals(startOrders, this.Orders)))
                {
                    return;
                }
                if (orders == null)
                {
                    LoggingHelper.LogError($"Error Loading Orders ( {this.SearchKey} | {this.FilterStartDate} | {this.FilterEndDate} | {ordersInput.Status} )", "ViewOrders.Init");
                    this.IsBusy = false;
                    return;
                }

                // A short page marks the end, for example 3 orders when 5 were asked. A full page
                // of exactly 5 leaves the flag clear, so one more request may come back empty.
                if (orders.Count() < this.takeCount)
                {
                    this.hasLoadedAllData = true;
                }

                if (loadMore)
                {
                    // The list can be null after a reset, so a load-more creates it before
                    // appending.
                    if (this.Orders == null)
                    {
                        Orders = new ObservableCollection<UserOrder>();
                    }

                    foreach (var order in orders)
                    {
                        this.Orders.Add(order);
                    }
                }
                else
                {
                    // A fresh load replaces the collection rather than clearing it, which changes
                    // the reference that pending load-more replies are checked against.
                    Orders = new ObservableCollection<UserOrder>(orders);
                }

                this.IsBusy = false;
            }
            catch (Exception x)
            {
                LoggingHelper.LogError(x, "ViewOrders.Init");
                this.IsBusy = false;
            }

        }

        /// <summary>
        /// Assigning null or a new collection raises a change notification, while items appended in
        /// place rely on the collection's own notifications.
        /// </summary>
        public ObservableCollection<UserOrder> Orders
        {
            get => orders;
            set
            {
                if (Equals(orders, value))
                {
                    return;
                }

                orders = value;
                OnPropertyChanged(nameof(Orders));
            }
        }


        /// <summary>
        /// The command properties are assigned once in the constructor, and their setters only
        /// notify on a change.
        /// </summary>
        public Command LoadMoreCommand
        {
            get => loadMoreCommand;
            set
            {
                if (Equals(loadMoreCommand, value))
                {
                    return;
                }

                loadMoreCommand = value;
                OnPropertyChanged(nameof(LoadMoreCommand));
            }
        }

        public Command<UserOrder> TrackCommand
        {
            get => trackCommand;
            set
            {
                if (Equals(trackCommand, value))
                {
                    return;
                }

                trackCommand = value;
                OnPropertyChanged(nameof(TrackCommand));
            }
        }

        public Command<UserOrder> ViewCommand
        {
            get => viewCommand;
            set
            {
                if (Equals(viewCommand, value))
                {
                    return;
                }

                viewCommand = value;
                OnPropertyChanged(nameof(ViewCommand));
            }
        }

        public Command ApplySearchCommand
        {
            get => applySearchCommand;
            set
            {
                if (Equals(applySearchCommand, value))
                {
                    return;
                }

                applySearchCommand = value;
                OnPropertyChanged(nameof(ApplySearchCommand));
            }
        }

        public Command ClearFiltersCommand
        {
            get => clearFiltersCommand;
            set
            {
                if (Equals(clearFiltersCommand, value))
                {
                    return;
                }

                clearFiltersCommand = value;
                OnPropertyChanged(nameof(ClearFiltersCommand));
            }
        }

        public Command OpenSendReceiveCommand
        {
            get => openSendReceiveCommand;
            set
            {
                if (Equals(openSendReceiveCommand, value))
                {
                    return;
                }

                openSendReceiveCommand = value;
                OnPropertyChanged(nameof(OpenSendReceiveCommand));
            }
        }

        public string SearchKey
        {
            get => searchKey;
            set
            {
                // Uses an ordinal comparison. A new key only raises a notification, and the search
                // runs when ApplySearchCommand fires.
                if (string.Equals(searchKey, value, StringComparison.Ordinal))
                {
                    return;
                }

                searchKey = value;
                OnPropertyChanged(nameof(SearchKey));
            }
        }

        public DateTime FilterStartDate
        {
            get => this.startDate;
            set
            {
                if (this.startDate == value)
                {
                    return;
                }

                // Any change to either date clears the list and reloads from the first page at
                // once.
                this.startDate = value;
                OnPropertyChanged(nameof(FilterStartDate));
                this.Orders = null;
                this.hasLoadedAllData = false;
                this.initialise();
            }
        }
        public DateTime FilterEndDate
        {
            get => this.endDate;
            set
            {
                if (this.endDate == value)
                {
                    return;
                }

                this.endDate = value;
                OnPropertyChanged(nameof(FilterEndDate));
                this.Orders = null;
                this.hasLoadedAllData = false;
                this.initialise();
            }
        }

        public OrderListFilterRange FilterRange
        {
            get => this.filterRange;
            set
            {
                if (this.filterRange == value)
                {
                    return;
                }

                this.filterRange = value;
                OnPropertyChanged(nameof(FilterRange));
                // Each branch sets the dates through their properties, so changing the start and
                // then the end can start two loads, and the version check keeps only the second.
                // ThreeMonths on 15 June gives 15 March to 15 June.
                switch (this.filterRange)
                {
                    case OrderListFilterRange.ThreeMonths:
                        this.FilterStartDate = DateTime.Today.AddMonths(-3);
                        this.FilterEndDate = DateTime.Today;
                        break;
                    case OrderListFilterRange.SixMonths:
                        this.FilterStartDate = DateTime.Today.AddMonths(-6);
                        this.FilterEndDate = DateTime.Today;
                        break;
                    // SpecificDates and any unlisted value both reset to the month up to today.
                    case OrderListFilterRange.SpecificDates:
                        this.FilterStartDate = DateTime.Today.AddMonths(-1);
                        this.FilterEndDate = DateTime.Today;
                        break;
                    default:
                        this.FilterStartDate = DateTime.Today.AddMonths(-1);
                        this.FilterEndDate = DateTime.Today;
                        break;

                }



            }
        }



        /// <summary>
        /// These lifecycle overrides only forward to the like-named lower-case methods, and none of
        /// them reloads the list here.
        /// </summary>
        public override void HandleLocaleChange()
        {
            this.handleLocaleChange();
        }

        public override void OnResume()
        {
            this.onResume();
        }

        public override void OnStart()
        {
            this.onStart();
        }
    }
}
