/*
 * Pairs a customer account number with a name.
 */
namespace Lorredex.Consumer.Mobile.Model.MyLorredex.AccountStatement
{
    public class CustomerAccount
    {
        public string AccountNo { get; set; }
        public string Name { get; set; }
    }
}
