namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    /// <summary>
    /// Class wraps RDD matrix incoterm data selected by Id.
    /// </summary>
    public class IncoTerm
    {
        /// <summary>
        /// IncoTerm Id.
        /// </summary>
        public int IncoTermId { get; set; }

        /// <summary>
        /// IncoTerm code.
        /// </summary>
        public string Code { get; set; }
    }
}
