namespace Lorredex.Consumer.Mobile.Model.Security
{
    /// <summary>
    /// Log in input: user type 1 is a business user, 2 a private one.
    /// </summary>
    public class LoginRequest
    {
        public LoginRequest(string username, string password, int userTypeId, string languageCode)
        {
            Username = username;
            Password = password;
            UserTypeId = userTypeId;
            LanguageCode = languageCode;
        }

        public string Username { get; set; }
        public string Password { get; set; }
        public int UserTypeId { get; set; }
        public string LanguageCode { get; set; }
    }
}
