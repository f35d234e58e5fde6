namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.PaymentConfirmation
{
    /// <summary>
    /// Which hand-in instructions the confirmation shows: chosen from the order's transport and
    /// whether it leaves from a depot or is a Faroese letter.
    /// </summary>
    public enum SendReceiveInstructionType
    {
        DomesticTransport,
        Seafreight,
        Airfreight,
        DepotToFO,
        FOIntlLetter,
        FOLetter
    }
}
