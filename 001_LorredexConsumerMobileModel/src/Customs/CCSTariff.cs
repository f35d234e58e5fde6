/*
 * Describes one tariff entry: number, description, country of origin and an optional invoice
 * value.
 */
namespace Lorredex.Consumer.Mobile.Model.Customs
{
    public class CCSTariff
    {
        public string TariffNo { get; set; }
        public string Description { get; set; }
        public string CountryOfOrigin { get; set; }
        public double? InvoiceValue { get; set; }
    }
}
