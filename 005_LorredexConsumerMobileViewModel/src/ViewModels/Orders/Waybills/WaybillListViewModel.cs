/*
 * Lists the logged-in user's waybills between a start and an end date, and lets the user open a
 * waybill's detail, track it, start a send-receive flow or reset the filters. Every fetch goes
 * through initialise, which builds a request from FilterStartDate and FilterEndDate and replaces
 * the Waybills collection with the result. Changing either date through its property triggers a
 * fresh fetch, and FilterRange sets both dates from a preset, so picking a range reloads the list.
 * The constructor and ClearFiltersCommand write the backing fields directly, so each fetches only
 * once.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.Model.Order.Waybill;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Waybills
{
    public class WaybillListViewModel : ScreenViewModel
    {
        private ObservableCollection<Model.Order.Waybill.Waybill> waybills;

        private Command<Model.Order.Waybill.Waybill> viewCommand;
        private Command<Model.Order.Waybill.Waybill> trackCommand;
        private Command openSendReceiveCommand;
        private Command clearFiltersCommand;

        private string searchKey;

        /// <summary>
        /// These are the backing fields for the filter; writing them directly skips the fetch that
        /// the property setters trigger.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;
        private OrderListFilterRange filterRange;

        public override ScreenType ScreenType => ScreenType.WaybillList;
        public override MetricAppFeature AppFeature => MetricAppFeature.Waybill;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.List;
        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.UserLoggedIn;

        public ObservableCollection<Model.Order.Waybill.Waybill> Waybills
        {
            get { return waybills; }
            set
            {
                if (Equals(waybills, value))
                    return;

                waybills = value; OnPropertyChanged();
            }
        }

        public Command<Model.Order.Waybill.Waybill> ViewCommand
        {
            get { return viewCommand; }
            set
            {
                if (Equals(viewCommand, value))
                    return;

                viewCommand = value; OnPropertyChanged();
            }
        }

        public Command<Model.Order.Waybill.Waybill> TrackCommand
        {
            get { return trackCommand; }
            set
            {
                if (Equals(trackCommand, value))
                    return;

                trackCommand = value; OnPropertyChanged();
            }
        }

        public Command OpenSendReceiveCommand
        {
            get { return openSendReceiveCommand; }
            set
            {
                if (Equals(openSendReceiveCommand, value))
                    return;

                openSendReceiveCommand = value; OnPropertyChanged();
            }
        }

        public Command ClearFiltersCommand
        {
            get { return clearFiltersCommand; }
            set
            {
                if (Equals(clearFiltersCommand, value))
                    return;

                clearFiltersCommand = value; OnPropertyChanged();
            }
        }

        public string SearchKey
        {
            get { return searchKey; }
            set
            {
                if (string.Equals(searchKey, value, StringComparison.Ordinal))
                    return;

                searchKey = value; OnPropertyChanged();
            }
        }

        public DateTime FilterStartDate
        {
            get { return startDate; }
            set
            {
                if (startDate == value)
                    return;

                startDate = value;
                OnPropertyChanged();
                // Each change of a date starts a fetch at once without awaiting it. Several
                // changes in a row start several fetches, and each one replaces Waybills when it
                // completes.
                initialise();
            }
        }

        public DateTime FilterEndDate
        {
            get { return endDate; }
            set
            {
                if (endDate == value)
                    return;

                endDate = value;
                OnPropertyChanged();
                initialise();
            }
        }

        public OrderListFilterRange FilterRange
        {
            get { return filterRange; }
            set
            {
                if (filterRange == value)
                    return;

                filterRange = value;
                OnPropertyChanged();

                // Each preset ends today and starts a fixed number of months back. Example: from
                // the default one-month range, picking ThreeMonths changes only the start date, so
                // one fetch runs; the end date is already today, so its setter returns early.
                switch(filterRange)
                {
                    case OrderListFilterRange.ThreeMonths:
                    FilterStartDate = DateTime.Today.AddMonths(-3);
                    FilterEndDate = DateTime.Today;
                    break;
                    case OrderListFilterRange.SixMonths:
                    FilterStartDate = DateTime.Today.AddMonths(-6);
                    FilterEndDate = DateTime.Today;
                    break;
                    // SpecificDates and any other value reset to the one-month default that the
                    // constructor also uses.
                    case OrderListFilterRange.SpecificDates:
                    default:
                    FilterStartDate = DateTime.Today.AddMonths(-1);
                    FilterEndDate = DateTime.Today;
                    break;
                }
            }
        }

        public WaybillListViewModel()
        {
            // The fields are set directly so no fetch runs for each assignment; the single
            // initialise call at the end loads the list.
            startDate = DateTime.Today.AddMonths(-1);
            endDate = DateTime.Today;
            filterRange = OrderListFilterRange.SpecificDates;

            OpenSendReceiveCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.SendReceive);
            });

            ClearFiltersCommand = new Command(() =>
            {
                // Restores the constructor defaults through the fields, then raises change
                // notifications by hand so bound controls update without three separate fetches.
                startDate = DateTime.Today.AddMonths(-1);
                endDate = DateTime.Today;
                filterRange = OrderListFilterRange.SpecificDates;

                OnPropertyChanged(nameof(FilterStartDate));
                OnPropertyChanged(nameof(FilterEndDate));
                OnPropertyChanged(nameof(FilterRange));

                SearchKey = null;

                initialise();
            });

            ViewCommand = new Command<Model.Order.Waybill.Waybill>(async waybill =>
            {
                // The detail screen is identified by the tapped item's shipment type, manifest
                // number and waybill number.
                WaybillDetailViewModel detailViewModel = new WaybillDetailViewModel(waybill.ShipmentType, waybill.ManifestNo, waybill.WaybillNo);
                await MainViewModel.Navigation.NavigateTo(detailViewModel);
            });

            TrackCommand = new Command<Model.Order.Waybill.Waybill>(async (waybill) =>
            {
                // Tracking uses the waybill's tracking number, not its waybill number.
                var trackTraceViewModel = new TrackTraceResultViewModel(waybill.TrackingNo);
                await MainViewModel.Navigation.NavigateTo(trackTraceViewModel);
            });

            initialise();
        }

        private async void initialise()
        {
            var request = new GetWaybillsInput()
            {
                FromDate = FilterStartDate,
                ToDate = FilterEndDate
            };

            try
            {
                // The request is wrapped in the app request header, and the auth token is sent
                // alongside it.
                AppRequestHeaderContainer<GetWaybillsInput> header = await MainViewModel.GetAppRequestHeader<GetWaybillsInput>(request);
                string authToken = await MainViewModel.GetAuthToken();
                IEnumerable<Model.Order.Waybill.Waybill> waybillResults = await Service.Service.MyLorredexService.GetWaybills(header, authToken);
                // A null result becomes an empty collection, so the list binding gets a collection
                // rather than null.
                if (waybillResults == null)
                    Waybills = new ObservableCollection<Model.Order.Waybill.Waybill>();
                else
                    Waybills = new ObservableCollection<Model.Order.Waybill.Waybill>(waybillResults);
            }
            catch (Exception ex)
            {
                // On any failure the error is logged and Waybills keeps its previous value, which
                // is null if no fetch has succeeded yet.
                LoggingHelper.LogError(ex, "WaybillList.Initialise", "initialise");
            }
        }

        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }

        public override void OnResume()
        {
            onResume();
        }

        public override void OnStart()
        {
            onStart();
        }
    }
}
