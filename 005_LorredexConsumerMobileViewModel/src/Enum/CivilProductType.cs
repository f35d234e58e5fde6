using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.Enum
{
    /// <summary>
    /// Product type ids of a private (civil) order's domestic products, compared with the order's
    /// ProductTypeId: a package goes by domestic transport, a document as a domestic express
    /// letter. Neither crosses a border, so neither needs customs details; the services that carry
    /// customs (sea and air freight, parcel, letter, express) have other ids.
    /// </summary>
    public enum CivilProductType
    {
        Package = (int)ProductType.DomesticTransport,
        Document = (int)ProductType.Domestic_Express_Letter
    }
}
