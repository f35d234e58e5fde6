// Stands in for Rg.Plugins.Popup.Services.PopupNavigation (package not served here). Pushing puts the page
// on top of PopupStack, parented to the application's main page so its resources resolve, and sends it
// Appearing; popping takes the top page off and sends it Disappearing. There is no animation.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Rg.Plugins.Popup.Contracts;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Services
{
    public static class PopupNavigation
    {
        public static IPopupNavigation Instance { get; } = new PopupNavigationImpl();
    }

    internal class PopupNavigationImpl : IPopupNavigation
    {
        private readonly List<PopupPage> _popupStack = new List<PopupPage>();

        public IReadOnlyList<PopupPage> PopupStack => _popupStack;

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            return OnMainThread(() =>
            {
                if (_popupStack.Contains(page))
                    throw new InvalidOperationException("The page has been pushed already. Pop or remove the page before to push it again");

                page.Parent = Application.Current?.MainPage;
                _popupStack.Add(page);
                page.SendAppearing();
            });
        }

        public Task PopAsync(bool animate = true)
        {
            return OnMainThread(() =>
            {
                if (_popupStack.Count == 0)
                    throw new IndexOutOfRangeException("No Page in PopupStack");

                var page = _popupStack[_popupStack.Count - 1];
                _popupStack.RemoveAt(_popupStack.Count - 1);
                page.SendDisappearing();
                page.Parent = null;
            });
        }

        private static Task OnMainThread(Action action)
        {
            if (Device.IsInvokeRequired)
                return Device.InvokeOnMainThreadAsync(action);

            action();
            return Task.CompletedTask;
        }
    }
}
