/*
 * Holds a name, email, message content and extra JSON for one ticket.
 */
namespace Lorredex.Consumer.Mobile.Model.Metrics
{
    public class Ticket
    {
        public string Name { get; set; }
        public string Email { get;set; }
        public string Content { get; set; }
        public string Json { get; set; }
    }
}
