/*
 * Loads the user's notifications into Items and keeps their read and deleted state in step with
 * the service. Loading starts in the constructor and again on each resume, and every load replaces
 * Items with new NotificationViewModels whose opened callback marks that one item read. Marking
 * read and deleting send the NotificationLogIds in an app request header with the auth token,
 * change local state only after the service reports success, then update the app's unread count.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    /// <summary>
    /// Notifications view of My activity: the user's inbox, newest first, with marking all as
    /// read and deleting all. Opening a notification marks it read.
    /// </summary>
    public class NotificationsListViewModel : StepViewModel
    {
        /// <summary>
        /// The owner's busy indicator; it may be null, so every call is null-checked.
        /// </summary>
        private readonly Action<bool> setBusyAction;

        private ObservableCollection<NotificationViewModel> items;
        public ObservableCollection<NotificationViewModel> Items
        {
            get => items;
            set
            {
                if (Equals(items, value)) return;
                items = value;
                OnPropertyChanged(nameof(Items));
            }
        }

        public Command DeleteAllCommand { get; }

        public Command MarkAsReadCommand { get; }

        public NotificationsListViewModel(Action<bool> setBusyState)
        {
            setBusyAction = setBusyState;
            Items = new ObservableCollection<NotificationViewModel>();
            DeleteAllCommand = new Command(deleteAll);
            // Sends only the items that are unread when the command runs.
            MarkAsReadCommand = new Command(async () => await markAsRead(Items.Where(i => !i.IsRead).ToList()));
            loadNotifications();
        }

        /// <summary>
        /// async void, started from the constructor and OnResume without being awaited; an
        /// exception is logged and busy is still cleared afterwards.
        /// </summary>
        private async void loadNotifications()
        {
            setBusyAction?.Invoke(true);
            try
            {
                var notifications = await NotificationService.GetUserNotifications(
                    await MainViewModel.GetAppRequestHeader(),
                    await MainViewModel.GetAuthToken());

                // A failed call keeps the notifications already shown.
                if (notifications != null)
                {
                    // Sorted newest first; a notification without a date sorts after every dated
                    // one, because null compares lowest.
                    Items = new ObservableCollection<NotificationViewModel>(notifications
                        .Select(n => new NotificationViewModel(n, async opened => await markAsRead(new List<NotificationViewModel> { opened })))
                        .OrderByDescending(n => n.NotificationDateTime));
                }
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "NotificationsList.GetUserNotifications");
            }
            setBusyAction?.Invoke(false);
        }

        /// <summary>
        /// The items are marked read only once the service has done so; marking every unread one
        /// also clears the unread count.
        /// </summary>
        private async System.Threading.Tasks.Task markAsRead(List<NotificationViewModel> notifications)
        {
            // Already-read items are dropped, so a repeat tap, or a list with nothing unread,
            // makes no request.
            notifications = notifications.Where(n => !n.IsRead).ToList();
            if (!notifications.Any()) return;

            var request = await MainViewModel.GetAppRequestHeader(new NotificationIdContainer
            {
                NotificationLogIds = notifications.Select(n => n.NotificationLogId).ToList()
            });
            // If the service declines, nothing changes locally and the items stay unread.
            if (!await NotificationService.MarkNotificationsAsRead(request, await MainViewModel.GetAuthToken()))
                return;

            foreach (var notification in notifications)
            {
                notification.IsRead = true;
            }
            // The count is recomputed from all Items, not just the ones sent: with 5 unread and 2
            // marked, it becomes 3.
            MainViewModel.Instance.ResetNotificationCount(Items.Count(i => !i.IsRead));
        }

        private async void deleteAll()
        {
            if (!Items.Any()) return;

            setBusyAction?.Invoke(true);
            var request = await MainViewModel.GetAppRequestHeader(new NotificationIdContainer
            {
                NotificationLogIds = Items.Select(n => n.NotificationLogId).ToList()
            });
            // The list is cleared and the count reset only when the service confirms; otherwise
            // everything stays as it is.
            if (await NotificationService.MarkNotificationsAsDeleted(request, await MainViewModel.GetAuthToken()))
            {
                Items = new ObservableCollection<NotificationViewModel>();
                MainViewModel.Instance.ResetNotificationCount();
            }
            setBusyAction?.Invoke(false);
        }

        public override bool CanProceedToNextStep() => true;

        internal override void OnResume()
        {
            loadNotifications();
        }

        /// <summary>
        /// Empties the local list without calling the service.
        /// </summary>
        internal override void Clear()
        {
            Items = new ObservableCollection<NotificationViewModel>();
        }
    }
}
