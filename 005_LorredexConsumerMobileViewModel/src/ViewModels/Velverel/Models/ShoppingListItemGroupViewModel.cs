using System;
namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models
{
    using Lorredex.Consumer.Mobile.Model.Velverel;
    using Lorredex.Consumer.Mobile.Service;
    using Lorredex.Consumer.Mobile.ViewModel.Base;
    using System.Collections.Generic;
    using System.Linq;
    /// <summary>
    /// Defines the <see cref="ShoppingListItemGroupViewModel" />
    /// </summary>
    public class ShoppingListItemGroupViewModel : BaseViewModel
    {
        /// <summary>
        /// Defines the updateViewModel
        /// </summary>
        private System.Action<ShoppingListItemGroupViewModel> updateViewModel;

        /// <summary>
        /// Defines the shopingListId
        /// </summary>
        private int shoppingListId;

        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingListItemGroupViewModel"/> class.
        /// </summary>
        /// <param name="grp">The <see cref="IGrouping{string, ShoppingListProductsList}"/></param>
        /// <param name="shoppingListId">The <see cref="int"/></param>
        /// <param name="removeRetailer">The <see cref="Action{ShoppingListItemGroupViewModel}"/></param>
        public ShoppingListItemGroupViewModel(IGrouping<string, ShoppingListProductsList> grp, int shoppingListId, Action<ShoppingListItemGroupViewModel> removeRetailer)
        {
            // A null or empty group key means the items have no retailer. The name is then
            // replaced with the translated "custom retailer" label, so use IsCustomRetailer, not
            // an empty name, to detect this group.
            this.RetailerName = grp.Key;
            this.AddCustomCommand = new Command(this.addCustomItem);
            if (string.IsNullOrEmpty(this.RetailerName))
            {
                this.IsCustomRetailer = true;
                this.RetailerName = MainViewModel.TranslationManager.GetTranslation("velverel.edit_list.custom_retailer");
            }

            // This must be set before Products is built: the Select below runs while the
            // collection is constructed and reads this.shoppingListId for each item.
            this.shoppingListId = shoppingListId;
            // Each item gets removeItem as its callback, so a removed item drops itself from this
            // group.
            this.Products = new System.Collections.ObjectModel.ObservableCollection<ShoppingListItemViewModel>(grp.Select(item => new ShoppingListItemViewModel(item, this.shoppingListId, this.removeItem)));
            this.updateViewModel = removeRetailer;
        }



        /// <summary>
        /// Initializes a new instance of the <see cref="ShoppingListItemGroupViewModel"/> class.
        /// </summary>
        /// <param name="shoppingListId">The <see cref="int"/></param>
        /// <param name="removeRetailer">The <see cref="Action{ShoppingListItemGroupViewModel}"/></param>
        public ShoppingListItemGroupViewModel(int shoppingListId, Action<ShoppingListItemGroupViewModel> removeRetailer)
        {
            this.AddCustomCommand = new Command(this.addCustomItem);
            this.IsCustomRetailer = true;
            this.RetailerName = MainViewModel.TranslationManager.GetTranslation("velverel.edit_list.custom_retailer");

            this.shoppingListId = shoppingListId;
            this.Products = new System.Collections.ObjectModel.ObservableCollection<ShoppingListItemViewModel>();
            this.updateViewModel = removeRetailer;
        }

        /// <summary>
        /// The remove item command
        /// </summary>
        /// <param name="item">The <see cref="ShoppingListItemViewModel"/></param>
        private void removeItem(ShoppingListItemViewModel item)
        {
            // When the last item leaves, the owner is told so it can drop the whole group. Without
            // a callback, the empty group stays.
            this.Products.Remove(item);
            if (this.Products.Count == 0)
            {
                this.updateViewModel?.Invoke(this);
            }
        }

        /// <summary>
        /// Defines the retailerName
        /// </summary>
        private string retailerName;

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
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defines the isCustomRetailer
        /// </summary>
        private bool isCustomRetailer;
        public bool IsCustomRetailer
        {
            get => this.isCustomRetailer;
            set
            {
                if (this.isCustomRetailer == value)
                {
                    return;
                }
                this.isCustomRetailer = value;
                this.OnPropertyChanged();
            }
        }


        /// <summary>
        /// Defines the newCustomItemName
        /// </summary>
        private string newCustomItemName;
        public string NewCustomItemName
        {
            get => this.newCustomItemName;
            set
            {
                if (string.Equals(this.newCustomItemName, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.newCustomItemName = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defines the addCustomCommand
        /// </summary>
        private Command addCustomCommand;


        /// <summary>
        /// Gets or sets the AddCustomCommand
        /// </summary>
        public Command AddCustomCommand
        {
            get => this.addCustomCommand;
            set
            {
                if (object.Equals(this.addCustomCommand, value))
                {
                    return;
                }

                this.addCustomCommand = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Defines the addCustomItem command
        /// </summary>
        private async void addCustomItem()
        {
            // Only null or empty is rejected. A name made of spaces passes this check.
            if (string.IsNullOrEmpty(this.NewCustomItemName))
            {
                await MainViewModel.Navigation.ShowAlertTranslated("velverel.edit_list.custom_item_name_required", "velverel.edit_list.custom_item_name_required_body", "alert.ok");
                return;
            }

            // ProductId stays null because a custom item is not linked to a catalogue product.
            var idInput = new ShoppingListItemAdd
            {
                ItemName = this.NewCustomItemName,
                ProductId = null,
                ShoppingListId = this.shoppingListId,
            };

            // Signed-in users store the item on the server. Guests keep it locally through
            // VelverelViewModel.
            var isLoggedIn = await MainViewModel.GetIsLoggedIn();

            if (isLoggedIn)
            {

                var input = await MainViewModel.GetAppRequestHeader(idInput);
                var itemId = await Service.Service.VelverelService.AddItemToShoppingList(input, await MainViewModel.GetAuthToken());
                // The row is added only when the server returns an id. With a null id nothing is
                // shown, but the entry field is still cleared below.
                if (itemId != null)
                {
                    // The local row carries only the name and server id. RetailerName stays null,
                    // so the row reports IsCustomItem as true.
                    this.Products.Add(new ShoppingListItemViewModel(new ShoppingListProductsList
                    {
                        ProductItemName = idInput.ItemName,
                        ShoppingListItemId = itemId.Value,
                    }, this.shoppingListId, this.removeItem));
                }
            }
            else if (MainViewModel.Instance.VelverelViewModel.ActiveGuestShoppingList == null)
            {
                // A guest with no active list (as after logging out on a user's list) is asked
                // for one, as for a product.
                await MainViewModel.Navigation.ShowAlertTranslated("velverel.error.no_list_selected", "velverel.error.no_list_selected_body", "alert.ok");
                return;
            }
            else
            {
                // The guest copy sets ProductName as well as ProductItemName. The row added below
                // keeps ShoppingListItemId at its default of 0.
                MainViewModel.Instance.VelverelViewModel.AddGuestItem(new ShoppingListProductsList { ProductItemName = idInput.ItemName, ProductName = idInput.ItemName });
                this.Products.Add(new ShoppingListItemViewModel(new ShoppingListProductsList
                {
                    ProductItemName = idInput.ItemName
                }, this.shoppingListId, this.removeItem));
            }

            // Runs on every path past the name check, whether the item was saved or not.
            this.NewCustomItemName = null;
        }

        /// <summary>
        /// Defines the products
        /// </summary>
        private System.Collections.ObjectModel.ObservableCollection<ShoppingListItemViewModel> products;

        /// <summary>
        /// Gets or sets the Products
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<ShoppingListItemViewModel> Products
        {
            get => this.products;
            set
            {
                if (object.Equals(this.products, value))
                {
                    return;
                }

                this.products = value;
                this.OnPropertyChanged();
            }
        }
    }
}
