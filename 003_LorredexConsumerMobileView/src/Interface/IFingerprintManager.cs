using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.View.Interface
{
    /// <summary>
    /// Platform fingerprint service, resolved through DependencyService by AuthenticationManager.
    /// </summary>
    public interface IFingerprintManager
    {
        (bool CanAuthenticate, string Message) CanAuthenticate();
        Task<bool> Authenticate(string title, string description);
    }
}
