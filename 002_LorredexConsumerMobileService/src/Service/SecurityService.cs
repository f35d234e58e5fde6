/*
 * Authentication and user profile calls, each serializing an AppRequestHeaderContainer with
 * Json.NET and passing it to RestServices. Login, logout and both registration calls pass no
 * token, while profile, password and code calls do. The two registration methods share one
 * pattern: they ask for an untyped result and turn either a plain bool or a JSON object into a
 * UserExistsFlags. Reads go through GetServiceData and profile, password and code updates through
 * PutServiceData.
 */
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.Security.Register;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.Service.Service
{
    public static class SecurityService
    {
        public static async Task<LoginResponse> Login(AppRequestHeaderContainer<LoginRequest> body)
        {
            return await RestServices.GetServiceData<LoginResponse>($"{RestServices.ApiUrl}/api/Authentication/m_login", JsonConvert.SerializeObject(body));
        }

        /// <summary>
        /// Returns the bool from the logout endpoint; no token argument is passed, so the body is
        /// the only thing sent with the request.
        /// </summary>
        public static async Task<bool> Logout(EmptyAppRequestHeaderContainer body)
        {
            return await RestServices.GetServiceData<bool>($"{RestServices.ApiUrl}/api/Authentication/m_logout", JsonConvert.SerializeObject(body));
        }

        public static async Task<UserExistsFlags> RegisterPrivateUser(AppRequestHeaderContainer<RegisterIndividualUser> body)
        {
            // Asking for object lets the switch below branch on the shape of the value that comes
            // back.
            var data = await RestServices.GetServiceData<object>($"{RestServices.ApiUrl}/api/user/miu_register", JsonConvert.SerializeObject(body), null, null, true);
            switch (data)
            {
                // A bool answer becomes UserCreated as given, and both exists flags are set false.
                case bool flag:
                    return new UserExistsFlags { UserCreated = flag, UserEmailExists = false, UserMobileExists = false };
                // An object answer is mapped onto the flags, and UserCreated is forced false
                // whatever the JSON held, so only the bool branch can report a created user.
                case JObject o:
                    var result = o.ToObject<UserExistsFlags>();
                    result.UserCreated = false;
                    return result;
                // Any other value, null included, yields a default UserExistsFlags instead of
                // throwing.
                default:
                    return new UserExistsFlags();
            }
        }

        /// <summary>
        /// Same handling as RegisterPrivateUser against the business endpoint; a change to one
        /// switch should be mirrored in the other.
        /// </summary>
        public static async Task<UserExistsFlags> RegisterBusinessUser(AppRequestHeaderContainer<RegisterCompanyAndUser> body)
        {
            var data = await RestServices.GetServiceData<object>($"{RestServices.ApiUrl}/api/user/mbu_register", JsonConvert.SerializeObject(body), null, null, true);
            switch (data)
            {
                case bool flag:
                    return new UserExistsFlags { UserCreated = flag, UserEmailExists = false, UserMobileExists = false };
                case JObject o:
                    var result = o.ToObject<UserExistsFlags>();
                    result.UserCreated = false;
                    return result;
                default:
                    return new UserExistsFlags();
            }
        }

        /// <summary>
        /// The body carries only the request header; the token selects whose profile comes back.
        /// </summary>
        public static async Task<IndividualUser> GetPrivateUser(EmptyAppRequestHeaderContainer body, string token)
        {
            return await RestServices.GetServiceData<IndividualUser>($"{RestServices.ApiUrl}/api/user/miu_getprofile", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<CompanyAndUser> GetBusinessUser(EmptyAppRequestHeaderContainer body, string token)
        {
            return await RestServices.GetServiceData<CompanyAndUser>($"{RestServices.ApiUrl}/api/user/mbu_getprofile", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Sent through PutServiceData, unlike the profile reads, and returns its bool.
        /// </summary>
        public static async Task<bool> UpdatePrivateUser(AppRequestHeaderContainer<IndividualUser> body, string token)
        {
            return await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/user/miu_updateprofile", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<bool> UpdateBusinessUser(AppRequestHeaderContainer<CompanyAndUser> body, string token)
        {
            return await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/user/mbu_updateprofile", JsonConvert.SerializeObject(body), token);
        }

        public static async Task<bool> ChangePassword(AppRequestHeaderContainer<ChangePasswordRequest> body, string token)
        {
            return await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/user/m_changepassword", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Sent through GetServiceData even though the token is passed, unlike ChangePassword and
        /// ValidateCode, which use PutServiceData.
        /// </summary>
        public static async Task<bool> ForgottenPassword(AppRequestHeaderContainer<ForgottenPasswordInput> body, string token)
        {
            return await RestServices.GetServiceData<bool>($"{RestServices.ApiUrl}/api/authentication/m_ForgottenPassword", JsonConvert.SerializeObject(body), token);
        }

        /// <summary>
        /// Validates a code together with an action in one PutServiceData call and returns its
        /// bool.
        /// </summary>
        public static async Task<bool> ValidateCode(AppRequestHeaderContainer<ValidateCodeAndActionInput> body, string token)
        {
            return await RestServices.PutServiceData<bool>($"{RestServices.ApiUrl}/api/authentication/m_validatecodeandaction", JsonConvert.SerializeObject(body), token);
        }
    }
}
