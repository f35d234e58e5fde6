/*
 * Describes what a send-and-receive payment confirmation binds to: the created order and its
 * callback reference, the payment codes, the instruction type, customs flags with a CN22 download
 * command, and commands for printing a label, uploading missing documents, reading the FAQs, and
 * opening the orders list or the order itself.
 */
using System.Collections.ObjectModel;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation
{
    public interface ISendReceivePaymentConfirmation
    {
        string OrderReferenceCallBackId { get; set; }
        bool RequiresCustomsInstructions { get; set; }
        bool IsCDSFiled { get; set; }
        Command DownloadCN22Command { get; set; }
        SendReceiveInstructionType InstructionType { get; set; }
        ObservableCollection<PaymentCode> PaymentCodes { get; set; }
        Command PrintLabelCommand { get; set; }
        ExistingSendReceiveOrder CreatedOrder { get; set; }
        Command ViewFAQsCommand { get; set; }
        Command MyOrdersCommand { get; set; }
        Command ViewOrderCommand { get; set; }
        Command UploadMissingCommand { get; set; }
    }
}
