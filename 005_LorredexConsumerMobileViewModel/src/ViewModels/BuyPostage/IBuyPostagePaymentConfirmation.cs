/*
 * Describes what a buy-postage payment confirmation binds to: the order callback reference, the
 * postage codes, a CN22 flag with its download command, and commands for the FAQs and for viewing
 * the order.
 */
using System.Collections.ObjectModel;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    public interface IBuyPostagePaymentConfirmation
    {
        string OrderReferenceCallbackId { get; set; }
        bool HasCN22 { get; set; }
        Command DownloadCN22Command { get; set; }
        ObservableCollection<PaymentCode> PostageCodes { get; set; }
        Command ViewFAQsCommand { get; set; }
        Command ViewOrderCommand { get; set; }
    }
}
