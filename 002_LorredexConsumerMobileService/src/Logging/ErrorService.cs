using System;
using Lorredex.Consumer.Mobile.Model.Metrics;

namespace Lorredex.Consumer.Mobile.Service.Logging
{
    /// <summary>
    /// Error reports are sent only after the user has consented to logging. They are filed as
    /// tickets through MetricsService.CreateTicket.
    /// </summary>
    public class ErrorService
    {
        /// <summary>
        /// This is static and defaults to false, so nothing is reported until it is set.
        /// </summary>
        public static bool HasConsentedToLogging { get; set; }

        /// <summary>
        /// The overload below with no extraInfo, so the ticket's Json field is null.
        /// </summary>
        public static void LogError(string errorMessage, string source, string authToken) => LogError(errorMessage, source, null, authToken);


        /// <summary>
        /// This is async void, so callers cannot await it; a ticket that can't be sent (as when the
        /// phone is offline) is dropped, as there is nowhere left to report it. extraInfo is sent in
        /// the ticket's Json field; the source argument is not included in the ticket.
        /// </summary>
        public static async void LogError(string errorMessage, string source, string extraInfo, string authToken)
        {
            if (HasConsentedToLogging)
            {
                try
                {
                    await MetricsService.CreateTicket(new Ticket() { Content = errorMessage, Email = null, Json = extraInfo, Name = "Automated Error Report" }, authToken);
                }
                catch (Exception)
                {
                }
            }
        }
    }
}
