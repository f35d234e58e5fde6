/*
 * Bit flags for what a screen needs; members can be combined with bitwise OR.
 */
using System;

namespace Lorredex.Consumer.Mobile.Model.Enum
{
    /// <summary>
    /// Each member is its own power of two, so UserLoggedIn | BusinessUser is 5.
    /// </summary>
    [Flags]
    public enum ScreenRequirements : int
    {
        NoRequirements = 0,
        UserLoggedIn = 1,
        UserLoggedOut = 2,
        BusinessUser = 4
    }
}
