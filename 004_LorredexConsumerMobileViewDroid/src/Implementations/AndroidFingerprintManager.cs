/*
 * Biometric login support through the platform BiometricPrompt. CanAuthenticate asks the
 * BiometricManager whether the device can use biometrics and turns each refusal into a translated
 * message. Authenticate shows the prompt and bridges its callback-based result into a Task through
 * a TaskCompletionSource. BiometricCallback translates the prompt's success, failure, error and
 * negative-button events into calls on plain delegates.
 */
using Android.App;
using Android.Content;
using Android.Hardware.Biometrics;
using Android.OS;
using Android.Runtime;
using Lorredex.Consumer.Mobile.View.Interface;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using System;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(Lorredex.Consumer.Mobile.View.Droid.Implementations.AndroidFingerprintManager))]

namespace Lorredex.Consumer.Mobile.View.Droid.Implementations
{
    public class AndroidFingerprintManager : IFingerprintManager
    {
        public (bool CanAuthenticate, string Message) CanAuthenticate()
        {
            var biometricManager = Application.Context.GetSystemService(Context.BiometricService) as BiometricManager;
            // Unavailable hardware, missing hardware and no enrolled biometrics each get their own
            // message; success gives (true, null) and any other code falls through to (false,
            // null).
            switch (biometricManager.CanAuthenticate())
            {
                case BiometricCode.ErrorHwUnavailable:
                    return (false, MainViewModel.TranslationManager.GetTranslation("biometrics.unavailable"));
                case BiometricCode.ErrorNoHardware:
                    return (false, MainViewModel.TranslationManager.GetTranslation("biometrics.no_hardware"));
                case BiometricCode.ErrorNoneEnrolled:
                    return (false, MainViewModel.TranslationManager.GetTranslation("biometrics.not_setup"));
                case BiometricCode.Success:
                    return (true, null);
            }

            return (false, null);
        }

        /// <summary>
        /// Completes when the prompt closes: a match resolves to true, an error or the negative
        /// button to false. A failed match leaves the prompt open for another try. Exceptions are
        /// logged and also give false.
        /// </summary>
        public async Task<bool> Authenticate(string title, string description)
        {
            try
            {
                var biometricManager = Application.Context.GetSystemService(Context.BiometricService) as BiometricManager;

                var taskCompletionSource = new TaskCompletionSource<bool>();
                // The prompt authenticates against the crypto object built by MainActivity's
                // helper.
                var cryptoObject = MainActivity.CryptoObjectHelper.BuildCryptoObject();

                // An error reports null, and GetValueOrDefault turns it into false; a rejected
                // finger (false) keeps the prompt open, so it completes nothing.
                var callback = new BiometricCallback((result) =>
                {
                    if (result != false)
                        taskCompletionSource.TrySetResult(result.GetValueOrDefault());
                });

                // The same callback object serves as the negative button's click listener, so
                // pressing cancel goes through OnClick and completes the task with false.
                var biometricPrompt = new BiometricPrompt.Builder(Application.Context)
                    .SetTitle(title)
                    .SetDescription(description)
                    .SetNegativeButton(MainViewModel.TranslationManager.GetTranslation("biometrics_cancel"), Java.Util.Concurrent.Executors.NewSingleThreadExecutor(), callback)
                    .Build();

                var cancellationSignal = new Android.OS.CancellationSignal();
                // Prompt events arrive on a separate single-thread executor rather than the UI
                // thread; TrySetResult means a second event after the task has completed does
                // nothing instead of throwing.
                biometricPrompt.Authenticate(cryptoObject, cancellationSignal, Java.Util.Concurrent.Executors.NewSingleThreadExecutor(), callback);

                // The await lasts until the callback completes the task; nothing in this method
                // sets a timeout.
                return await taskCompletionSource.Task;
            }
            catch (Exception ex)
            {
                LoggingHelper.LogError(ex, "AndroidFingerprintManager.Authenticate");
                return false;
            }
        }
    }

    /// <summary>
    /// Adapts BiometricPrompt events to delegates. Success follows a matched biometric. Failure
    /// follows a rejected attempt, with the prompt still open. Error covers an unrecoverable error
    /// or cancellation. It also implements the dialog click listener so it can act as the prompt's
    /// negative-button handler.
    /// </summary>
    public class BiometricCallback : Android.Hardware.Biometrics.BiometricPrompt.AuthenticationCallback, IDialogInterfaceOnClickListener
    {
        private Action successCallback;
        private Action errorCallback;
        private Action failureCallback;

        public BiometricCallback(Action success, Action failure, Action error)
        {
            successCallback = success;
            errorCallback = error;
            failureCallback = failure;
        }

        public BiometricCallback(Action<bool> callback, Action error)
        {
            successCallback = () => { callback?.Invoke(true); };
            failureCallback = () => { callback?.Invoke(false); };
            errorCallback = error;
        }

        /// <summary>
        /// Folds all three outcomes into one nullable bool: true for success, false for a rejected
        /// attempt, null for an error or the negative button.
        /// </summary>
        public BiometricCallback(Action<bool?> callback)
        {
            successCallback = () => { callback?.Invoke(true); };
            failureCallback = () => { callback?.Invoke(false); };
            errorCallback = () => { callback?.Invoke(null); };
        }

        public override void OnAuthenticationSucceeded(Android.Hardware.Biometrics.BiometricPrompt.AuthenticationResult result)
        {
            base.OnAuthenticationSucceeded(result);
            successCallback?.Invoke();
        }

        public override void OnAuthenticationFailed()
        {
            base.OnAuthenticationFailed();
            failureCallback?.Invoke();
        }

        public override void OnAuthenticationError([GeneratedEnum] BiometricErrorCode errorCode, Java.Lang.ICharSequence errString)
        {
            base.OnAuthenticationError(errorCode, errString);
            errorCallback?.Invoke();
        }

        /// <summary>
        /// Negative-button click; treated as an error, so with the nullable constructor it reports
        /// null.
        /// </summary>
        public void OnClick(IDialogInterface dialog, int which)
        {
            errorCallback?.Invoke();
        }
    }
}
