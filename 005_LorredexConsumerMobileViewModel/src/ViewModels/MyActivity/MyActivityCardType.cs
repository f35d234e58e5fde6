/*
 * Combinable flags for activity card kinds; All is zero, so it sets no bits.
 */
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity
{
    [Flags]
    public enum MyActivityCardType
    {
        All = 0,

        Order = 1,
        Payment = 2,
        Customs = 4
    }
}
