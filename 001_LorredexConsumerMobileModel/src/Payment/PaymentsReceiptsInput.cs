/*
 * Filters the payments and receipts list by a date range and a search phrase, all optional.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PaymentsReceiptsInput
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
        public string SearchPhrase { get; set; }
    }
}
