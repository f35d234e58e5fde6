/*
 * Final step of the upload-missing-documents flow. It copies the PO number from the completed
 * upload step for display and offers a command that navigates to the my-orders screen. It always
 * allows proceeding and does nothing on resume or clear, since it holds no user input.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.UploadMissingDocuments
{
    public class ConfirmationStep : StepViewModel
    {
        private string poNumber;
        public string PONumber
        {
            get { return poNumber; }
            set
            {
                if (string.Equals(poNumber, value, StringComparison.Ordinal))
                    return;

                poNumber = value; OnPropertyChanged();
            }
        }

        private Command myOrdersCommand;
        public Command MyOrdersCommand
        {
            get { return myOrdersCommand; }
            set
            {
                if (Equals(myOrdersCommand, value))
                    return;

                myOrdersCommand = value; OnPropertyChanged();
            }
        }

        public ConfirmationStep(UploadStep uploadStep)
        {
            // The PO number is copied once at construction, so later edits to the upload step do
            // not reach this screen.
            PONumber = uploadStep.PONumber;
        MyOrdersCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(Enum.ScreenType.MyOrders);
            });
        }

    public override bool CanProceedToNextStep()
        {
            return true;
        }

        internal override void OnResume()
        {
        }

        internal override void Clear()
        {
        }
    }
}
