/*
 * A tracking code with an optional device identifier and nullable user id; the code has the same
 * pattern and 17-character cap as TrackTraceRegisterInput.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    public class TrackTraceRemoveInput
    {
        public string DeviceIdentifier { get; set; }
        public Guid? UserId { get; set; }
        /// <summary>
        /// Track trace code.
        /// </summary>
        [Required]
        [StringLength(17)]
        [RegularExpression(@"^[A-z][A-z]\d\d\d\d\d\d\d\d\d[A-z][A-z]$|^\d\d\d\d\d\d\d\d\d\d\d\d$|^\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d\d$")]
        public string TrackTraceCode { get; set; }
    }
}
