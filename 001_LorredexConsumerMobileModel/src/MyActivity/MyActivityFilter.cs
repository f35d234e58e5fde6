/*
 * Limits the activity list to a date range; either bound may be null.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.MyActivity
{
    public class MyActivityFilter
    {
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }
}
