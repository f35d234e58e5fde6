/*
 * Gathers one submission: sender and receiver details, customs amount, item count, and its invoice
 * lines, tariffs and documents. CreateDateTime is held as text, not as a DateTime.
 */
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSSubmission
    {
        public int CCSId { get; set; }
        public int? ConsumerProfileId { get; set; }
        public Guid? UserId { get; set; }
        public string WisePONumber { get; set; }
        public string CreateDateTime { get; set; }
        public double? CustomsAmount { get; set; }
        public bool? IsDocumentMissing { get; set; }
        public string SenderName { get; set; }
        public string SenderCountry { get; set; }
        public string ReceiverName { get; set; }
        public string ReceiverAddress { get; set; }
        public string ReceiverPostcode { get; set; }
        public int? ReceiverVTAL { get; set; }
        public int NumberOfColli { get; set; }
        /// <summary>
        /// These three lists start empty rather than null, so a new instance can be added to or
        /// looped over without a null check; assigning null to them later is still possible.
        /// </summary>
        public List<CCSInvoiceLine> InvoiceLines { get; set; } = new List<CCSInvoiceLine>();
        public List<CCSTariff> TariffList { get; set; } = new List<CCSTariff>();
        public List<CCSDocument> DocumentList { get; set; } = new List<CCSDocument>();
    }
}
