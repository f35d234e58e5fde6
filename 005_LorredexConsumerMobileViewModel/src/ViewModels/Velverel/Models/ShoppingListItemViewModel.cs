using System;
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models
{
    using Lorredex.Consumer.Mobile.Model.Velverel;
    using Lorredex.Consumer.Mobile.Service;
    using Lorredex.Consumer.Mobile.ViewModel.Base;
    using System.Collections.Generic;
    /// <summary>
    /// One row of a shopping list. Removal and the bought state go to the server for signed-in
    /// users and to the local guest store otherwise.
    /// </summary>
    public class ShoppingListItemViewModel : BaseViewModel
    {


        /// <summary>
        /// Defines the shoppingListItemId
        /// </summary>
        private int shoppingListItemId;

        /// <summary>
        /// Defines the productId
        /// </summary>
        private int? productId;

        /// <summary>
        /// Defines the imageData
        /// </summary>
        private string imageData;

        /// <summary>
        /// Defines the validUntil
        /// </summary>
        private DateTime? validUntil;

        /// <summary>
        /// Defines the retailerName
        /// </summary>
        private string retailerName;

        /// <summary>
        /// Defines the metaData
        /// </summary>
        private string metaData;

        /// <summary>
        /// Defines the price
        /// </summary>
        private decimal price;

        /// <summary>
        /// Defines the productName
        /// </summary>
        private string productName;

        /// <summary>
        /// Defines the productItemName
        /// </summary>
        private string productItemName;

        /// <summary>
        /// Defines the addedOn
        /// </summary>
        private DateTime addedOn;

        /// <summary>
        /// Changed only after the server (or, for a guest, the local store) takes the new bought
        /// state. See updateBoughtState.
        /// </summary>
        private bool isBought;

        /// <summary>
        /// Gets or sets the ShoppingListItemId
        /// </summary>
        public int ShoppingListItemId
        {
            get => this.shoppingListItemId;
            set
            {
                if (this.shoppingListItemId == value)
                {
                    return;
                }

                this.shoppingListItemId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ProductId
        /// </summary>
        public int? ProductId
        {
            get => this.productId;
            set
            {
                if (this.productId == value)
                {
                    return;
                }

                this.productId = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ImageData
        /// </summary>
        public string ImageData
        {
            get => this.imageData;
            set
            {
                if (string.Equals(this.imageData, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.imageData = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ValidUntil
        /// </summary>
        public DateTime? ValidUntil
        {
            get => this.validUntil;
            set
            {
                if (this.validUntil == value)
                {
                    return;
                }

                this.validUntil = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the RetailerName
        /// </summary>
        public string RetailerName
        {
            get => this.retailerName;
            set
            {
                if (string.Equals(this.retailerName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.retailerName = value;
                // IsCustomItem is derived from RetailerName, so bindings on it must be told as
                // well.
                this.OnPropertyChanged(nameof(this.IsCustomItem));
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the MetaData
        /// </summary>
        public string MetaData
        {
            get => this.metaData;
            set
            {
                if (string.Equals(this.metaData, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.metaData = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Price
        /// </summary>
        public decimal Price
        {
            get => this.price;
            set
            {
                if (decimal.Equals(this.price, value))
                {
                    return;
                }

                this.price = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ProductName
        /// </summary>
        public string ProductName
        {
            get => this.productName;
            set
            {
                if (string.Equals(this.productName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.productName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the ProductItemName
        /// </summary>
        public string ProductItemName
        {
            get => this.productItemName;
            set
            {
                if (string.Equals(this.productItemName, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.productItemName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the AddedOn
        /// </summary>
        public DateTime AddedOn
        {
            get => this.addedOn;
            set
            {
                if (DateTime.Equals(this.addedOn, value))
                {
                    return;
                }

                this.addedOn = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// An item with a null or empty retailer counts as custom. Items added by the
        /// add-custom-item command have no retailer.
        /// </summary>
        public bool IsCustomItem { get => string.IsNullOrEmpty(this.RetailerName); }

        /// <summary>
        /// Defines the removeCommand
        /// </summary>
        private Command removeCommand;

        /// <summary>
        /// Gets or sets the RemoveCommand
        /// </summary>
        public Command RemoveCommand
        {
            get => this.removeCommand;
            set
            {
                if (object.Equals(this.removeCommand, value))
                {
                    return;
                }

                this.removeCommand = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Supplied by the owning group. It is invoked only after a removal has succeeded, so the
        /// group removes this row.
        /// </summary>
        private Action<ShoppingListItemViewModel> updateGroup;


        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingListItemViewModel"/> class.
        /// </summary>
        /// <param name="item">The <see cref="ShoppingListProductsList"/></param>
        /// <param name="shoppingListId">The <see cref="int"/></param>
        /// <param name="removeItem">The <see cref="Action{ShoppingListItemViewModel}"/></param>
        public ShoppingListItemViewModel(ShoppingListProductsList item, int shoppingListId, Action<ShoppingListItemViewModel> removeItem)
        {
            this.ShoppingListItemId = item.ShoppingListItemId;
            this.ProductId = item.ProductId;
            this.ImageData = item.ImageData;
            this.ValidUntil = item.ValidUntil;
            this.RetailerName = item.RetailerName;
            this.MetaData = item.MetaData;
            // A missing price shows as 0.
            this.Price = item.Price.GetValueOrDefault();
            this.ProductName = item.ProductName;
            this.ProductItemName = item.ProductItemName;
            this.AddedOn = item.AddedOn;

            // The field is set directly because the IsBought setter would send a server request
            // while the row is being built.
            this.isBought = item.IsBought;
            this.updateGroup = removeItem;

            // shoppingListId is captured by this closure rather than stored. The item id is read
            // when the command runs, not when it is created.
            this.RemoveCommand = new Command(async () =>
            {
                var input = new RemoveShoppingListItemInput
                {
                    ShoppingListId = shoppingListId,
                    ShoppingListItemId = this.ShoppingListItemId
                };
                var isLoggedIn = await MainViewModel.GetIsLoggedIn();

                if (isLoggedIn)
                {
                    var appRequestHeader = await MainViewModel.GetAppRequestHeader(input);
                    var result = await Service.Service.VelverelService.RemoveShoppingListItem(appRequestHeader, await MainViewModel.GetAuthToken());
                    // On false the row stays in the group, and the user sees no other change.
                    if (result)
                    {
                        this.updateGroup?.Invoke(this);
                    }
                }
                else
                {
                    // Guests have no server call, so the row is always removed from the local
                    // store and then from the group.
                    MainViewModel.Instance.VelverelViewModel.RemoveGuestItem(this);
                    this.updateGroup?.Invoke(this);
                }
            });




        }

        /// <summary>
        /// Gets or sets a value indicating whether IsBought
        /// </summary>
        public bool IsBought
        {
            get => this.isBought;
            set
            {
                if (this.isBought == value)
                {
                    return;
                }

                // The field is left unchanged here. The notification below therefore reports the
                // old value until the state is stored and updateBoughtState raises it again.
                this.updateBoughtState(value);
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// The updateBoughtState
        /// </summary>
        /// <param name="newState">The <see cref="bool"/></param>
        private async void updateBoughtState(bool newState)
        {
            // Guests have no server call: the state is kept in the local store, as a removal is.
            if (!await MainViewModel.GetIsLoggedIn())
            {
                MainViewModel.Instance.VelverelViewModel.SetGuestItemIsBought(this, newState);
                this.isBought = newState;
                this.OnPropertyChanged(nameof(this.IsBought));
                return;
            }
            var input = new ShoppingListItemIsBought
            {
                IsBought = newState,
                ShoppingListItemId = this.ShoppingListItemId,
            };
            var appRequestHeader = await MainViewModel.GetAppRequestHeader(input);
            var result = await Service.Service.VelverelService.SetShoppingListItemIsBought(appRequestHeader, await MainViewModel.GetAuthToken());
            // On false, the field and the bound control keep the previous state.
            if (result) { this.isBought = newState; this.OnPropertyChanged(nameof(this.IsBought)); }

        }
    }
}
