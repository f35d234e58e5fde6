/*
 * A category held as an id paired with its display name.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class ApplicableCategories
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
    }
}
