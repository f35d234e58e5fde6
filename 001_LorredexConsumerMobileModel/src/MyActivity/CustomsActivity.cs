/*
 * Summarises one submission for the activity list; unlike CCSSubmission, its creation time is a
 * DateTime rather than text, and the amount and both flags may be unset.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class CustomsActivity
    {
        public int CCSId { get; set; }
        public string WisePONumber { get; set; }
        public string SenderName { get; set; }
        public DateTime CreateDateTime { get; set; }
        public double? CustomsAmount { get; set; }
        public bool? IsPaidButUpdateFailed { get; set; }
        public bool? IsDocumentMissing { get; set; }
    }
}
