/*
 * Drives a four-step manual payment flow: entering an invoice or PO number with a payment code,
 * showing the fetched invoice and asking for an email, showing the payment web page while polling
 * for a receipt, and a confirmation step. ProceedCommand runs proceed, which checks the current
 * step's fields and then calls goToConfirmation or goToPayment. Those methods get a request header
 * and auth token from MainViewModel and fetch payment info from PaymentService. The two concrete
 * classes differ only in screen type and metric values, and the screen type selects the service
 * type id sent with every request. The polling loop, GoBack and onPaymentSuccessful share the
 * shouldPoll and pollGeneration fields to stop or replace polling.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using System;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.Pay_Invoice
{
    /// <summary>
    /// Generic page to allow a user to manually enter in an invoice number/PO number to pay without scanning a barcode
    /// </summary>
    public class PayInvoiceViewModel : PayInvoiceCustomsViewModel
    {
        /// <summary>
        /// Because this is the PayInvoices screen type, IsPayInvoice in the base class is true and
        /// requests use the pay invoice service id.
        /// </summary>
        public override ScreenType ScreenType { get { return ScreenType.PayInvoices; } }
        public override MetricAppFeature AppFeature => MetricAppFeature.PayInvoice;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.PayInvoice;
    }

    /// <summary>
    /// Extension of GenericPayInvoice view model
    /// </summary>
    public class PayCustomsViewModel : PayInvoiceCustomsViewModel
    {
        /// <summary>
        /// Any screen type other than PayInvoices makes IsPayInvoice false, so this screen uses the
        /// customs service id.
        /// </summary>
        public override ScreenType ScreenType { get { return ScreenType.PayCustoms; } }
        public override MetricAppFeature AppFeature => MetricAppFeature.Customs;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.PayCustoms;
    }

    /// <summary>
    /// Allows a user to manually enter in an invoice number/PO number to pay without scanning a barcode
    /// </summary>
    public abstract class PayInvoiceCustomsViewModel : ScreenViewModel
    {
        public bool IsPayInvoice => ScreenType == ScreenType.PayInvoices;

        /// <summary>
        /// Sent as PaymentType in info requests, as transactionType for the payment URL and as the
        /// type for receipt lookups and status updates.
        /// </summary>
        public int ServiceTypeId => IsPayInvoice ? 				// customs or pay invoice differnet service ID
			8 			// pay invoice = 8
			: 7;				// customs = 7

		public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

		/// <summary>
		/// proceed and GoBack use the values 0 to 3, and the setter raises a change only when the
		/// value differs.
		/// </summary>
		private int currentStep;
        public int CurrentStep 					// current step on screem
		{
            get { return currentStep; }
            set
            {
                if (currentStep == value)
                    return;

                currentStep = value;
                OnPropertyChanged(nameof(CurrentStep));
            }
        }

        private string invoiceNumber;
        public string InvoiceNumber						// invoice number
		{
            get { return invoiceNumber; }
            set
            {
                // The comparison is ordinal, and two nulls count as equal, so clearing an already
                // empty field raises no change.
                if (string.Equals(invoiceNumber, value, StringComparison.Ordinal))
                    return;

                invoiceNumber = value;
                OnPropertyChanged(nameof(InvoiceNumber));
            }
        }

        private string paymentCode;
        public string PaymentCode				// UID
		{
            get { return paymentCode; }
            set
            {
                if (string.Equals(paymentCode, value, StringComparison.Ordinal))
                    return;

                paymentCode = value;
                OnPropertyChanged(nameof(PaymentCode));
            }
        }

        private string paymentUrl;
        public string PaymentUrl				// vPOS url for web frame
		{
            get { return paymentUrl; }
            set
            {
                if (string.Equals(paymentUrl, value, StringComparison.Ordinal))
                    return;

                paymentUrl = value;
                OnPropertyChanged(nameof(PaymentUrl));
            }
        }

        private string email;
        public string Email						// email address where receipt is sent to
		{
            get { return email; }
            set
            {
                if (string.Equals(email, value, StringComparison.Ordinal))
                    return;

                email = value;
                OnPropertyChanged(nameof(Email));
            }
        }

        private PaymentInfo paymentInfo;
        public PaymentInfo PaymentInfo		// object holding invoice info
		{
            get { return paymentInfo; }
            set
            {
                // Equals(object, object) compares references unless PaymentInfo overrides
                // equality, so assigning a new object with the same data still raises a change.
                if (Equals(paymentInfo, value))
                    return;

                paymentInfo = value;
                OnPropertyChanged(nameof(PaymentInfo));
            }
        }

        private Command proceedCommand;
        public Command ProceedCommand 			// next step action
		{
            get { return proceedCommand; }
            set
            {
                if (Equals(proceedCommand, value))
                    return;

                proceedCommand = value;
                OnPropertyChanged(nameof(ProceedCommand));
            }
        }

        private Command clearCommand;
        public Command ClearCommand				// clear action of UID and invoice number
        {
            get { return clearCommand; }
            set
            {
                if (Equals(clearCommand, value))
                    return;

                clearCommand = value;
                OnPropertyChanged(nameof(ClearCommand));
            }
        }

        /// <summary>
        /// Both commands are created once here and run the private proceed and clear methods.
        /// </summary>
        public PayInvoiceCustomsViewModel()
        {
            ProceedCommand = new Command(proceed);
            ClearCommand = new Command(clear);
        }

        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }

        public override void OnStart()
        {
            onStart();
        }

        public override void OnResume()
        {
            onResume();
        }

        private void proceed()
        {
            // This is set before the checks, so an early return leaves validation errors visible.
            // It goes back to false only when the step's fields pass.
            ForceShowValidationErrors = true;

            switch (CurrentStep)
            {
                // page with fields
                case 0:
                    // A value made only of spaces passes this check and is trimmed to an empty
                    // string before the request is sent.
                    if (string.IsNullOrEmpty(InvoiceNumber))
                        return;

                    if (string.IsNullOrEmpty(PaymentCode))
                        return;

                    ForceShowValidationErrors = false;
                    // goToConfirmation is async void, so proceed returns before the request
                    // finishes and the step changes later.
                    goToConfirmation();
                    break;

                //page with invoice details
                case 1:
					if (string.IsNullOrEmpty(Email))			// if user doesnt have an email, do not proceed
						return;

                    ForceShowValidationErrors = false;
                    goToPayment();
                    break;

                // page with vPOS iframe page: the receipt's polling alone completes it
                case 2:
                // page with vPOS confirmation
                case 3:
                    break;
            }
        }

        private async void goToConfirmation()	// retrieve invoice info
		{
            // proceed has already ruled out null, so Trim is safe here. The trimmed values are
            // written back through the setters so the fields show them.
            InvoiceNumber = InvoiceNumber.Trim();
            PaymentCode = PaymentCode.Trim();
            PaymentInfoRequest data = new PaymentInfoRequest
            {
                InvoiceOrPONumber = InvoiceNumber,
                PaymentType = ServiceTypeId,
                ReferenceCode = PaymentCode
            };

            try
            {
                // The header is built from the request data, and the auth token is fetched
                // separately. GetPaymentInfo needs both.
                var header = await MainViewModel.GetAppRequestHeader(data);
                var authToken = await MainViewModel.GetAuthToken();
                var paymentInfo = await PaymentService.GetPaymentInfo(header, authToken);
                // The result is stored even when nothing is owed, so the view may show it while
                // the step stays at 0.
                PaymentInfo = paymentInfo;

                // An outstanding amount of 12.50 moves to step 1. An amount of 0 or below shows
                // the no-amount alert and stays on step 0.
                if (PaymentInfo.OutstandingAmount > 0)
                    CurrentStep = 1;
                else
                    await MainViewModel.Navigation.ShowAlertTranslated("pay_invoice.no_amount_title",
                        "pay_invoice.no_amount_body", "alert.ok");
            }
            catch (Exception e)
            {
                // Any failure in the header, token or service call is logged, and a generic alert
                // is shown. The step does not change.
                LoggingHelper.LogError(e, "PayInvoice.GoToPayment");
                await MainViewModel.Navigation.ShowAlertTranslated("pay_invoice.error_title",
                    "pay_invoice.error_body", "alert.ok");
            }
        }

        private void clear()
        {
            // Only these two fields are cleared. Email and PaymentInfo keep their values.
            InvoiceNumber = null;
            PaymentCode = null;
        }

        /// <summary>
        /// From step 0 this leaves the screen. From any later step it returns to the first step and
        /// clears shouldPoll, so a running polling loop exits at its next check after the current
        /// delay.
        /// </summary>
        public async void GoBack()
        {
            if (CurrentStep == 0)
                await MainViewModel.Navigation.NavigateBack();
            else
            {
                shouldPoll = false;
                CurrentStep = 0;
            }
        }

        /// <summary>
        /// Payment info is fetched again instead of reusing PaymentInfo, so the amount sent for the
        /// payment URL is the latest outstanding amount.
        /// </summary>
        private async void goToPayment()		// retrieve vPOS url
		{
            InvoiceNumber = InvoiceNumber.Trim();
            PaymentCode = PaymentCode.Trim();
            PaymentInfoRequest data = new PaymentInfoRequest
            {
                InvoiceOrPONumber = InvoiceNumber,
                PaymentType = ServiceTypeId,
                ReferenceCode = PaymentCode
            };

            try
            {
                var header = await MainViewModel.GetAppRequestHeader(data);
                var authToken = await MainViewModel.GetAuthToken();
                var paymentInfo = await PaymentService.GetPaymentInfo(header, authToken);

                if (paymentInfo.OutstandingAmount > 0)
                {
                    string locale = Locale;
                    int transactionType = ServiceTypeId;
                    string invoiceNo = InvoiceNumber;
                    decimal currentAmount = paymentInfo.OutstandingAmount;
                    string emailAddress = Email;
                    var uid = PaymentCode;
                    // A fresh auth token is requested before the payment URL call.
                    authToken = await MainViewModel.GetAuthToken();
                    var scrambledDeviceID = await MainViewModel.GetScrambledDeviceID();
                    var paymentURL = await PaymentService.GetPaymentURL(locale, transactionType, invoiceNo, currentAmount, emailAddress, uid, authToken, scrambledDeviceID);
                    PaymentUrl = paymentURL;
                    // The step is set to 2 before polling starts. startPolling is not awaited and
                    // returns to this method at its first await.
                    CurrentStep = 2;
                    startPolling();
                }
                else
                    await MainViewModel.Navigation.ShowAlertTranslated("pay_invoice.no_amount_title",
                        "pay_invoice.no_amount_body", "alert.ok");
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "PayInvoice.GoToPayment");
                await MainViewModel.Navigation.ShowAlertTranslated("pay_invoice.error_title",
                    "pay_invoice.error_body", "alert.ok");
            }
        }

        /// <summary>
        /// shouldPoll is the stop flag that several methods share. pollGeneration counts started
        /// loops so an older loop can tell that it has been replaced.
        /// </summary>
        bool shouldPoll;
        int pollGeneration;

        private async void startPolling()			// checks payment status while the payment page is shown
		{
            shouldPoll = true;
            // For example, the first loop takes generation 1. If the user goes back and proceeds
            // again, a second loop takes 2 and sets shouldPoll to true. When loop 1 wakes, it sees
            // that 1 is not 2 and exits, so only one loop keeps polling.
            var generation = ++pollGeneration;

            // The loop ends once shouldPoll is set to false, on success, failure or back
            // navigation, or when a newer polling loop has started.
            while (shouldPoll && generation == pollGeneration)
            {
                try
                {
                    // A failed poll is logged and the loop goes on. The first poll runs at once,
                    // and each later one follows a 5000 ms delay.
                    await poll();
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "PayInvoice.Poll");
                }
                await Task.Delay(5000);
            }

            // IsBusy is cleared whenever a loop exits, including one that a newer loop has
            // replaced.
            IsBusy = false;
        }

        private async Task poll()					// checks the receipt and handles paid or failed payments
		{
            var type = ServiceTypeId;
            var invoiceNo = InvoiceNumber;
            var authToken = await MainViewModel.GetAuthToken();
            var receipt = await PaymentService.GetReceipt(type, invoiceNo, authToken);

            // No receipt yet means the payment is not done, so polling continues.
            if (receipt == null)
                return;
            // A paid receipt counts as success, and so does one paid but with a failed update.
            // Missing flags are read as false.
            if (receipt.PaymentRequestHeader != null && (receipt.PaymentRequestHeader.IsPaid.GetValueOrDefault() || receipt.PaymentRequestHeader.IsPaidButUpdateFailed.GetValueOrDefault()))
                onPaymentSuccessful();
            else if (receipt.PaymentRequestHeader?.AttemptedPaymentYN ?? false)
            {
                // The flag is cleared first so the loop ends after this poll. The failed status is
                // then reported to the service, an alert names the invoice number, and the user is
                // sent off the screen.
                shouldPoll = false;
                type = ServiceTypeId;
                invoiceNo = InvoiceNumber;
                authToken = await MainViewModel.GetAuthToken();
                await PaymentService.UpdatePaymentStatus(type, invoiceNo, authToken, false);
                await MainViewModel.Navigation.ShowAlert(MainViewModel.TranslationManager.GetTranslation("pay_customs.step_two_details_payment_page.payment_failed") + ": " + InvoiceNumber
                    , MainViewModel.TranslationManager.GetTranslation("pay_customs.step_two_details_payment_page.payment_failed_body"),
                    MainViewModel.TranslationManager.GetTranslation("alert.ok"));
                await MainViewModel.Navigation.NavigateBack();
            }
        }

        private void onPaymentSuccessful() 		// takes user to confirmation page and stops polling
		{
            // Moves to the confirmation step. The polling loop sees the cleared flag after its
            // delay and exits.
            CurrentStep = 3;
            shouldPoll = false;
        }
    }
}
