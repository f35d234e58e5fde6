/*
 * Data holders for a postage order. The base order carries its line items, customs details, sender
 * and recipient addresses, and contact preferences. The derived type adds what an existing order
 * holds, such as its reference, payment state and barcode. A third type carries the order
 * reference and creator guid used to get an order confirmation.
 */
using Lorredex.Consumer.Mobile.Model.SendReceive;
using System;
using System.Collections.Generic;

namespace Lorredex.Consumer.Mobile.Model.BuyPostage
{
    public class BuyPostageOrder
    {
        public List<BuyPostageItem> OrderDetail { get; set; }
        public Nullable<int> CustomsShipmentTypeId { get; set; }
        public string CustomsOtherDescription { get; set; }
        public List<CustomsItemType> CustomsItemTypes { get; set; }
        public bool IsGoodsInternational { get; set; }
        public string FromFirstName { get; set; }
        public string FromLastName { get; set; }
        public string FromAddressLine1 { get; set; }
        public string FromTownCity { get; set; }
        public string FromPostcode { get; set; }
        public string FromCountryCode { get; set; }
        public string FromContactNumber { get; set; }
        public string ToFirstName { get; set; }
        public string ToLastName { get; set; }
        public string ToAddressLine1 { get; set; }
        public string ToAddressLine2 { get; set; }
        public string ToTownCity { get; set; }
        public string ToPostcode { get; set; }
        public string ToCountryCode { get; set; }
        public string ToContactNumber { get; set; }
        public string BarcodePrefix { get; set; }
        public Nullable<Guid> AnanymousUserGuid { get; set; }
        public string LanguageCode { get; set; }
        public bool IsPreferEmail { get; set; }
        public bool IsPreferSMS { get; set; }
    }

    public class ExistingBuyPostageOrder : BuyPostageOrder
    {
        /// <summary>
        /// The new modifier hides the base OrderDetail rather than overriding it, so each property
        /// keeps its own list. Code that holds an ExistingBuyPostageOrder through a BuyPostageOrder
        /// reference reads and writes the base list, not this one.
        /// </summary>
        public new List<ExistingBuyPostageItem> OrderDetail { get; set; }
        public string OrderReference { get; set; }
        public Nullable<int> UserProfileId { get; set; }
        public DateTime CreatedDateTime { get; set; }
        /// <summary>
        /// Unlike CreatedDateTime, the expiry date is nullable, so an order may have none.
        /// </summary>
        public Nullable<DateTime> ExpiryDate { get; set; }
        public string CustomerNo { get; set; }
        public bool IsPaid { get; set; }
        public string Barcode { get; set; }
        public bool IsCDSFiled { get; set; }
        public bool AttemptedPaymentYN { get; set; }
    }

    public class GetOrderConfirmationInput
    {
        public string OrderReference { get; set; }
        public Guid CreatorGuid { get; set; }
    }
}
