/*
 * Models a depot used as a pickup or drop-off point. Most address fields return fixed values and
 * ignore writes. Only the contact name and contact number are stored, and changes to them raise
 * notifications. The constructor flag picks the role. As sender, ContactName returns the stored
 * value and CompanyName a fixed name. As recipient, that fixed name fills ContactName and
 * CompanyName is empty. Validation only asks for a non-blank contact name in the sender role.
 */
using System;
using Lorredex.Consumer.Mobile.Model.SendReceive;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Addresses
{
    public class LorredexDepot : SendReceiveAddressOption
    {
        private bool showSenderName;
        private string? contactName;
        private string? contactNumber;

        public LorredexDepot(bool isSender)
        {
            this.ShowSenderName = isSender;
        }

        /// <summary>
        /// Switching role changes what ContactName and CompanyName return, so a notification is
        /// raised for each of them as well as for the flag itself.
        /// </summary>
        public bool ShowSenderName
        {
            get => showSenderName;
            set
            {
                if (showSenderName == value)
                {
                    return;
                }

                showSenderName = value;
                this.OnPropertyChanged(nameof(ContactName));
                this.OnPropertyChanged(nameof(CompanyName));
                this.OnPropertyChanged(nameof(ShowSenderName));
            }
        }

        public override string ContactName
        {
            // The stored name is hidden, not erased, outside the sender role, so a name typed
            // earlier reappears when the flag goes back to true.
            get => ShowSenderName ? contactName : "Northwind Freight";
            set
            {
                // Writes are stored even while the getter hides them, and an unchanged value
                // (compared ordinally) raises no notification.
                if (string.Equals(contactName, value, StringComparison.Ordinal))
                {
                    return;
                }

                contactName = value;
                this.OnPropertyChanged(nameof(ContactName));
            }
        }

        /// <summary>
        /// These setters are empty, so a caller copying data into this option cannot change the
        /// fixed values; the write is dropped without notice.
        /// </summary>
        public override string CompanyName { get => ShowSenderName ? "Northwind Freight" : string.Empty; set { } }
        public override string? Line1 { get => @"Harbour Road 12"; set { } }
        public override string? Line2 { get => default; set { } }
        public override string? Postcode { get => "1234"; set { } }
        public override string? TownCity { get => "Sampleton"; set { } }
        public override string? Country { get => "Denmark"; set { } }
        public override string? CountryCode { get => "DK"; set { } }
        public override string? FirstName { get => string.Empty; set { } }
        public override string? LastName { get => string.Empty; set { } }
        public override string? Email { get => string.Empty; set { } }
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

        internal override void Clear()
        {
            ContactName = default;
        }

        public override bool CanProceedToNextStep()
        {
            // The flag is set on every call, before the check, so the view shows validation
            // messages whether or not the check passes.
            this.ForceShowValidationErrors = true;

            // In the recipient role the name is a fixed non-blank text, so only the sender role
            // can fail here.
            if (ShowSenderName && string.IsNullOrWhiteSpace(ContactName))
            {
                return false;
            }

            return true;
        }

        internal override void OnResume() { }
    }
}
