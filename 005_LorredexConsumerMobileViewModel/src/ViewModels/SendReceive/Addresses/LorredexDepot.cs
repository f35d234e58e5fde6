using System;
using Lorredex.Consumer.Mobile.Model.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses
{
    /// <summary>
    /// Depot option: the address is fixed, and only the contact name can change, and only while the
    /// depot is the sender.
    /// </summary>
    public class LorredexDepot : SendReceiveAddressOption
    {
        private bool showSenderName;
        private string? contactName;
        private string? contactNumber;

        public LorredexDepot(bool isSender)
        {
            this.ShowSenderName = isSender;
        }

        public bool ShowSenderName
        {
            get => showSenderName;
            set
            {
                if (showSenderName == value)
                {
                    return;
                }

                // ContactName and CompanyName both read this flag, so bound views must be told to
                // refresh them as well.
                showSenderName = value;
                this.OnPropertyChanged(nameof(ContactName));
                this.OnPropertyChanged(nameof(CompanyName));
                this.OnPropertyChanged(nameof(ShowSenderName));
            }
        }

        public override string ContactName
        {
            // As receiver the contact name is always the depot's own name; a name stored earlier
            // is kept but hidden until the flag is set again.
            get => ShowSenderName ? contactName : "Northwind Freight";
            set
            {
                if (string.Equals(contactName, value, StringComparison.Ordinal))
                {
                    return;
                }

                contactName = value;
                this.OnPropertyChanged(nameof(ContactName));
            }
        }

        public override string CompanyName => ShowSenderName ? "Northwind Freight" : string.Empty;
        public override string? Line1 => @"Harbour Road 12";
        public override string? Line2 => default;
        public override string? Postcode => "1234";
        public override string? TownCity => "Sampleton";
        public override string? Country => "Denmark";
        public override string? CountryCode => "DK";
        public override string? FirstName => string.Empty;
        public override string? LastName => string.Empty;
        public override string? Email => string.Empty;
        public override string? ContactNumber
        {
            get => this.contactNumber;
            set
            {
                if (string.Equals(this.contactNumber, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.contactNumber = value;
                this.OnPropertyChanged(nameof(ContactNumber));
            }
        }

        /// <summary>
        /// Only the contact name is reset; the contact number is left as it was.
        /// </summary>
        internal override void Clear()
        {
            ContactName = default;
        }

        public override bool CanProceedToNextStep()
        {
            this.ForceShowValidationErrors = true;

            // A name is needed only when the depot is the sender; as receiver the fixed name
            // always passes.
            if (ShowSenderName && string.IsNullOrWhiteSpace(ContactName))
            {
                return false;
            }

            return true;
        }

        internal override void OnResume() { }
    }
}
