/*
 * Tracking code plus required language code; the code must be two A-z characters, nine digits and
 * two more, or 12 or 17 digits.
 */
using Newtonsoft.Json;
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    public class TrackTraceRegisterInput
    {
        /// <summary>
        /// Track trace code.
        /// </summary>
        [Required]
        [StringLength(17)]
        [RegularExpression(@"^[A-z][A-z]\d\d\d\d\d\d\d\d\d[A-z][A-z]$|^\d\d\d\d\d\d\d\d\d\d\d\d$|^\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d$")]
        public string TrackTraceCode { get; set; }
        [Required]
        public string LanguageCode { get; set; }
    }
}
