using System;
using System.Net.Mail;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using System.Text.RegularExpressions;


namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    /// <summary>
    /// Provides helper methods to aid in validation of user information for various things throughout the application
    /// </summary>
    public static class ValidationHelper
    {
        /// <summary>
        /// Pattern a phone number has to match: groups of digits separated by single whitespace characters
        /// </summary>
        public const string phoneNumberRegex = @"^\d+(?:\s\d+)*$";

        /// <summary>
        /// Validate PhoneNumber against regex pattern defined whithin this scope
        /// @returns if a value pases the test true/false. Null if the value if null or empty
        /// </summary>
        public static bool? ValidatePhoneNumber(object value)
        {
            // A null or empty value yields null rather than false, so the caller can tell "nothing
            // entered" apart from "entered but invalid".
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return null;
            }

            // Only leading and trailing whitespace is trimmed; inner groups must be separated by
            // one whitespace character each, so "12  34" fails and "12 34" passes.
            return Regex.IsMatch(value.ToString().Trim(), phoneNumberRegex);
        }

        /// <summary>
        /// Validates a phone country code to ensure in meets what the backend requires for a phone country code. Currently they must be 2-3 digits,
        /// and start with a + sign
        /// </summary>
        /// <param name="value">Value to validate</param>
        /// <returns></returns>
        public static bool ValidatePhoneCountryCode(object value)
        {
            if (value == null) return false;
            var stringVal = value.ToString().Trim();

            // stringVal[1..^0] is everything after the first character. With "+" alone it is empty
            // and TryParse fails, so the length check is never the only guard. Example: "+27"
            // passes and "+2" fails.
            return stringVal.StartsWith('+') && //Needs to start with a + sign
                int.TryParse(stringVal[1..^0], out _) && //The rest of the string has to be an integer
                (stringVal.Length == 3 || stringVal.Length == 4); //Length must be 3 or 4, meaning it will contain 2 or 3 numbers

        }

        /// <summary>
        /// Validates an email to ensure it is valid
        /// </summary>
        /// <param name="value">Value to validate</param>
        /// <returns>Whether the email is valid</returns>
        public static bool ValidateEmail(object value)
        {
            if (value == null) return false;
            string val = value.ToString().Trim();

            // A trailing dot is rejected up front.
            if (val.EndsWith("."))
                return false;

            try
            {
                var email = new MailAddress(value.ToString());
                // Compares against the trimmed text, so input that MailAddress accepts only with a
                // display name or extra parts is refused, because the parsed Address would differ.
                return email.Address == val;
            }
            catch
            {
                return false;
            }
        }
    }
}
