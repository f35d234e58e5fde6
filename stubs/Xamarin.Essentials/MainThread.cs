// Stands in for Xamarin.Essentials.MainThread: work for the UI thread goes through Xamarin.Forms'
// dispatcher (Device), which the host sets up; on the UI thread it runs at once.
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Xamarin.Essentials
{
    public static class MainThread
    {
        public static bool IsMainThread => !Device.IsInvokeRequired;

        public static void BeginInvokeOnMainThread(Action action)
        {
            if (IsMainThread)
                action();
            else
                Device.BeginInvokeOnMainThread(action);
        }

        public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
        {
            if (IsMainThread)
                return funcTask();

            var tcs = new TaskCompletionSource<T>();
            BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    tcs.TrySetResult(await funcTask().ConfigureAwait(false));
                }
                catch (Exception ex)
                {
                    tcs.TrySetException(ex);
                }
            });
            return tcs.Task;
        }
    }
}
