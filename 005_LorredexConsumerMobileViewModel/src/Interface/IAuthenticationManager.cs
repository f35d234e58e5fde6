/*
 * Wraps fingerprint sign-in: callers check availability, which comes with a message, before asking
 * the user to authenticate.
 */
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.Interface
{
    public interface IAuthenticationManager
    {
        (bool isAvailable, string message) CheckFingerprintAvailable();
        Task<bool> AuthenticateFingerprint(string title, string description);
    }
}
