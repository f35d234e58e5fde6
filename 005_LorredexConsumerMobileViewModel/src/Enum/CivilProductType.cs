namespace Lorredex.Consumer.Mobile.ViewModel.Enum
{
    /// <summary>
    /// Product type ids of a private (civil) order's contents, compared with the order's
    /// ProductTypeId; neither needs customs details.
    /// </summary>
    public enum CivilProductType
    {
        Package = 1,
        Document = 2
    }
}
