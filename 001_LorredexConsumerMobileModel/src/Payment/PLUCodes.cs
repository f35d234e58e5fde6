/*
 * Describes one code: its value, whether and when it was used, and notes; IsUsed and UsedDateTime
 * are set separately.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Payment
{
    public class PLUCodes
    {
        public string PLUCode { get; set; }
        public DateTime? UsedDateTime { get; set; }
        public bool IsUsed { get; set; }        
        public string Notes { get; set; }
    }
}
