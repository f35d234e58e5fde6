/*
 * Asks for one submission by its id, along with a language code.
 */
namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class GetCCSSubmissionInput
    {
        public int CCSId { get; set; }
        public string LanguageCode { get; set; }
    }
}
