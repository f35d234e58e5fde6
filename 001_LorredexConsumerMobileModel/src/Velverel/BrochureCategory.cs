/*
 * A brochure category held as an id paired with its name.
 */
namespace Lorredex.Consumer.Mobile.Model.Velverel
{
    public class BrochureCategory
    {
        public int CategoryId { get; set; }
        public string CategoryName { get; set; }
    }
}
