using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// SendReceive order
    /// </summary>
    public class SendReceiveOrder
    {
        /// <summary>
        /// External id.
        /// </summary>
        public string ExternalId { get; set; }

        /// <summary>
        /// Is customer doing the booking himself via website/app or will the post office do it for him.
        /// </summary>
        public bool? IsDirectBooking { get; set; }

        /// <summary>
        /// Is customer sending with the post office or receiving from the post office.
        /// </summary>
        public bool? IsCustomerSending { get; set; }

        /// <summary>
        /// Status of an order.
        /// </summary>
        public int OrderStateId { get; set; }

        /// <summary>
        /// Customs shipment type id. Gift, sample = 1. Commercial = 2.
        /// </summary>
        public int? CustomsShipmentTypeId { get; set; }

        /// <summary>
        /// The goods type id. Get goods type ids from /api/SendReceive/GetGoodsTypes
        /// </summary>
        public int? GoodsTypeId { get; set; }
        /// <summary>
        /// Required ServiceTypeId, PackingTypeId and LanguageCode are validated; ProductTypeId
        /// between them is not.
        /// </summary>
        [Required]
        public int ServiceTypeId { get; set; }
        /// <summary>
        /// Not marked Required and non-nullable, so a missing value binds as 0.
        /// </summary>
        public int ProductTypeId { get; set; }
        [Required]
        public int PackingTypeId { get; set; }
        [Required]
        public string LanguageCode { get; set; }

        /// <summary>
        /// Title such as Mr, Mrs, Rev. etc.
        /// </summary>
        public string FromTitle { get; set; }
        /// <summary>
        /// First name.
        /// </summary>
        public string FromFirstName { get; set; }
        /// <summary>
        /// Last name / Surname.
        /// </summary>
        public string FromLastName { get; set; }
        /// <summary>
        /// Company name.
        /// </summary>
        public string FromCompanyName { get; set; }
        /// <summary>
        /// First line of address.
        /// </summary>
        public string FromAddressLine1 { get; set; }
        /// <summary>
        /// Second line of address.
        /// </summary>
        public string FromAddressLine2 { get; set; }
        /// <summary>
        /// Town / city.
        /// </summary>
        public string FromTownCity { get; set; }
        /// <summary>
        /// Postcode.
        /// </summary>
        [Required]
        public string FromPostcode { get; set; }
        /// <summary>
        /// Country code.
        /// </summary>
        public string FromCountryCode { get; set; }
        /// <summary>
        /// Contact number.
        /// </summary>
        [Required]
        public string FromContactNumber { get; set; }
        /// <summary>
        /// Contact email.
        /// </summary>
        public string FromContactEmail { get; set; }
        /// <summary>
        /// Special instructions when picking up the consignment.
        /// </summary>
        public string FromSpecialInstructions { get; set; }

        /// <summary>
        /// Title such as Mr, Mrs, Rev. etc.
        /// </summary>
        public string ToTitle { get; set; }
        /// <summary>
        /// First name.
        /// </summary>
        [Required]
        public string ToFirstName { get; set; }
        /// <summary>
        /// Last name / Surname.
        /// </summary>
        [Required]
        public string ToLastName { get; set; }
        /// <summary>
        /// Company name.
        /// </summary>
        public string ToCompanyName { get; set; }
        /// <summary>
        /// First line of address.
        /// </summary>
        [Required]
        public string ToAddressLine1 { get; set; }
        /// <summary>
        /// Second line of address.
        /// </summary>
        public string ToAddressLine2 { get; set; }
        /// <summary>
        /// Town / city.
        /// </summary>
        [Required]
        public string ToTownCity { get; set; }
        /// <summary>
        /// Postcode.
        /// </summary>
        [Required]
        public string ToPostcode { get; set; }
        /// <summary>
        /// Country code.
        /// </summary>
        [Required]
        public string ToCountryCode { get; set; }
        /// <summary>
        /// Contact number.
        /// </summary>
        [Required]
        public string ToContactNumber { get; set; }
        /// <summary>
        /// Contact email.
        /// </summary>
        [Required]
        public string ToContactEmail { get; set; }
        /// <summary>
        /// Special instructions when delivering the consignment.
        /// </summary>
        public string ToSpecialInstructions { get; set; }

        /// <summary>
        /// Sender's name when dropping off the consignment at one of the post depots.
        /// </summary>
        public string SenderNameLorredexDepot { get; set; }

        /// <summary>
        /// Order is placed from a post depot. 
        /// </summary>
        public bool IsFromLorredexDepot { get; set; }

        /// <summary>
        /// Order is placed to a post depot. 
        /// </summary>
		public bool IsToLorredexDepot { get; set; }

        /// <summary>
        /// Set if sender is a customer account holder.
        /// </summary>
        public bool IsFromAccountAddress { get; set; }

        /// <summary>
        /// Set if recepient is a customer account holder.
        /// </summary>
        public bool IsToAccountAddress { get; set; }

        /// <summary>
        /// Determines whether the customer wants insurance.
        /// </summary>
        public bool InsuranceSelected { get; set; }

        /// <summary>
        /// The sender's custom reference.
        /// </summary>
        public string CustomerReference { get; set; }

        /// <summary>
        /// The weight of the consignment in kilograms. Up to two decimals possible.
        /// </summary>
        public decimal Weight { get; set; }

        /// <summary>
        /// The monetary estimated value of the consignment. If insurance, this should be exact. Up to two decimals possible.
        /// </summary>
        public decimal ValueOfGoods { get; set; }

        /// <summary>
        /// Sum of all consignment parcels in m3. Up to three decimals possible.
        /// </summary>
        public decimal? Volume { get; set; }

        /// <summary>
        /// Collection date
        /// </summary>
        public DateTime? CollectionDate { get; set; }

        /// <summary>
        /// Definition of Goods
        /// </summary>
        public string DefinitionOfGoods { get; set; }

        /// <summary>
        /// Any comments from the customer.
        /// </summary>
        public string Comments { get; set; }

        /// <summary>
        /// Max 255 characters. Contents of domestic package. Required for service Priority and Ordinary, disables for services Express and CITO.
        /// </summary>
        [StringLength(255)]
        public string DomesticPackageContents { get; set; }

        /// <summary>
        /// E.g. 2018-06-19
        /// </summary>
        public DateTime? EstimatedDeliveryDate { get; set; }

        /// <summary>
        /// Does the customer need an invoice. Relates to studio section on Parcel Services
        /// </summary>
        public bool IsInvoiceRequired { get; set; }

        /// <summary>
        /// VAT is included in the totalCost.
        /// </summary>
        public bool IsVATIncluded { get; set; }

        /// <summary>
        /// The total cost is the service option cost + all the service option extras cost.
        /// </summary>
        public decimal? TotalCost { get; set; }


        /// <summary>
        /// Customs clearance extra serialized JSON object for CITO service.
        /// Depends on customsItemTypes, customsShipmentTypeId.
        /// </summary>
        public string CustomsClearanceExtraJson { get; set; }

        /// <summary>
        /// IncoTerms code (DAP/DDP) for CITO service.
        /// </summary>
        public string IncoTermsCode { get; set; }

        /// <summary>
        /// Barcode prefix of remote parcel scanning options in kiosk mode.
        /// </summary>
        public string BarcodePrefix { get; set; }

        /// <summary>
        /// Flag which defines if booking is registration of track and trace.
        /// </summary>
        public bool IsCreateTrackTraceRegistration { get; set; }

        /// <summary>
        /// Service datatype wrapper.
        /// </summary>
        public OrderService Service { get; set; }

        /// <summary>
        /// List of letters.
        /// </summary>
        public List<OrderLetter> Letters { get; set; }

        /// <summary>
        /// List of order customs item types (ProductDescription, Value, Weight, HSTariffNo, CountryCode).
        /// </summary>
        public List<CustomsItemType> CustomsItemTypes { get; set; }

        /// <summary>
        /// List of order parcels.
        /// </summary>
        public List<Parcel> Parcels { get; set; }

        /// <summary>
        /// List of items to pay for this order (Text, Value, Count)
        /// </summary>
        public List<Payment.SendReceiveInvoiceLine> InvoiceLines { get; set; }

        /// <summary>
        /// List of invoice for this order.
        /// </summary>
        public List<SendReceiveOrderInvoice> Invoices { get; set; }

        /// <summary>
        /// When Order is not a letter.
        /// </summary>
        public bool IsGoods { get; set; }
    }

    /// <summary>
    /// Existing SendReceive order
    /// </summary>
    public class ExistingSendReceiveOrder : SendReceiveOrder
    {
        /// <summary>
        /// If all payment codes have been used.
        /// </summary>
        public bool IsPaid { get; set; }

        /// <summary>
        ///  If one of the payment codes has been used.
        /// </summary>
        public bool AttemptedPaymentYN { get; set; }

        /// <summary>
        /// The tracking code from SendReceive track trace.
        /// </summary>
        public string TrackingCode { get; set; }

        /// <summary>
        /// List of keyvalue pair contain PaymentCode and PaymentExpiry. Payment code from bank to be used in giro. 
        /// </summary>
        public List<KeyValuePair<string, DateTime?>> PaymentCodes { get; set; }

        /// <summary>
        /// Unique reference number.
        /// </summary>
        public string OrderReference { get; set; }

        /// <summary>
        /// Limited to 32 characters by validation; OrderReference has no length limit here.
        /// </summary>
        [MaxLength(32)]
        public string OrderReferenceOther { get; set; }

        /// <summary>
        /// Flag whether CDS or customs clearance are filed for CITO service.
        /// </summary>
        public bool? IsCDSFiled { get; set; }

        /// <summary>
        /// ExistingSendReceiveOrder barcode.
        /// </summary>
        public string Barcode { get; set; }
    }

    /// <summary>
    /// SendReceive order for update
    /// </summary>
    public class SendReceiveOrderUpdate : SendReceiveOrder
    {
        /// <summary>
        /// Unique reference number.
        /// </summary>
        public string OrderReference { get; set; }

        /// <summary>
        /// User Id.
        /// </summary>
        public Guid UserId { get; set; }
    }
}
