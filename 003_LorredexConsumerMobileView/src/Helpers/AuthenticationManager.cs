/*
 * Wraps the platform fingerprint service obtained from the Xamarin.Forms DependencyService. When
 * no platform implementation is registered, callers get a false result instead of a null
 * dereference.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Lorredex.Consumer.Mobile.View.Interface;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using Lorredex.Consumer.Mobile.ViewModel.Helper;

namespace Lorredex.Consumer.Mobile.View.Helpers
{
    public class AuthenticationManager : IAuthenticationManager
    {
        private IFingerprintManager fingerprintManager;

        public AuthenticationManager()
        {
            // Resolved once. DependencyService.Get yields null when no implementation is
            // registered, and both methods check for that before calling it.
            fingerprintManager = DependencyService.Get<IFingerprintManager>();            
        }

        public (bool isAvailable, string message) CheckFingerprintAvailable()
        {
            if(fingerprintManager == null)
            {
                return (false, "No Fingerprint Manager Found");
            }

            return fingerprintManager.CanAuthenticate();
        }

        public async Task<bool> AuthenticateFingerprint(string title, string description)
        {
            if (fingerprintManager == null)
            {
                return false;
            }

            return await fingerprintManager.Authenticate(title, description);
        }
    }
}
