/*
 * Wraps another INavigationHelper and passes every call on to it, adding tracking around several
 * of them. Navigation, dropdown, two-button dialog and AR calls record user activity through
 * MainViewModel's static helpers. When the stored "sendAppUsage" preference is true, navigation
 * and web-page calls also submit a usage metric. The navigation methods read
 * CurrentScreenViewModel before and after awaiting the wrapped call, so each metric pairs the
 * screen that was left with the screen that was reached. The metric is awaited before the method
 * returns, so a caller's await also covers the metric submission.
 */
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using E = Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    public class NavigationWrapper : INavigationHelper
    {
        /// <summary>
        /// The wrapped helper that does the real navigation. It is set once in the constructor, and
        /// every member below reaches it either directly or through another member.
        /// </summary>
        private INavigationHelper navigationHelper;
        public NavigationWrapper(INavigationHelper navigationHelper)
        {
            this.navigationHelper = navigationHelper;
        }

        /// <summary>
        /// Always read from the wrapped helper, so its value changes as soon as the wrapped
        /// navigation completes. The methods below rely on this to see the old and the new screen
        /// around a single await.
        /// </summary>
        public ScreenViewModel CurrentScreenViewModel => navigationHelper.CurrentScreenViewModel;

        public Task ClosePopup()
        {
            return navigationHelper.ClosePopup();
        }

        public async Task<E.ScreenType?> NavigateBack()
        {
            // Captured before navigating, because after the await CurrentScreenViewModel refers to
            // the screen now shown, and the metric needs both screens.
            var oldVM = CurrentScreenViewModel;
            var newType = await navigationHelper.NavigateBack();

            // Opens a new activity group keyed by the feature and section of the screen reached,
            // before any metric is sent.
            MainViewModel.AddNewUserActivityGroup(CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection);

            // The preference defaults to false when it has never been stored, so no metric is sent
            // unless the preference has been set to true.
            if (MainViewModel.StorageHelper.GetPreference("sendAppUsage", false))
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader<InsertMetric>();
                var bearerToken = await MainViewModel.GetAuthToken();
                // Back navigation is reported as a Close action. The arguments are the old feature
                // and section, the new feature and section, then the old screen's two metric
                // contents and the new screen's two metric contents.
                await Lorredex.Consumer.Mobile.Service.Logging.MetricsService.SubmitMetrics(appRequestHeader, bearerToken, MetricActionType.Close,
                    oldVM.AppFeature, oldVM.AppFeatureSection, CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection,
                    oldVM.MetricContent1, oldVM.MetricContent2, CurrentScreenViewModel.MetricContent1, CurrentScreenViewModel.MetricContent2);
            }

            return newType;
        }

        public async Task<bool> NavigateTo(E.ScreenType screenType)
        {
            var oldVM = CurrentScreenViewModel;
            var newType = await navigationHelper.NavigateTo(screenType);

            // In this overload, when no screen is current after navigating, neither the activity
            // group nor the metric is recorded, but the wrapped helper's result is still returned.
            if (CurrentScreenViewModel != null)
            {
                MainViewModel.AddNewUserActivityGroup(CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection);

                if (MainViewModel.StorageHelper.GetPreference("sendAppUsage", false))
                {
                    var appRequestHeader = await MainViewModel.GetAppRequestHeader<InsertMetric>();
                    var bearerToken = await MainViewModel.GetAuthToken();
                    // Navigating forward to a screen type is reported as an Open action, using the
                    // same argument order as the Close metric.
                    await Lorredex.Consumer.Mobile.Service.Logging.MetricsService.SubmitMetrics(appRequestHeader, bearerToken, MetricActionType.Open,
                        oldVM.AppFeature, oldVM.AppFeatureSection,CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection,
                        oldVM.MetricContent1, oldVM.MetricContent2, CurrentScreenViewModel.MetricContent1, CurrentScreenViewModel.MetricContent2);
                }
            }

            return newType;
        }

        public async Task<bool> NavigateTo(ScreenViewModel screenViewModel)
        {
            var oldVM = CurrentScreenViewModel;
            var newType = await navigationHelper.NavigateTo(screenViewModel);

            MainViewModel.AddNewUserActivityGroup(CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection);

            if (MainViewModel.StorageHelper.GetPreference("sendAppUsage", false))
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader<InsertMetric>();
                var bearerToken = await MainViewModel.GetAuthToken();
                await Lorredex.Consumer.Mobile.Service.Logging.MetricsService.SubmitMetrics(appRequestHeader, bearerToken, MetricActionType.Open,
                    oldVM.AppFeature, oldVM.AppFeatureSection, CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection,
                    oldVM.MetricContent1, oldVM.MetricContent2, CurrentScreenViewModel.MetricContent1, CurrentScreenViewModel.MetricContent2);
            }

            return newType;
        }

        public async Task<PickerItem> OpenDropdownAsync(IEnumerable<PickerItem> pickerItemsSource, string title)
        {
            var item = await navigationHelper.OpenDropdownAsync(pickerItemsSource, title);
            // A null result and an item whose ID is a boxed int -1 are both recorded as "(null)".
            // Because `as int?` gives null for IDs of other types, a string ID "-1" is recorded as
            // a real pick. For example, an item titled "Red" with ID 4 is recorded as "Red (4)".
            if (item == null || item.ID as int? == -1)
            {
                MainViewModel.RecordUserActivity(title, "Dropdown", UserActionType.ValueChange, "(null)");
            }
            else
            {
                MainViewModel.RecordUserActivity(title, "Dropdown", UserActionType.ValueChange, $"{item.Title} ({item.ID})");
            }
            return item;
        }

        public bool SetNavigationRoot(E.ScreenType screenType, bool isAnimated = true)
        {
            return navigationHelper.SetNavigationRoot(screenType, isAnimated);
        }

        public bool SetNavigationRoot(ScreenViewModel screenViewModel, bool isAnimated = true)
        {
            return navigationHelper.SetNavigationRoot(screenViewModel, isAnimated: true);
        }

        public Task ShowAlert(string title, string message, string cancel)
        {
            return navigationHelper.ShowAlert(title, message, cancel);
        }

        /// <summary>
        /// Each of the three keys is looked up through TranslationManager before the alert is
        /// shown; the cancel key defaults to "alert.ok".
        /// </summary>
        public Task ShowAlertTranslated(string titleTranslation, string messageTranslation, string cancelTranslation = "alert.ok")
        {
            return navigationHelper.ShowAlert(
                MainViewModel.TranslationManager.GetTranslation(titleTranslation),
                MainViewModel.TranslationManager.GetTranslation(messageTranslation),
                MainViewModel.TranslationManager.GetTranslation(cancelTranslation));
        }

        public async Task<bool> ShowAlert(string title, string message, string accept, string cancel)
        {
            var result = await navigationHelper.ShowAlert(title, message, accept, cancel);
            // Records the dialog title and the chosen button as "True" or "False", from
            // bool.ToString.
            MainViewModel.RecordUserActivity(title, "Dialog", UserActionType.Dialog, result.ToString());
            return result;
        }

        /// <summary>
        /// Goes straight to the wrapped helper, so unlike the untranslated two-button overload, no
        /// dialog activity is recorded here.
        /// </summary>
        public Task<bool> ShowAlertTranslated(string titleTranslation, string messageTranslation, string acceptTranslation, string cancelTranslation)
        {
            return navigationHelper.ShowAlert(
                MainViewModel.TranslationManager.GetTranslation(titleTranslation),
                MainViewModel.TranslationManager.GetTranslation(messageTranslation),
                MainViewModel.TranslationManager.GetTranslation(acceptTranslation),
                MainViewModel.TranslationManager.GetTranslation(cancelTranslation));
        }

        public async Task<Vector3?> GetARMeasurement()
        {
            var result = await navigationHelper.GetARMeasurement();
            // A null result is recorded as a Cancel. Otherwise the X, Y and Z values are joined
            // with commas, for example "0.3,1.2,0.5".
            if (result != null)
            {
                MainViewModel.RecordUserActivity("Took AR Measurement", "AR", UserActionType.ValueChange, $"{result.Value.X},{result.Value.Y},{result.Value.Z}");
            }
            else
            {
                MainViewModel.RecordUserActivity("Cancelled AR Measurement", "AR", UserActionType.Cancel);
            }
            return result;
        }

        /// <summary>
        /// Calls this class's own ShowAlert, so the choice is recorded before the callback runs; a
        /// null callback is skipped.
        /// </summary>
        public async void ShowAlert(string title, string message, string accept, string cancel, Action<bool> callback)
        {
            var result = await ShowAlert(title, message, accept, cancel);
            callback?.Invoke(result);
        }

        public void OpenTooltip(string text)
        {
            navigationHelper.OpenTooltip(text);
        }

        public async Task<bool> NavigateToRoot(bool closeMenusOnReturn)
        {
            var oldVM = CurrentScreenViewModel;
            var newType = await navigationHelper.NavigateToRoot(closeMenusOnReturn);

            // Returning to the root opens a new activity group for the root screen, and the metric
            // below reports it as a Close action, the same as NavigateBack.
            MainViewModel.AddNewUserActivityGroup(CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection);

            if (MainViewModel.StorageHelper.GetPreference("sendAppUsage", false))
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader<InsertMetric>();
                var bearerToken = await MainViewModel.GetAuthToken();
                await Lorredex.Consumer.Mobile.Service.Logging.MetricsService.SubmitMetrics(appRequestHeader, bearerToken, MetricActionType.Close,
                    oldVM.AppFeature, oldVM.AppFeatureSection, CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection,
                    oldVM.MetricContent1, oldVM.MetricContent2, CurrentScreenViewModel.MetricContent1, CurrentScreenViewModel.MetricContent2);
            }

            return newType;
        }

        public async void OpenWebPage(string url)
        {
            // The metric is submitted before the page is opened. The current screen is the source,
            // Browser and ExternalUrl are the target, and the url is passed in the position the
            // other calls use for the new screen's first metric content.
            if (MainViewModel.StorageHelper.GetPreference("sendAppUsage", false))
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader<InsertMetric>();
                var bearerToken = await MainViewModel.GetAuthToken();
                await Lorredex.Consumer.Mobile.Service.Logging.MetricsService.SubmitMetrics(appRequestHeader, bearerToken, MetricActionType.LinkClick,
                    CurrentScreenViewModel.AppFeature, CurrentScreenViewModel.AppFeatureSection, MetricAppFeature.Browser, MetricAppFeatureSection.ExternalUrl,
                    null, null, url, null, null);
            }

            navigationHelper.OpenWebPage(url);
        }

        public void RemoveFromNavigationStack(ScreenViewModel screenViewModel)
        {
            navigationHelper.RemoveFromNavigationStack(screenViewModel);
        }

        public void SetupAppActions()
        {
            navigationHelper.SetupAppActions();
        }

        public Task<string> ScanBarcodeAsync(string title)
        {
            return navigationHelper.ScanBarcodeAsync(title);
        }

        public void RefreshNotificationCount()
        {
            navigationHelper.RefreshNotificationCount();
        }
    }
}
