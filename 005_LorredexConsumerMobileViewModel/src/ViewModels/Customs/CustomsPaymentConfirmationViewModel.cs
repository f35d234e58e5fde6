/*
 * Shows the confirmation after a customs payment and lets the user open its receipt. The
 * constructor keeps the CCS id for the receipt request and exposes the PO number for display.
 * ViewOrderCommand runs viewReceipt, which downloads the receipt with the current locale and auth
 * token, saves it to local storage and navigates to the viewer for that file. With no screen
 * requirements, it opens whether or not a user is logged in.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs
{
    /// <summary>
    /// Shown once a customs declaration has been paid: its PO number and the receipt.
    /// </summary>
    public class CustomsPaymentConfirmationViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.CustomsPaymentConfirmation;
        public override MetricAppFeature AppFeature => MetricAppFeature.Customs;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.PaymentConfirmation;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();

        private readonly int ccsId;

        public CustomsPaymentConfirmationViewModel(int ccsId, string poNumber)
        {
            this.ccsId = ccsId;
            WisePONumber = poNumber;
            ViewOrderCommand = new Command(viewReceipt);
        }

        public string WisePONumber { get; }

        /// <summary>
        /// Opens the payment receipt in the file viewer.
        /// </summary>
        public Command ViewOrderCommand { get; }

        /// <summary>
        /// async void because it runs from a command; a failure in downloading, decoding, saving or
        /// navigating is caught here, logged and shown as a download-failed alert.
        /// </summary>
        private async void viewReceipt()
        {
            IsBusy = true;
            try
            {
                var receipt = await CustomsService.DownloadReceiptWEB((int)ServiceType.Customs, ccsId.ToString(), " ", Locale, await MainViewModel.GetAuthToken());
                // The receipt content arrives as Base64 text, is decoded to bytes and written
                // under the receipt's own file name; the returned path is what the viewer opens.
                var filePath = MainViewModel.StorageHelper.SaveFile(Convert.FromBase64String(receipt.Content), receipt.FileName);
                // Busy is cleared before the viewer opens, and in the catch before the alert, so
                // both paths end not busy.
                IsBusy = false;
                await MainViewModel.Navigation.NavigateTo(FileViewerHelper.OpenFile(WisePONumber, filePath));
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "CustomsPaymentConfirmation.DownloadReceipt");
                IsBusy = false;
                await MainViewModel.Navigation.ShowAlertTranslated("error.download_failed", "error.download_failed_body", "alert.ok");
            }
        }
    }
}
