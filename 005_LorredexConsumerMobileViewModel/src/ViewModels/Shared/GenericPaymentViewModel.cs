/*
 * Shows a payment page at a URL and polls for the outcome while that screen is current. OnStart
 * starts the polling loop. Each pass calls PaymentPoll: true runs OnPaymentSuccess, false waits
 * five seconds and polls again, and null marks the payment cancelled, shows the failure alert and
 * navigates back. Coming back to the screen through OnResume navigates back at once.
 */
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using System;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Shared
{
    public class GenericPaymentViewModel : ScreenViewModel
    {
        string _Title;
        public string Title
        {
            get => _Title;
            set
            {
                if (string.Equals(_Title, value, StringComparison.Ordinal)) return;
                _Title = value;
                OnPropertyChanged();
            }
        }

        string _Url;
        public string Url
        {
            get => _Url;
            set
            {
                if (string.Equals(_Url, value, StringComparison.Ordinal)) return;
                _Url = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// The loop reads true as paid, false as still pending and null as cancelled.
        /// </summary>
        public Func<Task<bool?>> PaymentPoll { get; }
        public Func<Task> OnPaymentSuccess { get; }

        bool? _IsPaid;

        public bool? IsPaid
        {
            get => _IsPaid;
            set
            {
                if (Equals(_IsPaid, value)) return;
                _IsPaid = value;
                OnPropertyChanged();
            }
        }

        bool _IsCancelled;
        public bool IsCancelled
        {
            get => _IsCancelled;
            set
            {
                if (_IsCancelled == value) return;
                _IsCancelled = value;
                OnPropertyChanged();

            }
        }

        public GenericPaymentViewModel(string title, string paymentUrl, Func<Task<bool?>> paymentPoll, Func<Task> onPaymentSuccess)
        {
            Title = title;
            Url = paymentUrl;
            PaymentPoll = paymentPoll;
            OnPaymentSuccess = onPaymentSuccess;
            IsPaid = false;
            IsCancelled = false;
        }

        public override ScreenType ScreenType => ScreenType.GenericPayment;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => null;
        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.NoRequirements;

        public override void HandleLocaleChange()
        {
            handleLocaleChange();
            OnPropertyChanged(nameof(Title));
        }

        public override void OnStart()
        {
            onStart();
            startPolling();
        }

        /// <summary>
        /// Returning to this screen never restarts polling; it just leaves the screen.
        /// </summary>
        public override async void OnResume()
        {
            await MainViewModel.Navigation.NavigateBack();
        }

        /// <summary>
        /// OnStart starts this without awaiting it. Once IsCancelled is set, a later start returns
        /// at once. The screen check runs before each poll, so leaving the screen ends the loop
        /// after the current poll or delay.
        /// </summary>
        async void startPolling()
        {
            if (IsCancelled) return;
            while (MainViewModel.Navigation.CurrentScreenViewModel.ScreenType == ScreenType.GenericPayment)
            {
                IsPaid = await PaymentPoll?.Invoke();
                // Trace: false waits 5000 ms and then continues. null leaves IsPaid without a
                // value and sets IsCancelled, so the loop falls through to the failure alert and
                // back navigation. true runs the success callback. Every outcome other than
                // pending reaches the break.
                if (IsPaid == false) await Task.Delay(5000);
                if (!IsPaid.HasValue) IsCancelled = true;
                if (IsPaid == false && !IsCancelled) continue;
                if (IsPaid == true)
                    await OnPaymentSuccess?.Invoke();
                else
                {
                    await MainViewModel.Navigation.ShowAlertTranslated("payment.payment_failed_title", "payment.payment_failed_body", "alert.ok");
                    await MainViewModel.Navigation.NavigateBack();
                }
                break;
            }
        }
    }
}
