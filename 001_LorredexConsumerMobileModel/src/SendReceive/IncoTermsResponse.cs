namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// IncoTerms response content.
    /// </summary>
    public class IncoTermsResponse
    {
        /// <summary>
        /// IncoTerms type id.
        /// </summary>
		public int IncoTermsTypeId { get; set; }

        /// <summary>
        /// IncoTerms type code.
        /// </summary>
        public string IncoTermsTypeCode { get; set; }
    }
}
