/*
 * Requests a statement for one customer account between two dates; both dates are plain DateTime
 * values, so neither can be left null.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.MyLorredex.AccountStatement
{
    public class AccountStatementInput
    {
        public string CustomerAccountNo { get; set; }
        public DateTime FromDate { get; set; }
        public DateTime ToDate { get; set; }
    }
}
