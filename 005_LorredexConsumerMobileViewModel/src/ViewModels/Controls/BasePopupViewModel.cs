using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Controls
{
    /// <summary>
    /// Base for popups shown over the current screen; each popup sets what its close command does.
    /// </summary>
    public abstract class BasePopupViewModel : BaseViewModel
    {
        private Command closePopupCommand;
        public Command ClosePopupCommand
        {
            get => closePopupCommand;
            set
            {
                if (Equals(closePopupCommand, value)) return;
                closePopupCommand = value;
                OnPropertyChanged(nameof(ClosePopupCommand));
            }
        }

        /// <summary>
        /// Not awaited, so the popup's result is set while the popup is still closing.
        /// </summary>
        protected async void closePopup()
        {
            await MainViewModel.Navigation.ClosePopup();
        }
    }
}
