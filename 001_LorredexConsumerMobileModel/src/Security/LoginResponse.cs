/*
 * Login result: a Token plus flags for approval, profile completeness, verification state, and
 * whether an email or SMS verification message was just sent.
 */
namespace Lorredex.Consumer.Mobile.Model.Security
{
	public class LoginResponse
	{
		public bool IsEmailVerificationMessageJustBeenSent { get; set; }
		public bool IsLorredexApproved { get; set; }
		public bool IsProfileComplete { get; set; }
		public bool IsSMSVerificationMessageJustBeenSent { get; set; }
		public bool IsVerified { get; set; }
		public bool IsWaitingOnEmailVerification { get; set; }
		public bool IsWaitingOnSMSVerification { get; set; }
		public string Token { get; set; }
 	}
}
