using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Lorredex.Consumer.Mobile.Model.TrackTrace
{
    /// <summary>
    /// The string length rule, applied to each code of a list rather than to the list.
    /// </summary>
    public sealed class EachCodeLengthAttribute : StringLengthAttribute
    {
        public EachCodeLengthAttribute(int maximumLength) : base(maximumLength) { }

        public override bool IsValid(object value) => (value as IEnumerable<string>)?.All(base.IsValid) ?? base.IsValid(value);
    }

    /// <summary>
    /// The pattern, tested on each code of a list rather than on the list.
    /// </summary>
    public sealed class EachCodePatternAttribute : RegularExpressionAttribute
    {
        public EachCodePatternAttribute(string pattern) : base(pattern) { }

        public override bool IsValid(object value) => (value as IEnumerable<string>)?.All(base.IsValid) ?? base.IsValid(value);
    }
}
