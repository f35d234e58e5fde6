/*
 * Loads one waybill's detail and the logged-in user's country for a detail screen, and downloads
 * the waybill's attached documents on request. The constructor starts an async void load and does
 * not wait for it: the waybill is fetched, then the user, then the user's country names are
 * combined into one TranslationString. The view binds to Waybill, UserDetail, UserCountry and
 * DownloadFileCommand, which raise change notifications only when the value differs. Both the load
 * and the download set IsBusy while they run, clear it on every exit, and log exceptions instead
 * of rethrowing them.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Order.Waybill;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Waybills
{
    public class WaybillDetailViewModel : ScreenViewModel
    {
        private Command<CustomerShipmentDocuments> downloadFileCommand;
        private WaybillDetail waybill;
        private User userDetail;
        private TranslationString userCountry;

        public override ScreenType ScreenType => ScreenType.WaybillDetail;
        public override MetricAppFeature AppFeature => MetricAppFeature.Waybill;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Detail;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.UserLoggedIn;
        public WaybillDetail Waybill
        {
            get => waybill;
            set
            {
                // Equals guard: assigning the same object, or one equal by Equals, raises no
                // PropertyChanged, so bound views are not refreshed needlessly.
                if (Equals(waybill, value)) return;
                waybill = value;

                OnPropertyChanged(nameof(Waybill));
            }
        }
        public User UserDetail
        {
            get => userDetail;
            set
            {
                if (Equals(userDetail, value)) return;
                userDetail = value;

                OnPropertyChanged(nameof(UserDetail));
            }
        }
        public TranslationString UserCountry
        {
            get => userCountry;
            set
            {
                if (Equals(userCountry, value)) return;
                userCountry = value;

                OnPropertyChanged(nameof(UserCountry));
            }
        }
        public Command<CustomerShipmentDocuments> DownloadFileCommand
        {
            get => downloadFileCommand;
            set
            {
                if (Equals(downloadFileCommand, value)) return;
                downloadFileCommand = value;

                OnPropertyChanged(nameof(DownloadFileCommand));
            }
        }

        public WaybillDetailViewModel(string shipmentType, string manifestNo, int waybillNo)
        {
            // initialise is async void, so the constructor returns at its first await and the
            // command below is set before any data arrives.
            initialise(shipmentType, manifestNo, waybillNo);

            DownloadFileCommand = new Command<CustomerShipmentDocuments>(async doc =>
            {
                IsBusy = true;
                try
                {
                    // The document's LinkId is wrapped in the app request header; the service
                    // answers with the file content as a base64 string.
                    var identifier = await MainViewModel.GetAppRequestHeader(doc.LinkId);
                    var authToken = await MainViewModel.GetAuthToken();
                    var response = await MyLorredexService.DownloadWaybillDocument(identifier, authToken);
                    // A null response ends the download quietly, with no alert, after clearing the
                    // busy flag.
                    if (response == null)
                    {
                        IsBusy = false;
                        return;
                    }

                    // Convert.FromBase64String throws a FormatException on malformed text, which
                    // the catch below logs.
                    string filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(response), doc.FileName);
                    await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(doc.FileName, filePath));
                    IsBusy = false;
                }
                catch (Exception ex)
                {
                    // Failures are only logged; the user sees the busy indicator stop and nothing
                    // else.
                    LoggingHelper.LogError(ex, "Waybill.DownloadDocument");
                    IsBusy = false;
                }
            });
        }

        /// <summary>
        /// Exceptions are only logged, so a failed call leaves Waybill or UserDetail unset.
        /// </summary>
        private async void initialise(string shipmentType, string manifestNo, int waybillNo)
        {
            // Busy is raised before the first await, so the indicator shows as soon as the screen
            // is built.
            IsBusy = true;
            try
            {
                var waybillDetailRequest = await MainViewModel.GetAppRequestHeader(new GetWaybillDetailInput
                {
                    ManifestNo = manifestNo,
                    ShipmentType = shipmentType,
                    WaybillNo = waybillNo
                });
                var authToken = await MainViewModel.GetAuthToken();
                // The waybill is set before the user is requested, so the screen can show it even
                // if the user call then fails.
                Waybill = await MyLorredexService.GetWaybillDetail(waybillDetailRequest, authToken);

                // A fresh auth token is requested here rather than reusing the one above.
                UserDetail = await MyLorredexService.GetUser(await MainViewModel.GetAuthToken());

                // IsBusy is cleared before the country is read; if UserDetail or its Country is
                // null, the resulting exception is logged by the catch and UserCountry stays
                // unset.
                IsBusy = false;
                Country country = UserDetail.Country;
                // The four country names are passed in the order EN, IS, FO, DA.
                UserCountry = new TranslationString(country.CountryNameEN, country.CountryNameIS, country.CountryNameFO, country.CountryNameDA);
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "Waybill.Initialise");
                IsBusy = false;
            }
        }

        /// <summary>
        /// Lifecycle overrides only forward to the base class helpers.
        /// </summary>
        public override void HandleLocaleChange() { handleLocaleChange(); }
        public override void OnResume() { onResume(); }
        public override void OnStart() { onStart(); }
    }
}
