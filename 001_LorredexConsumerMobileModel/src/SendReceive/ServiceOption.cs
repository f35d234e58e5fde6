using Lorredex.Consumer.Mobile.Model.Platform;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Lorredex.Consumer.Mobile.Model.SendReceive
{
    /// <summary>
    /// Service option available to choose from based on locations entered. Cost is exVAT. 
    /// </summary>
    public class ServiceOption
    {
        /// <summary>
        /// Key identifies the option; Cost is ex VAT and VATCost is carried alongside it.
        /// </summary>
        public int Key { get; set; }
        public TranslationString Name { get; set; }
        public decimal Cost { get; set; }
        public decimal VATCost { get; set; }
        /// <summary>
        /// Insurance is priced apart from Cost so it can be added only when chosen.
        /// </summary>
        public decimal InsuranceCost { get; set; }
        /// <summary>
        /// DeliveryDays is display text; MinDeliveryDays holds the number for sorting or checks.
        /// </summary>
        public string DeliveryDays { get; set; }
        public TranslationString Description { get; set; }
        public string IconPath { get; set; }

        /// <summary>
        /// Service options extras.
        /// </summary>
        public List<Property> Properties { get; set; }

        /// <summary>
        /// Minimum delivery time.
        /// </summary>
        public int MinDeliveryDays { get; set; }

        /// <summary>
        /// Service type Id.
        /// </summary>
        public Enum.SendReceive.ProductType ProductType { get; set; }

        /// <summary>
        /// Flat rate default base cost.
        /// </summary>
        public decimal ManagedCustomCost { get; set; }

        /// <summary>
        /// Managed custom cost JSON string.
        /// </summary>
        public string ManagedCustomCostJson { get; set; }

        /// <summary>
        /// Barcode prefix when used in remote barcode scanning in kiosk mode.
        /// </summary>
        public string BarcodePrefix { get; set; }

        /// <summary>
        /// Lower-case name binds as its own JSON key, separate from IsVATIncluded on the order.
        /// </summary>
        public bool isVatIncluded { get; set; }
    }
}
