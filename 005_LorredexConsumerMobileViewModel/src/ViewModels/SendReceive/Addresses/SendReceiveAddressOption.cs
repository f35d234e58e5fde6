/*
 * Defines an abstract step view model that exposes editable name, company, address and contact
 * fields as abstract properties for subclasses to implement, plus a method that raises a Locale
 * change notification.
 */
using Lorredex.Consumer.Mobile.Service;
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses;

public abstract class SendReceiveAddressOption : StepViewModel
{
    public abstract string? ContactName { get; set; }

    public abstract string? FirstName { get; set; }

    public abstract string? LastName { get; set; }

    public abstract string? CompanyName { get; set; }

    public abstract string? Line1 { get; set; }
    public abstract string? Line2 { get; set; }

    public abstract string? Postcode { get; set; }

    public abstract string? TownCity { get; set; }

    public abstract string? Country { get; set; }

    public abstract string? ContactNumber { get; set; }

    public abstract string? CountryCode { get; set; }

    public abstract string? Email { get; set; }

    /// <summary>
    /// Raises a change notification under the name Locale, which this class declares no property
    /// for, so only listeners that react to that name respond.
    /// </summary>
    public void HandleLocaleChange()
    {
        OnPropertyChanged("Locale");
    }
}
