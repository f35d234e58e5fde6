// Stands in for Rg.Plugins.Popup.Popup (package not served here): the back button goes to the top popup
// first, as MainActivity.OnBackPressed hands it over. Popup.Init(Activity) is Android-only and not here.
using System;
using System.Linq;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace Rg.Plugins.Popup
{
    public static class Popup
    {
        /// <summary>
        /// With a popup open, the top popup gets the back press and is popped unless its
        /// OnBackButtonPressed returns true; returns true. With none open, backPressedHandler runs and
        /// false is returned.
        /// </summary>
        public static bool SendBackPressed(Action backPressedHandler = null)
        {
            var popupNavigation = PopupNavigation.Instance;
            if (popupNavigation.PopupStack.Count > 0)
            {
                var lastPage = popupNavigation.PopupStack.Last();
                if (!lastPage.SendBackButtonPressed())
                {
                    Device.BeginInvokeOnMainThread(async () => await popupNavigation.PopAsync());
                }
                return true;
            }

            backPressedHandler?.Invoke();
            return false;
        }
    }
}
