using System;
namespace Lorredex.Consumer.Mobile.ViewModel.Helper
{
    using Newtonsoft.Json;
    using Lorredex.Consumer.Mobile.Service.Logging;
    using System;
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    /// <summary>
    /// Defines the <see cref="LoggingHelper" />
    /// </summary>
    public static class LoggingHelper
    {
        /// <summary>
        /// The LogError
        /// </summary>
        /// <param name="error">The <see cref="Exception"/></param>
        /// <param name="source">The <see cref="string"/></param>
        /// <param name="callerMember">The <see cref="string"/></param>
        /// <param name="callerFile">The <see cref="string"/></param>
        /// <param name="callerLine">The <see cref="int"/></param>
        public static void LogError(this Exception error, string source = null, [CallerMemberName] string callerMember = null, [CallerFilePath] string callerFile = null, [CallerLineNumber] int callerLine = -1)
        {
            // Only the message is forwarded. Caller details are passed on explicitly so they name
            // the original caller, not this overload.
            LogError(error.Message, source, callerMember, callerFile, callerLine);
        }

        /// <summary>
        /// The LogError
        /// </summary>
        /// <param name="errorMessage">The <see cref="string"/></param>
        /// <param name="source">The <see cref="string"/></param>
        /// <param name="callerMember">The <see cref="string"/></param>
        /// <param name="callerFile">The <see cref="string"/></param>
        /// <param name="callerLine">The <see cref="int"/></param>
        public static async void LogError(string errorMessage, string source, [CallerMemberName] string callerMember = null, [CallerFilePath] string callerFile = null, [CallerLineNumber] int callerLine = -1)
        {
            // Nothing is sent unless the user agreed. An unset preference counts as no consent.
            if (MainViewModel.StorageHelper.GetPreference("sendAppUsage", false))
            {

                // -1 is the default meaning no line was supplied. If any caller detail is missing,
                // the error is logged without location.
                if (string.IsNullOrEmpty(callerMember) || string.IsNullOrEmpty(callerFile) || callerLine == -1)
                {
                    // This method is async void, so callers carry on without waiting for the send
                    // to finish.
                    ErrorService.LogError(errorMessage, source, await MainViewModel.GetAuthToken());
                }
                else
                {
                    // Serialized with Newtonsoft defaults, for example
                    // {"Member":"Save","File":"...","Line":42}.
                    var logInfo = new LogInfoModel(callerMember, callerFile, callerLine);

                    ErrorService.LogError(errorMessage, source, logInfo.GetJson(), await MainViewModel.GetAuthToken());
                }
            }
        }


        #region translations


        /// <summary>
        /// Keys already reported during this run. The list is created on first use.
        /// </summary>
        public static List<string> MissingTranslationKeys { get; set; }

        /// <summary>
        /// Logs the missing translation
        /// </summary>
        /// <param name="path">The <see cref="string"/></param>
        /// <param name="locale">The <see cref="string"/></param>
        public static void LogMissingTranslation(string path, string locale)
        {
            // Each path is reported once, whatever the locale, so the same key missing in a second
            // language is not logged again. A key is recorded even when consent is off, so it is
            // not sent if consent is granted later.
            if (MissingTranslationKeys == null)
            {
                MissingTranslationKeys = new List<string>();
            }
            else if (MissingTranslationKeys.Contains(path))
            {
                return;
            }

            MissingTranslationKeys.Add(path);
            // No caller details are passed, so the compiler fills in this method, this file and
            // this line as the location.
            LogError($"Missing Translation for key \"{path}\" in language \"{locale}\"", "TranslationHelper");
        }


        #endregion


    }

    /// <summary>
    /// Defines the <see cref="LogInfoModel" />
    /// </summary>
    internal class LogInfoModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogInfoModel"/> class.
        /// </summary>
        /// <param name="callerMember">The <see cref="string"/></param>
        /// <param name="callerFile">The <see cref="string"/></param>
        /// <param name="callerLine">The <see cref="int"/></param>
        public LogInfoModel(string callerMember, string callerFile, int callerLine)
        {
            this.Member = callerMember;
            this.File = callerFile;
            this.Line = callerLine;
        }

        /// <summary>
        /// Gets or sets the Member
        /// </summary>
        public string Member { get; set; }

        /// <summary>
        /// Gets or sets the File
        /// </summary>
        public string File { get; set; }

        /// <summary>
        /// Gets or sets the Line
        /// </summary>
        public int Line { get; set; }

        /// <summary>
        /// The GetJson
        /// </summary>
        /// <returns>The <see cref="string"/></returns>
        public string GetJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
