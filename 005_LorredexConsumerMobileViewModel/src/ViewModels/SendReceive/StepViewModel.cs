/*
 * A base for the steps of the send/receive flow: each step validates, clears itself and reacts
 * when it is resumed, and it can force validation errors into view.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive
{
    public abstract class StepViewModel : BaseViewModel
    {
        private bool _forceShowValidationErrors;
        public bool ForceShowValidationErrors
        {
            get => _forceShowValidationErrors;
            set
            {
                if (_forceShowValidationErrors == value) return;
                _forceShowValidationErrors = value;
                OnPropertyChanged(nameof(ForceShowValidationErrors));
            }
        }

        /// <summary>
        /// Callers check this before moving on; implementations may set ForceShowValidationErrors
        /// on the way.
        /// </summary>
        public abstract bool CanProceedToNextStep();

        internal abstract void OnResume();

        internal abstract void Clear();
    }
}
