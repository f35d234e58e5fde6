/*
 * Builds a basket of identical postage items for one destination group, weight band and transport
 * type at a fixed unit price. Quantity is not stored: it is the count of Items. Setting it appends
 * new numbered items or truncates to a new collection, then recomputes Total as unit price times
 * count. The LowerQuantity and RaiseQuantity commands step Quantity by one, and Clear returns the
 * basket to a single item.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage.Model;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.BuyPostage
{
    public class BuyPostageBasketViewModel : SendReceive.StepViewModel
    {
        private decimal pricePerItem;
        private ObservableCollection<BuyPostageItemViewModel> items;
        private decimal total;
        private Command lowerQuantity;
        private Command raiseQuantity;

        public BuyPostageBasketViewModel(CountryGroup countryGroup, PickerItem weight, TransportType transportType, decimal pricePerItem, bool? isGoods)
        {
            CountryGroup = countryGroup;
            Weight = weight;
            TransportType = transportType;
            // The documents/goods choice is asked abroad only; a domestic line has no contents.
            ContentsName = isGoods.HasValue ? MainViewModel.TranslationManager.GetTranslation(isGoods.Value ? "buy_postage.goods" : "buy_postage.documents") : null;
            // The basket starts with one item, so Quantity is 1 and Total equals the unit price.
            Items = new ObservableCollection<BuyPostageItemViewModel>
            {
                new BuyPostageItemViewModel
                {
                    DestinationName = CountryGroup.Name.GetTranslation(),
                    ContentsName = ContentsName,
                    WeightRange = Weight.Title,
                    SizeName = TransportType.Name.GetTranslation(),
                    SizeDesc = TransportType.Description.GetTranslation(),
                    Index = 1,
                    Price = pricePerItem
                }
            };

            // There is no floor here. Stepping down from 1 empties the basket, which
            // CanProceedToNextStep rejects. From 0, Take(-1) yields an empty collection, so
            // Quantity stays 0.
            LowerQuantity = new Command(() => Quantity--);
            RaiseQuantity = new Command(() => Quantity++);

            // This must be assigned before Total is computed, or Total would be 0; the first item
            // above uses the parameter directly.
            this.pricePerItem = pricePerItem;

            Total = pricePerItem * Quantity;
            // This is raised explicitly so bindings refresh even when the setter saw no change, as
            // with a zero price, where Total stays 0.
            OnPropertyChanged(nameof(Total));
        }

        private CountryGroup CountryGroup { get; }
        private PickerItem Weight { get; }
        private TransportType TransportType { get; }
        private string ContentsName { get; }

        public int Quantity
        {
            // A null Items reads as a quantity of 0.
            get => Items?.Count ?? 0;
            set
            {
                if (Quantity == value)
                {
                    return;
                }

                if (value > Items.Count)
                {
                    // Growing adds to the existing collection in place. For example, going from 2
                    // to 4 appends items with Index 3 and 4.
                    for (var i = Items.Count; i < value; ++i)
                    {
                        Items.Add(new BuyPostageItemViewModel
                        {
                            DestinationName = CountryGroup.Name.GetTranslation(),
                            ContentsName = ContentsName,
                            WeightRange = Weight.Title,
                            SizeName = TransportType.Name.GetTranslation(),
                            SizeDesc = TransportType.Description.GetTranslation(),
                            Index = i + 1,
                            Price = pricePerItem
                        });
                    }
                }
                else if (value < Items.Count)
                {
                    // Shrinking builds a new collection rather than removing items. For example,
                    // going from 3 to 1 keeps the first item, and the Items setter raises both
                    // Quantity and Items.
                    Items = new ObservableCollection<BuyPostageItemViewModel>(Items.Take(value));
                }

                OnPropertyChanged(nameof(Quantity));

                // Update Total
                Total = pricePerItem * Quantity;
                // For example, a unit price of 2.50 with 3 items gives a Total of 7.50.
                OnPropertyChanged(nameof(Total));
            }
        }
        public ObservableCollection<BuyPostageItemViewModel> Items
        {
            get => items;
            set
            {
                if (Equals(items, value))
                {
                    return;
                }

                items = value;
                // Quantity is derived from Items, so replacing the collection must announce it
                // too.
                OnPropertyChanged(nameof(Quantity));
                OnPropertyChanged(nameof(Items));
            }
        }

        public decimal Total
        {
            get => total;
            set
            {
                if (decimal.Equals(total, value))
                {
                    return;
                }

                total = value;
                OnPropertyChanged(nameof(Total));
            }
        }
        public Command LowerQuantity
        {
            get => lowerQuantity;
            set
            {
                if (Equals(lowerQuantity, value))
                {
                    return;
                }

                lowerQuantity = value;
                OnPropertyChanged(nameof(LowerQuantity));
            }
        }
        public Command RaiseQuantity
        {
            get => raiseQuantity;
            set
            {
                if (Equals(raiseQuantity, value))
                {
                    return;
                }

                raiseQuantity = value;
                OnPropertyChanged(nameof(RaiseQuantity));
            }
        }

        public override bool CanProceedToNextStep()
        {
            ForceShowValidationErrors = true;

            // An empty basket, reachable through LowerQuantity, blocks the step.
            if (Quantity < 1)
            {
                return false;
            }

            return true;
        }

        internal override void Clear()
        {
            // The basket is reset to a single item, and Total with it.
            Items = new ObservableCollection<BuyPostageItemViewModel>
            {
                new BuyPostageItemViewModel
                {
                    DestinationName = CountryGroup.Name.GetTranslation(),
                    ContentsName = ContentsName,
                    WeightRange = Weight.Title,
                    SizeName = TransportType.Name.GetTranslation(),
                    SizeDesc = TransportType.Description.GetTranslation(),
                    Index = 1,
                    Price = pricePerItem
                }
            };
            OnPropertyChanged(nameof(Quantity));
            // With the single item left, Total goes back to the unit price.
            Total = pricePerItem * Quantity;
        }

        internal override void OnResume()
        {
            // Not required
        }
    }
}
