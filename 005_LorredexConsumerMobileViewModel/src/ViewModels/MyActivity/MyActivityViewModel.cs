/*
 * Screen holding two tabs, the activity list and the notifications list, which share this screen's
 * busy indicator through setBusyState. IsMyActivity selects the visible tab. Switching it,
 * directly or through ToggleCommand, makes the newly shown list reload through its OnResume. The
 * constructor chooses the starting tab, and starting on notifications also resets the notification
 * count. When the screen resumes, only the activity tab reloads.
 */
using Newtonsoft.Json;
using System;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    public class MyActivityViewModel : ScreenViewModel
    {
        bool isMyActivity = false;
        MyActivityListViewModel myActivityListViewModel;
        NotificationsListViewModel notificationsListViewModel;
        bool shouldReturnToMyLorredexMenu = false;

        /// <summary>
        /// Bound to the tab switch; its argument is true for the activity tab and false for
        /// notifications.
        /// </summary>
        Command<bool> toggleCommand;

        public override ScreenType ScreenType => ScreenType.MyActivity;
        public override MetricAppFeature AppFeature => MetricAppFeature.MyLorredex;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.MyActivity;
        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.NoRequirements;

        public bool IsMyActivity
        {
            get => isMyActivity;
            set
            {
                if (isMyActivity != value)
                {
                    isMyActivity = value;
                    OnPropertyChanged(nameof(IsMyActivity));
                    // Each list reloads only when its tab becomes visible, so switching back and
                    // forth fetches again every time.
                    if (isMyActivity)
                        MyActivityListViewModel.OnResume();
                    else
                        NotificationsListViewModel?.OnResume();
                }
            }
        }

        public MyActivityListViewModel MyActivityListViewModel
        {
            get => myActivityListViewModel;
            set
            {
                if (Equals(myActivityListViewModel, value)) return;
                myActivityListViewModel = value;
                OnPropertyChanged(nameof(MyActivityListViewModel));
            }
        }

        public NotificationsListViewModel NotificationsListViewModel
        {
            get => notificationsListViewModel;
            set
            {
                if (Equals(notificationsListViewModel, value)) return;
                notificationsListViewModel = value;
                OnPropertyChanged(nameof(NotificationsListViewModel));
            }
        }
        public bool ShouldReturnToMyLorredexMenu
        {
            get => shouldReturnToMyLorredexMenu;
            set
            {
                if (shouldReturnToMyLorredexMenu == value) return;
                shouldReturnToMyLorredexMenu = value;
                OnPropertyChanged(nameof(ShouldReturnToMyLorredexMenu));
            }
        }
        public Command<bool> ToggleCommand
        {
            get => toggleCommand;
            set
            {
                if (Equals(toggleCommand, value)) return;
                toggleCommand = value;
                OnPropertyChanged(nameof(ToggleCommand));
            }
        }

        /// <summary>
        /// Passed to both child lists so that either one can drive this screen's IsBusy.
        /// </summary>
        private void setBusyState(bool state) => IsBusy = state;

        public MyActivityViewModel(bool isActivityOpenFirst = true)
        {
            MyActivityListViewModel = new MyActivityListViewModel(setBusyState);
            NotificationsListViewModel = new NotificationsListViewModel(setBusyState);

            // The backing field is set directly, so the setter's reload does not run during
            // construction; the activity list already starts loading in its own constructor.
            isMyActivity = isActivityOpenFirst;
            // ShouldReturnToMyLorredexMenu is true exactly when the screen opens on notifications.
            ShouldReturnToMyLorredexMenu = !isActivityOpenFirst;

            // Opening on notifications clears the unread count, shown and stored.
            if (!isMyActivity)
                MainViewModel.Instance.ResetNotificationCount();

            ToggleCommand = new Command<bool>(state =>
            {
                // A toggle to the tab already shown is ignored, so no reload happens.
                if (state == IsMyActivity)
                    return;

                IsMyActivity = state;
                OnPropertyChanged(nameof(IsMyActivity));
            });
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
            // While notifications are shown, resuming reloads nothing.
            if (!isMyActivity)
                return;

            MyActivityListViewModel.OnResume();
        }
    }
}
