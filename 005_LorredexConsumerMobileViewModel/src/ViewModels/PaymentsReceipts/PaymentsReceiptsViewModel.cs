/*
 * Lists the logged-in user's payments and receipts for a date range and optional search text, and
 * opens an item either as a downloaded receipt when paid or as its order screen when unpaid.
 * Setting FilterStartDate or FilterEndDate reloads the list; FilterRange sets both dates through
 * those setters, so one range change causes up to two reloads, while clearFilters writes the
 * backing fields directly and reloads once. initialise sends the filters to PaymentService, drops
 * unpaid domestic and postage items, and sorts unpaid items first, newest first. ViewCommand picks
 * the service to download from, or the view model to open, by IsPaid and ServiceTypeId.
 */
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.PaymentsReceipts
{
    public class PaymentsReceiptsViewModel : ScreenViewModel
    {
        private ObservableCollection<PaymentAndReceiptItem> items;
        private Command<PaymentAndReceiptItem> viewCommand;
        private Command applySearchCommand;
        private Command clearFiltersCommand;
        /// <summary>
        /// Backing fields for the filter dates; clearFilters writes them directly to avoid the
        /// reloads the public setters trigger.
        /// </summary>
        private DateTime startDate;
        private DateTime endDate;
        private OrderListFilterRange filterRange;
        private string searchKey;

        public override ScreenType ScreenType => ScreenType.PaymentsReceipts;
        public override MetricAppFeature AppFeature => MetricAppFeature.PaymentsReceipts;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.List;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;
        public ObservableCollection<PaymentAndReceiptItem> Items
        {
            get => items;
            set
            {
                if (Equals(items, value)) return;
                items = value;

                OnPropertyChanged(nameof(Items));
            }
        }
        public Command<PaymentAndReceiptItem> ViewCommand
        {
            get => viewCommand;
            set
            {
                if (Equals(viewCommand, value)) return;
                viewCommand = value;

                OnPropertyChanged(nameof(ViewCommand));
            }
        }
        public Command ApplySearchCommand
        {
            get => applySearchCommand;
            set
            {
                if (Equals(applySearchCommand, value)) return;
                applySearchCommand = value;

                OnPropertyChanged(nameof(ApplySearchCommand));
            }
        }

        public Command ClearFiltersCommand
        {
            get => clearFiltersCommand;
            set
            {
                if (Equals(clearFiltersCommand, value)) return;
                clearFiltersCommand = value;

                OnPropertyChanged(nameof(ClearFiltersCommand));
            }
        }
        public DateTime FilterStartDate
        {
            get => startDate;
            set
            {
                // DateTime equality compares ticks, so only a real change reaches the reload
                // below.
                if (startDate == value) return;
                startDate = value;

                OnPropertyChanged(nameof(FilterStartDate));
                // Every effective date change starts a new fetch; initialise is async void, so
                // overlapping fetches can finish in any order and the last one to finish sets
                // Items.
                initialise();
            }
        }
        public DateTime FilterEndDate
        {
            get => endDate;
            set
            {
                if (endDate == value) return;
                endDate = value;

                OnPropertyChanged(nameof(FilterEndDate));
                initialise();
            }
        }
        public OrderListFilterRange FilterRange
        {
            get => filterRange;
            set
            {
                // Re-selecting the current range does nothing, so the dates are not reset.
                if (filterRange == value) return;
                filterRange = value;

                OnPropertyChanged(nameof(FilterRange));

                switch (filterRange)
                {
                    case OrderListFilterRange.ThreeMonths:
                        // AddMonths clamps to the last valid day of the target month, so from a
                        // 31st, three months back can land on the 28th, 29th or 30th.
                        FilterStartDate = DateTime.Today.AddMonths(-3);
                        FilterEndDate = DateTime.Today;
                        break;
                    case OrderListFilterRange.SixMonths:
                        FilterStartDate = DateTime.Today.AddMonths(-6);
                        FilterEndDate = DateTime.Today;
                        break;
                    case OrderListFilterRange.SpecificDates:
                    // SpecificDates shares the default branch and resets the range to the last
                    // month; the chosen dates come afterwards through the date setters.
                    default:
                        FilterStartDate = DateTime.Today.AddMonths(-1);
                        FilterEndDate = DateTime.Today;
                        break;
                }
            }
        }
        public string SearchKey
        {
            get => searchKey;
            set
            {
                // Ordinal comparison, so null and empty count as different values. Changing the
                // search text does not reload the list; ApplySearchCommand does.
                if (string.Equals(searchKey, value, StringComparison.Ordinal)) return;
                searchKey = value;

                OnPropertyChanged(nameof(SearchKey));
            }
        }

        public PaymentsReceiptsViewModel()
        {
            // Applying a search reruns the load with the current dates and search text.
            ApplySearchCommand = new Command(initialise);
            ClearFiltersCommand = new Command(clearFilters);
            ViewCommand = new Command<PaymentAndReceiptItem>(async item =>
            {
                // Paid items open a receipt file; unpaid items open the order itself.
                if (item.IsPaid)
                {
                    switch (item.ServiceTypeId)
                    {
                        case ServiceType.Customs:
                            try
                            {
                                IsBusy = true;
                                string customsReference = item.LorredexId;
                                string languageCode = Locale;
                                string authToken = await MainViewModel.GetAuthToken();

                                // The response is not null-checked here, so a null response fails
                                // on response.Content below and ends in the catch, which shows the
                                // download alert.
                                DownloadOutput response = await CustomsService.DownloadReceiptWEB(3, customsReference, " ", languageCode, authToken);

                                string filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName);
                                // The viewer is titled with the item's InvoiceNo, while the file
                                // is saved under the name the service returned.
                                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(item.InvoiceNo, filePath));
                                IsBusy = false;
                            }
                            catch (Exception ex)
                            {
                                LoggingHelper.LogError(ex, "Customs.DownloadReceipt");
                                await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body");
                                IsBusy = false;
                            }
                            break;
                        case ServiceType.BuyPostage:
                            {
                                // The input is built before the try, so only the network and file
                                // steps are covered by the catch.
                                var buyPostageInput = new BuyPostageDownloadReceiptInput { LanguageCode = Locale, OrderReference = item.LorredexId };
                                try
                                {
                                    IsBusy = true;
                                    var request = await MainViewModel.GetAppRequestHeader(buyPostageInput);
                                    var authToken = await MainViewModel.GetAuthToken();

                                    DownloadOutput response = await BuyPostageService.DownloadReceipt(request, authToken);
                                    if (response == null)
                                    {
                                        await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body");
                                        IsBusy = false;
                                        // This break leaves the switch, which skips the save and
                                        // navigation steps below.
                                        break;
                                    }

                                    string filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName);
                                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(item.InvoiceNo, filePath));
                                    IsBusy = false;
                                }
                                catch (Exception ex)
                                {
                                    LoggingHelper.LogError(ex, "BuyPostage.DownloadReceipt");

                                    await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body");
                                    IsBusy = false;
                                }
                            }
                            break;
                        // All three domestic order types share one receipt endpoint in
                        // SendReceiveService.
                        case ServiceType.DomesticConsignment:
                        case ServiceType.DomesticExpress:
                        case ServiceType.DomesticIncoming:
                            {
                                var downloadReceiptInput = new DownloadReceiptInput { LanguageCode = Locale, OrderReference = item.LorredexId };
                                try
                                {
                                    IsBusy = true;
                                    var request = await MainViewModel.GetAppRequestHeader(downloadReceiptInput);
                                    var authToken = await MainViewModel.GetAuthToken();

                                    DownloadOutput response = await SendReceiveService.DownloadReceipt(request, authToken);
                                    if (response == null)
                                    {
                                        await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body");
                                        IsBusy = false;
                                        break;
                                    }

                                    string filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response.Content), response.FileName);
                                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(item.InvoiceNo, filePath));
                                    IsBusy = false;
                                }
                                catch (Exception ex)
                                {
                                    LoggingHelper.LogError(ex, "SendReceive.DownloadReceipt");
                                    await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body");
                                    IsBusy = false;
                                }
                            }
                            break;
                    }
                }
                else
                {
                    // Service types not named in either switch do nothing when tapped.
                    switch (item.ServiceTypeId)
                    {
                        case ServiceType.Customs:
                            {
                                // Customs orders are opened by a numeric id, so a non-numeric
                                // LorredexId does nothing.
                                if (int.TryParse(item.LorredexId, out var customsId))
                                {
                                    await MainViewModel.Navigation.NavigateTo(new ViewCCSViewModel(customsId, false));
                                }
                            }
                            break;
                        case ServiceType.DomesticConsignment:
                        case ServiceType.DomesticExpress:
                        case ServiceType.BuyPostage:
                        case ServiceType.DomesticIncoming:
                            {
                                // InvoiceDate is text parsed with DateTime.Parse, which uses the
                                // current culture; this branch has no try/catch.
                                await MainViewModel.Navigation.NavigateTo(new OrderDetailsViewModel(DateTime.Parse(item.InvoiceDate), (int)item.ServiceTypeId, item.LorredexId, true, item.IsPaid, item.Amount));
                            }
                            break;
                    }
                }
            });

            // Clearing the filters in the constructor also performs the first load.
            clearFilters();
        }

        /// <summary>
        /// Resets the filters to SpecificDates covering the last month up to today, which is the
        /// same window FilterRange's default branch sets. The backing fields are assigned directly
        /// and the notifications raised by hand, so there is one reload instead of two from the
        /// date setters plus one from FilterRange. SearchKey goes through its setter, which does
        /// not reload.
        /// </summary>
        public void clearFilters()
        {
            SearchKey = string.Empty;
            startDate = DateTime.Today.AddMonths(-1);
            OnPropertyChanged(nameof(FilterStartDate));
            endDate = DateTime.Today;
            OnPropertyChanged(nameof(FilterEndDate));
            filterRange = OrderListFilterRange.SpecificDates;
            OnPropertyChanged(nameof(FilterRange));

            initialise();
        }

        private async void initialise()
        {
            var input = new PaymentsReceiptsInput
            {
                FromDate = FilterStartDate,
                ToDate = FilterEndDate,
                SearchPhrase = string.IsNullOrWhiteSpace(SearchKey)
                    ? null
                    : SearchKey
            };

            try
            {
                var request = await MainViewModel.GetAppRequestHeader(input);
                List<PaymentAndReceiptItem> response;
                var authToken = await MainViewModel.GetAuthToken();

                response = await PaymentService.GetPaymentsReceipts(request, authToken);

                // A null response shows an empty list instead of keeping the previous results.
                if (response == null)
                {
                    Items = new ObservableCollection<PaymentAndReceiptItem>();
                    return;
                }

                // Keeps every paid item, and keeps an unpaid item only if its type is not one of
                // the four listed, for example Customs. OrderBy(IsPaid) puts false before true, so
                // unpaid items come first. ThenByDescending then compares InvoiceDate as text, the
                // same string ViewCommand parses with DateTime.Parse.
                var tempItems = response
                .Where(i => i.IsPaid || (i.ServiceTypeId != ServiceType.DomesticConsignment && i.ServiceTypeId != ServiceType.DomesticExpress && i.ServiceTypeId != ServiceType.BuyPostage && i.ServiceTypeId != ServiceType.DomesticIncoming))
                .OrderBy(i => i.IsPaid)
                .ThenByDescending(i => i.InvoiceDate);

                Items = new ObservableCollection<PaymentAndReceiptItem>(tempItems);

                OnPropertyChanged(nameof(Items));
            }
            catch (Exception ex)
            {
                // On failure the previous Items stay visible; this method never touches IsBusy.
                LoggingHelper.LogError(ex, "PaymentsReceiptsList.Initialise");
            }
        }

        public override void HandleLocaleChange() { handleLocaleChange(); }
        public override void OnResume() { onResume(); }
        public override void OnStart() { onStart(); }
    }
}
