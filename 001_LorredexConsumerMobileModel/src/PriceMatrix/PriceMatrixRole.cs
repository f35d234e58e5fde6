/*
 * Role a price applies to; Private is zero and the default, All is 2.
 */
namespace Lorredex.Consumer.Mobile.Model.PriceMatrix
{
    public enum PriceMatrixRole
    {
        Private = 0,
        Business,
        All
    }
}
