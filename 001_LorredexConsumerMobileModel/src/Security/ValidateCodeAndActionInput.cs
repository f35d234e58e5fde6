namespace Lorredex.Consumer.Mobile.Model.Security
{
	/// <summary>
	/// CodeType picks how the code is used; NewPassword matters only for the new password type.
	/// </summary>
	public class ValidateCodeAndActionInput
	{
		///<summary>
		///Validation code type
		/// 1 = Email validation
		/// 2 = SMS validation
        /// 3 = New password
		///</summary>
		public CodeType CodeType { get; set; }

        /// <summary>
        /// Validation code.
        /// </summary>
		public string Code { get; set; }

        /// <summary>
        /// Number of minutes until set code expires.
        /// </summary>
		public int ExpiryInMinutes { get; set; }

        /// <summary>
        /// New password
        /// </summary>
		public string NewPassword { get; set; }
	}
}
