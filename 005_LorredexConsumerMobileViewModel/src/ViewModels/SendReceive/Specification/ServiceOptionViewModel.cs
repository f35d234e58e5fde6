/*
 * Presents one delivery service option for selection: the constructor copies the fields of a
 * ServiceOption model into change-notifying properties and keeps the model itself. A second
 * constructor rebuilds the option from an existing order by deserializing the order's stored
 * transport-type JSON with Json.NET, then overwrites product type, barcode prefix and key with the
 * order's own values. The select and terms commands are supplied by the caller and only stored
 * here. FillOrder writes the option back into an order, storing the kept model as transport-type
 * JSON in the same field the second constructor reads.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Lorredex.Consumer.Mobile.Model.Enum.SendReceive;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification
{
    public class ServiceOptionViewModel : BaseViewModel
    {
        private bool hasInsurance;

        private string deliveryDays;

        private string iconPath;

        private int key;

        private Command<ServiceOptionViewModel> selectCommand;

        private Command termsCommand;

        private TranslationString name;

        private TranslationString description;

        private decimal cost;

        private decimal vATCost;

        private decimal insuranceCost;

        private List<Property> properties;
        private int minDeliveryDays;

        private ProductType productType;

        private decimal managedCustomCost;

        private string managedCustomCostJson;
        private string barcodePrefix;

        private bool vatIncluded = false;

        public int Key
        {
            get => key;
            set
            {
                if (key == value)
                    return;
                key = value;
                OnPropertyChanged(nameof(Key));
            }
        }
        public TranslationString Name
        {
            get => name;
            set
            {
                if (Equals(name, value))
                    return;
                name = value;
                OnPropertyChanged(nameof(Name));
            }
        }

        public decimal Cost
        {
            get => cost;
            set
            {
                // Decimal equality ignores scale, so 4.50 replacing 4.5 does not notify.
                if (Cost == value)
                    return;
                cost = value;
                OnPropertyChanged(nameof(Cost));
            }
        }


        public decimal VATCost
        {
            get => vATCost;
            set
            {
                if (VATCost == value)
                    return;
                vATCost = value;
                OnPropertyChanged(nameof(VATCost));
            }
        }

        public decimal InsuranceCost
        {
            get => insuranceCost;
            set
            {
                if (InsuranceCost == value)
                    return; 
                insuranceCost = value;
                OnPropertyChanged(nameof(InsuranceCost));
            }
        }

        public bool HasInsurance
        {
            get => hasInsurance;
            set
            {
                if (hasInsurance == value)
                    return;
                hasInsurance = value;
                OnPropertyChanged(nameof(HasInsurance));
            }
        }


        public string DeliveryDays
        {
            get => deliveryDays;
            set
            {
                // String == is ordinal and case-sensitive, and null and empty count as different.
                if (deliveryDays == value)
                    return;
                deliveryDays = value;
                OnPropertyChanged(nameof(DeliveryDays));
            }
        }

        public TranslationString Description
        {
            get => description;
            set
            {
                if (Equals(description, value))
                    return;
                description = value;
                OnPropertyChanged(nameof(Description));
            }
        }

        public string IconPath
        {
            get => iconPath;
            set
            {
                if (iconPath == value)
                    return;
                iconPath = value;
                OnPropertyChanged(nameof(IconPath));
            }
        }

        public List<Property> Properties
        {
            get => properties;
            set
            {
                // Lists compare by reference here, so adding to or editing the same list instance
                // does not notify; only assigning a different list does. The four indexed
                // properties are announced first because they read from the list.
                if (Equals(properties, value))
                    return;
                properties = value;
                OnPropertyChanged(nameof(FirstProperty));
                OnPropertyChanged(nameof(SecondProperty));
                OnPropertyChanged(nameof(ThirdProperty));
                OnPropertyChanged(nameof(FourthProperty));
                OnPropertyChanged(nameof(Properties));
            }
        }

        public int MinDeliveryDays
        {
            get => minDeliveryDays;
            set
            {
                if (minDeliveryDays == value)
                    return;
                minDeliveryDays = value;
                OnPropertyChanged(nameof(MinDeliveryDays));
            }
        }

        public ProductType ProductType
        {
            get => productType;
            set
            {
                if (productType == value)
                    return;
                productType = value;
                OnPropertyChanged(nameof(ProductType));
            }
        }

        public decimal ManagedCustomCost
        {
            get => managedCustomCost;
            set
            {
                if (managedCustomCost == value)
                    return;
                managedCustomCost = value;
                OnPropertyChanged(nameof(ManagedCustomCost));
            }
        }


        public string ManagedCustomCostJson
        {
            get => managedCustomCostJson;
            set
            {
                if (managedCustomCostJson == value)
                    return;
                managedCustomCostJson = value;
                OnPropertyChanged(nameof(ManagedCustomCostJson));
            }
        }

        public string BarcodePrefix
        {
            get => barcodePrefix;
            set
            {
                if (barcodePrefix == value)
                    return;
                barcodePrefix = value;
                OnPropertyChanged(nameof(BarcodePrefix));
            }
        }

        public bool isVatIncluded
        {
            get => vatIncluded;
            set
            {
                if (vatIncluded == value)
                    return;
                vatIncluded = value;
                OnPropertyChanged(nameof(isVatIncluded));
            }
        }

        private ServiceOption serviceOption;
        public ServiceOption ServiceOption {
            get => serviceOption;
            // Private set: only the constructor assigns the kept model, and it is that object
            // which FillOrder serializes.
            private set
            {
                if (Equals(serviceOption, value))
                    return;
                serviceOption = value;
                OnPropertyChanged(nameof(ServiceOption));
            }
        }

        /// <summary>
        /// serviceOption must not be null, or the first member access throws. The kept model is
        /// assigned after every copied property, and the two commands last.
        /// </summary>
        public ServiceOptionViewModel(ServiceOption serviceOption, Command<ServiceOptionViewModel> selectCommand, Command termsCommand)
        {
            Key = serviceOption.Key;
            Name = serviceOption.Name;
            Cost = serviceOption.Cost;
            VATCost = serviceOption.VATCost;
            InsuranceCost = serviceOption.InsuranceCost;
            // Insurance is flagged only for a positive cost: 2.50 gives true, 0 gives false.
            HasInsurance = serviceOption.InsuranceCost > 0;
            DeliveryDays = serviceOption.DeliveryDays;
            Description = serviceOption.Description;
            IconPath = serviceOption.IconPath;
            Properties = serviceOption.Properties;
            MinDeliveryDays = serviceOption.MinDeliveryDays;
            ProductType = serviceOption.ProductType;
            ManagedCustomCost = serviceOption.ManagedCustomCost;
            ManagedCustomCostJson = serviceOption.ManagedCustomCostJson;
            BarcodePrefix = serviceOption.BarcodePrefix;
            isVatIncluded = serviceOption.isVatIncluded;

            ServiceOption  = serviceOption;
            SelectOptionCommand = selectCommand;
            TermsCommand = termsCommand;
        }

        /// <summary>
        /// Reading this needs Properties to hold at least one item; a shorter list throws
        /// ArgumentOutOfRangeException and a null list NullReferenceException. The next three need
        /// two, three and four items.
        /// </summary>
        public Property FirstProperty => Properties[0];

        public Property SecondProperty => Properties[1];

        public Property ThirdProperty => Properties[2];

        public Property FourthProperty => Properties[3];

        public Command<ServiceOptionViewModel> SelectOptionCommand
        {
            get => selectCommand;
            set
            {
                if (Equals(selectCommand, value))
                    return;
                selectCommand = value;
                OnPropertyChanged(nameof(SelectOptionCommand));
            }
        }

        public Command TermsCommand
        {
            get => termsCommand;
            set
            {
                if (Equals(termsCommand, value))
                    return;
                termsCommand = value;
                OnPropertyChanged(nameof(TermsCommand));
            }
        }

        /// <summary>
        /// The order's Service and its TransportTypeJson must be present; the JSON is deserialized
        /// first, so every value set by the main constructor exists before the three assignments
        /// below replace product type, prefix and key.
        /// </summary>
        public ServiceOptionViewModel(ExistingSendReceiveOrder existingOrder, Command<ServiceOptionViewModel> selectCommand, Command termsCommand) :
            this(JsonConvert.DeserializeObject<ServiceOption>(existingOrder.Service.TransportTypeJson), selectCommand, termsCommand)
        {
            // The stored integer id is cast back to the enum, the inverse of the cast in
            // FillOrder.
            ProductType = (ProductType)existingOrder.ProductTypeId;
            BarcodePrefix = existingOrder.BarcodePrefix;
            // Key becomes the order's TransportTypeId, which FillOrder writes back from Key, so
            // the id carries through even when the JSON holds a different key.
            Key = existingOrder.Service.TransportTypeId;
        }

        /// <summary>
        /// Changes the given order and returns the same instance; a null order throws on the first
        /// assignment.
        /// </summary>
        internal SendReceiveOrder FillOrder(SendReceiveOrder order)
        {
            order.ProductTypeId = (int)ProductType;
            order.BarcodePrefix = BarcodePrefix;

            // Tracked products always request track-and-trace registration; any other product type
            // requests it only when a barcode prefix is set. For example, a non-tracked option
            // with prefix null or "" gives false, and with a non-empty prefix gives true.
            if (ProductType == ProductType.Tracked)
                order.IsCreateTrackTraceRegistration = true;
            else
                order.IsCreateTrackTraceRegistration = !string.IsNullOrEmpty(BarcodePrefix);

            // The JSON comes from the model kept at construction, not from this view model's
            // properties, so later changes to Cost, Name or other copied values do not reach
            // TransportTypeJson; Key goes into TransportTypeId directly and so does carry later
            // changes.
            order.Service = new OrderService
            {
                TransportTypeId = Key,
                TransportTypeJson = JsonConvert.SerializeObject(ServiceOption)
            };
            return order;
        }
    }
}
