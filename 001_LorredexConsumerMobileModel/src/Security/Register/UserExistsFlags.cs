/*
 * Flags whether the email or mobile already exists and whether the user was created.
 */
using Newtonsoft.Json;
using System.Security.Principal;

namespace Lorredex.Consumer.Mobile.Model.Security.Register
{
    public class UserExistsFlags
	{
        public bool UserEmailExists { get; set; }
        public bool UserMobileExists { get; set; }
        public bool UserCreated { get; set; }
	}
}
