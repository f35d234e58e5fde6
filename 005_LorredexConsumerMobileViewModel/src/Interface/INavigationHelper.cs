/*
 * Declares the navigation and dialog surface that view models call to change screens, show alerts,
 * pickers, tooltips and a barcode scanner, and open web pages. A screen can be targeted either by
 * its ScreenType or by a ScreenViewModel that is already built.
 */
using System.Numerics;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface INavigationHelper
    {
        ScreenViewModel CurrentScreenViewModel { get; }
        Task<bool> NavigateTo(ScreenType screenType);
        Task<bool> NavigateTo(ScreenViewModel screenViewModel);
        Task<bool> NavigateToRoot(bool closeMenusOnReturn);
        bool SetNavigationRoot(ScreenType screenType, bool isAnimated = true);
        bool SetNavigationRoot(ScreenViewModel screenViewModel, bool isAnimated = true);
        /// <summary>
        /// The screen type comes back nullable, so callers must handle a null result.
        /// </summary>
        Task<ScreenType?> NavigateBack();

        Task ShowAlert(string title, string message, string cancel);
        /// <summary>
        /// Unlike the one-button overload, this one returns a bool for the user's choice.
        /// </summary>
        Task<bool> ShowAlert(string title, string message, string accept, string cancel);
        Task ClosePopup();

        Task<PickerItem> OpenDropdownAsync(System.Collections.Generic.IEnumerable<PickerItem> pickerItemsSource, string title);
        Task<Vector3?> GetARMeasurement();
        void OpenTooltip(string text);
        void OpenWebPage(string url);
        void RemoveFromNavigationStack(ScreenViewModel screenViewModel);
        void SetupAppActions();
        void RefreshNotificationCount();

        Task<string> ScanBarcodeAsync(string title);
    }
}
