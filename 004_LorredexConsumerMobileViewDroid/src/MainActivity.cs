using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Gms.Common;
using Android.OS;
using Android.Runtime;
using Android.Views;
using AndroidX.AppCompat.App;
using FFImageLoading.Forms.Platform;
using Lorredex.Consumer.Mobile.View.Droid.Helper;
using Lorredex.Consumer.Mobile.View.Droid.Notifications;
using Lorredex.Consumer.Mobile.View.Helpers;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Rg.Plugins.Popup;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Lorredex.Consumer.Mobile.View.Droid
{
    // SingleTop: a notification tap, an app action or a link reaches the running activity through OnNewIntent.
    [Activity(Label = "@string/app_name", Icon = "@mipmap/icon", Theme = "@style/MainTheme", MainLauncher = true, Exported = true, LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "postaappin",
        DataHost = "urldata")]
    [IntentFilter(new string[] { "ACTION_XE_APP_ACTION" }, Categories = new string[] { Intent.CategoryDefault })]
    public class MainActivity : FormsAppCompatActivity
    {
        public static CryptoObjectHelper CryptoObjectHelper;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            //This is to make sure we DONT have Dark Mode Enabled, we have enough issues with all the white text during Lite mode
            //This solved a dumb issue with the final screen off "thank you" screen where text would change to white
            AppCompatDelegate.DefaultNightMode = AppCompatDelegate.ModeNightNo;
            base.OnCreate(savedInstanceState);

            // Popup and the image renderer are initialised before Forms.Init and LoadApplication
            // so App can use them while it builds its pages.
            Popup.Init(this);
            CachedImageRenderer.Init(true);
            Xamarin.Essentials.Platform.Init(this, savedInstanceState);
            Forms.Init(this, savedInstanceState);
            ZXing.Net.Mobile.Forms.Android.Platform.Init();
            CachedImageRenderer.InitImageViewHandler();
            CryptoObjectHelper = new CryptoObjectHelper();
            FCMListenerService.ConfigureFirebase();
            LoadApplication(new App());
            HandleAppLink();
        }

        // A postaappin://urldata?... link hands its query to the app, at the start and through OnNewIntent.
        private void HandleAppLink()
        {
            if (Intent?.Data?.QueryParameterNames?.Any() == true)
            {
                var paramDictionary = new Dictionary<string, string>();
                foreach (var key in Intent.Data.QueryParameterNames)
                {
                    // Dictionary.Add throws on a repeated key, so a link that repeats a query
                    // parameter name stops OnCreate or OnNewIntent here.
                    paramDictionary.Add(key, Intent.Data.GetQueryParameter(key));
                }

                MainViewModel.HandleAppLink(paramDictionary);
            }
        }
        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, [GeneratedEnum] Permission[] grantResults)
        {
            //This is to handle an issue where location was giving a the permission error
            //To do this, its required that will will "remove" the storage permissions for Android 13+
            if (DeviceInfo.Version.Major >= 13)
            {
                // On Android 13 and newer, the legacy storage permissions are forced to Granted
                // before the results are forwarded, so a combined request that includes them is
                // reported as granted for those entries.
                if (permissions.Where(p => p.Equals("android.permission.WRITE_EXTERNAL_STORAGE")).Any() || permissions.Where(p => p.Equals("android.permission.READ_EXTERNAL_STORAGE")).Any())
                {
                    var writeIndex = Array.IndexOf(permissions, "android.permission.WRITE_EXTERNAL_STORAGE");
                    var readIndex = Array.IndexOf(permissions, "android.permission.READ_EXTERNAL_STORAGE");

                    if (writeIndex != -1 && writeIndex < permissions.Length)
                    {
                        grantResults[writeIndex] = Permission.Granted;  // Treat WRITE_EXTERNAL_STORAGE as granted so it no longer blocks the request
                    }

                    if (readIndex != -1 && readIndex < permissions.Length)
                    {
                        grantResults[readIndex] = Permission.Granted;  // Treat READ_EXTERNAL_STORAGE as granted so it no longer blocks the request
                    }
                }
            }

            // Both handlers receive the already rewritten grantResults, so Essentials and the base
            // activity see storage as granted.
            Xamarin.Essentials.Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            ZXing.Net.Mobile.Android.PermissionsHandler.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        protected override void OnNewIntent(Intent intent)
        {
            // Replacing Intent keeps later reads of Intent pointing at the newest launch rather
            // than the one that first created the activity.
            Intent = intent;
            Xamarin.Essentials.Platform.OnNewIntent(intent);
            HandleAppLink();
            CreateNotificationFromIntent(intent);
        }

        private void CreateNotificationFromIntent(Intent intent)
        {
            try
            {
                // Only intents carrying the notification type extra are treated as notification
                // taps; other new intents are ignored here.
                if (intent?.HasExtra(NotificationKeys.NOTIFICATION_NotificationType) == true)
                {
                    Bundle extras = intent.Extras;
                    var recentNotification = extras
                        .KeySet()
                        .ToDictionary(key => key, key => extras.Get(key).ToString());

                    FCMListenerService.RespondToNotificationTap(recentNotification);
                }
            }
            catch (Exception)
            {
            }
        }

        public override void OnBackPressed()
        {
            // Open popups consume the back press first; base.OnBackPressed runs only when no popup
            // handles it.
            Popup.SendBackPressed(base.OnBackPressed);
        }

        private void TransparentStatusBar()
        {
            if ((int)Build.VERSION.SdkInt >= 19)
            {
                Window.SetFlags(WindowManagerFlags.LayoutNoLimits, WindowManagerFlags.LayoutNoLimits);
                Window.ClearFlags(WindowManagerFlags.TranslucentStatus);
                Window.SetStatusBarColor(Android.Graphics.Color.Transparent);
            }
        }
        protected override void OnResume()
        {
            base.OnResume();
            Xamarin.Essentials.Platform.OnResume(this);
        }

        public bool IsPlayServicesAvailable()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
            if (resultCode != ConnectionResult.Success)
            {
                // A user-resolvable status is only logged and the activity stays open; any other
                // failure finishes the activity. Both cases return false.
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                    LoggingHelper.LogError($"Error Fetching Google Play Service Status ({resultCode})", "MainActivity.IsPlayServicesAvailable");
                else
                {
                    LoggingHelper.LogError("This device is not supported for Google Play Services", "MainActivity.IsPlayServicesAvailable");
                    Finish();
                }
                return false;
            }
            else
            {
                return true;
            }
        }
    }
}
