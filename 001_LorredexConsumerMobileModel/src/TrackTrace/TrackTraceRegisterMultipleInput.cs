using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    /// <summary>
    /// The string rules apply to each code in the list, as they do to the one code of
    /// TrackTraceRegisterInput.
    /// </summary>
    public class TrackTraceRegisterMultipleInput
    {
        /// <summary>
        /// Track trace code.
        /// </summary>
        [Required]
        [EachCodeLength(17)]
        [EachCodePattern(@"^[A-z][A-z]\d\d\d\d\d\d\d\d\d[A-z][A-z]$|^\d\d\d\d\d\d\d\d\d\d\d\d$|^\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d$")]
        public List<string> TrackTraceCodeList{ get; set; }
    }
}
