using System;
using System.Globalization;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models
{
    /// <summary>
    /// One product offer from a brochure, as shown in the product list and under a brochure. The
    /// item adds itself to the active shopping list through VelverelViewModel.
    /// </summary>
    public class ProductViewModel : BaseViewModel
    {
        public ProductViewModel(ProductSummary product)
        {
            ProductId = product.ProductId;
            BrochureId = product.BrochureId;
            PageIndex = product.PageIndex;
            Name = product.Name;
            RetailerName = product.RetailerName;
            ImageData = product.ImageData;
            OfferUntilDate = product.OfferUntilDate;
            // The service sends the price as text with a '.' separator; text that is not a number
            // leaves the price empty.
            Price = decimal.TryParse(product.Price, NumberStyles.Number, CultureInfo.InvariantCulture, out var price) ? price : (decimal?)null;

            AddToListCommand = new Command(async () =>
            {
                // A product already on the list is not sent again.
                if (AddedToList) return;

                IsBusy = true;
                bool? result = await MainViewModel.Instance.VelverelViewModel.AddProductToList(this);
                IsBusy = false;

                if (result.HasValue)
                {
                    AddToList(result.Value);
                }
            });
        }

        public int ProductId { get; }

        public int BrochureId { get; }

        /// <summary>
        /// The brochure page the offer is printed on.
        /// </summary>
        public int PageIndex { get; }

        public string Name { get; }

        public string RetailerName { get; }

        public string ImageData { get; }

        public DateTime OfferUntilDate { get; }

        public decimal? Price { get; }

        private bool addedToList;
        public bool AddedToList
        {
            get => addedToList;
            set
            {
                if (addedToList == value) return;
                addedToList = value;
                OnPropertyChanged(nameof(AddedToList));
            }
        }

        private bool isBusy;
        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value) return;
                isBusy = value;
                OnPropertyChanged(nameof(IsBusy));
            }
        }

        public Command AddToListCommand { get; }

        /// <summary>
        /// Marks the product with the result of adding it: true when it is now on the list.
        /// </summary>
        public void AddToList(bool isAdded)
        {
            AddedToList = isAdded;
        }
    }
}
