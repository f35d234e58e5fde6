using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    /// <summary>
    /// The string rules apply to the list property as a whole, not to each code in it.
    /// </summary>
    public class TrackTraceRegisterMultipleInput
    {
        /// <summary>
        /// Track trace code.
        /// </summary>
        [Required]
        [StringLength(15)]
        [RegularExpression(@"^[A-z][A-z]\d\d\d\d\d\d\d\d\d[A-z][A-z]$|^\d\d\d\d\d\d\d\d\d\d\d\d$|^\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d$")]
        public List<string> TrackTraceCodeList{ get; set; }
    }
}
