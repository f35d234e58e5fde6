// Stands in for Xamarin.Essentials.AppActions: the app's shortcuts (long press on its icon). Setting them
// is reported to the host ("app actions: id1, id2"); the host taps one through HostBridge.RaiseAppAction.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class AppActions
    {
        static List<AppAction> actions = new List<AppAction>();

        public static event EventHandler<AppActionEventArgs> OnAppAction;

        public static Task SetAsync(params AppAction[] actions)
        {
            AppActions.actions = actions.ToList();
            HostBridge.Report("app actions: " + string.Join(", ", actions.Select(a => a.Id)));
            return Task.CompletedTask;
        }

        internal static void Raise(string id)
        {
            var appAction = actions.FirstOrDefault(a => a.Id == id);
            if (appAction != null)
                OnAppAction?.Invoke(null, new AppActionEventArgs(appAction));
        }
    }

    public class AppAction
    {
        public AppAction(string id, string title)
        {
            Id = id ?? throw new ArgumentNullException(nameof(id));
            Title = title ?? throw new ArgumentNullException(nameof(title));
        }

        public string Id { get; }

        public string Title { get; }
    }

    public class AppActionEventArgs : EventArgs
    {
        public AppActionEventArgs(AppAction appAction)
        {
            AppAction = appAction;
        }

        public AppAction AppAction { get; }
    }
}
