/*
 * Holds the state of the shopping list screens: the set of lists, the active list and that list's
 * products. Most operations take one of two paths. Signed-in users go through backend calls on
 * VelverelService. Guests work on an in-memory collection that UpdateGuestLists writes back to the
 * storage helper's data file. The constructor starts an unawaited RefreshShoppingLists, which is
 * the main reload: it can activate a list first, then refetch the lists and the active list's
 * products, and then fires RetrievedActiveListProducts. AddGuestListsToUser moves guest lists into
 * the signed-in account and keeps locally only the lists that did not fully upload.
 */
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    /// <summary>
    /// Backs the shopping list screens. Signed-in users work against the backend through
    /// VelverelService, while guests work on lists held in memory and saved to "guestLists.txt". Most
    /// members branch on IsLoggedIn at the moment they are called.
    /// </summary>
    public class VelverelViewModel : BaseViewModel
    {
        Command _howToCommand;
        /// <summary>
        /// These four session properties read MainViewModel.Instance each time they are accessed,
        /// so they follow sign-in changes but raise no change notifications of their own. When
        /// Instance is null, the names are null and the flags are false.
        /// </summary>
        public string RoleName { get => MainViewModel.Instance?.RoleName; }
        public bool IsBusinessUser { get => MainViewModel.Instance?.IsBusinessUser == true; }
        public string UserName { get => MainViewModel.Instance?.UserName; }
        public bool IsLoggedIn { get => MainViewModel.Instance?.IsLoggedIn == true; }
        /// <summary>
        /// Like the other properties below, the setter ignores a value equal to the current one
        /// under Equals and raises PropertyChanged only on a real change.
        /// </summary>
        public Command HowToCommand
        {
            get { return _howToCommand; }
            set
            {
                if (Equals(_howToCommand, value))
                    return;

                _howToCommand = value;
                OnPropertyChanged(nameof(HowToCommand));
            }
        }
        Command _editListsCommand;
        public Command EditListsCommand
        {
            get { return _editListsCommand; }
            set
            {
                if (Equals(_editListsCommand, value))
                    return;

                _editListsCommand = value;
                OnPropertyChanged(nameof(EditListsCommand));
            }
        }
        Command _newListCommand;
        public Command NewListCommand
        {
            get => _newListCommand;
            set
            {
                if (Equals(_newListCommand, value))
                    return;

                _newListCommand = value;
                OnPropertyChanged(nameof(NewListCommand));
            }
        }
        Command _viewActiveListCommand;
        public Command ViewActiveListCommand
        {
            get => _viewActiveListCommand;
            set
            {
                if (Equals(_viewActiveListCommand, value))
                    return;

                _viewActiveListCommand = value;
                OnPropertyChanged(nameof(ViewActiveListCommand));
            }
        }
        Command _createListCommand;
        public Command CreateListCommand
        {
            get => _createListCommand;
            set
            {
                if (Equals(_createListCommand, value))
                    return;

                _createListCommand = value;
                OnPropertyChanged(nameof(CreateListCommand));
            }
        }

        /// <summary>
        /// Recomputed as "the active list for the current mode is not null" by refresh, initialise,
        /// remove and set-active. AddProductToList checks it before doing anything else.
        /// </summary>
        bool _hasActiveShoppingList;
        public bool HasActiveShoppingList
        {
            get => _hasActiveShoppingList;
            set
            {
                if (_hasActiveShoppingList == value)
                    return;

                _hasActiveShoppingList = value;
                OnPropertyChanged(nameof(HasActiveShoppingList));
            }
        }


        ShoppingListList _activeShoppingList;
        public ShoppingListList ActiveShoppingList
        {
            get => _activeShoppingList;
            set
            {
                if (Equals(_activeShoppingList, value))
                    return;

                _activeShoppingList = value;
                // ShoppingListCount is derived from this list for signed-in users, so bindings on
                // the count are notified too.
                OnPropertyChanged(nameof(ShoppingListCount));
                OnPropertyChanged(nameof(ActiveShoppingList));
            }
        }
        public int ShoppingListCount
        {
            // Guests get the live number of items in the active guest list. Signed-in users get
            // the ItemsCount stored on the backend's list object. For example, a guest whose
            // active list holds 3 items gets 3, and either mode with no active list gets 0.
            get => !IsLoggedIn ?
                ActiveGuestShoppingList?.Items?.Count ?? 0
                :
                ActiveShoppingList?.ItemsCount ?? 0;
            set
            {
                // Compares against the computed getter, so assigning the count already shown does
                // nothing.
                if (ShoppingListCount == value)
                    return;

                // Only the signed-in path stores the value. For guests the count always follows
                // Items.Count, so the setter just raises the notification.
                if (IsLoggedIn && ActiveShoppingList != null)
                    ActiveShoppingList.ItemsCount = value;
                OnPropertyChanged(nameof(ShoppingListCount));
            }
        }


        ObservableCollection<ShoppingListList> _shoppingLists;
        public ObservableCollection<ShoppingListList> ShoppingLists
        {
            get => _shoppingLists;
            set
            {
                if (Equals(_shoppingLists, value))
                    return;

                _shoppingLists = value;
                OnPropertyChanged(nameof(ShoppingLists));
            }
        }

        /// <summary>
        /// Stays null until InitialiseGuestLists runs. RefreshShoppingLists uses that null to
        /// decide whether to load from the file or to save the current state.
        /// </summary>
        ObservableCollection<GuestShoppingListViewModel> _guestShoppingLists;
        public ObservableCollection<GuestShoppingListViewModel> GuestShoppingLists
        {
            get => _guestShoppingLists;
            set
            {
                if (Equals(_guestShoppingLists, value))
                    return;

                _guestShoppingLists = value;
                OnPropertyChanged(nameof(GuestShoppingLists));
            }
        }

        GuestShoppingListViewModel _activeGuestShoppingList;
        public GuestShoppingListViewModel ActiveGuestShoppingList
        {
            get => _activeGuestShoppingList;
            set
            {
                if (Equals(_activeGuestShoppingList, value))
                    return;

                _activeGuestShoppingList = value;
                OnPropertyChanged(nameof(ShoppingListCount));
                OnPropertyChanged(nameof(ActiveGuestShoppingList));
            }
        }

        /// <summary>
        /// Replaces both guest collections with what is read from "guestLists.txt" and returns how
        /// many lists were read. The result is 0 when the read yields null.
        /// </summary>
        public int InitialiseGuestLists()
        {
            var guestLists = MainViewModel.StorageHelper.ReadFromDataFile<List<GuestShoppingListViewModel>>("guestLists.txt");
            if (guestLists is null)
                guestLists = new List<GuestShoppingListViewModel>();

            // If several stored lists are flagged IsActive, the first one wins. The active list is
            // an instance from the same list that fills GuestShoppingLists.
            ActiveGuestShoppingList = guestLists.FirstOrDefault((list) => list.IsActive);
            HasActiveShoppingList = ActiveGuestShoppingList != null;
            GuestShoppingLists = new ObservableCollection<GuestShoppingListViewModel>(guestLists);
            return GuestShoppingLists.Count;
        }

        /// <summary>
        /// Makes the IsActive flags agree with the active list, matched by GuestListId, and points
        /// that entry's Items at the active list's Items. Then it rewrites the whole collection to
        /// the file. For example, with lists 1, 2 and 3 and list 2 active, only list 2 ends up
        /// flagged. With no active list, the flags are left as they are but the file is still
        /// written.
        /// </summary>
        public void UpdateGuestLists()
        {
            if(ActiveGuestShoppingList != null)
            {
                foreach(var list in GuestShoppingLists)
                {
                    if(list.GuestListId == ActiveGuestShoppingList.GuestListId)
                    {
                        list.Items = ActiveGuestShoppingList.Items;
                        list.IsActive = true;
                    }
                    else
                    {
                        list.IsActive = false;
                    }
                }
            }
            MainViewModel.StorageHelper.WriteToDataFile("guestLists.txt", GuestShoppingLists);
        }

        public async Task<bool> AddGuestListsToUser()
        {
            // Reloads from the file first, replacing the in-memory guest collections before the
            // upload starts.
            InitialiseGuestLists();

            // One auth token is fetched up front and reused for every create and add call in the
            // loop.
            var authToken = await MainViewModel.GetAuthToken();
            var noListsFailed = true;
            // Loops over a copy because successfully uploaded lists are removed from
            // GuestShoppingLists inside the loop.
            var lists = GuestShoppingLists.ToList();
            foreach (var list in lists)
            {
                var noItemsFailed = true;

                // The create call's result is parsed as the new list's id. A result that does not
                // parse as an int counts as a failed list, and none of its items are sent.
                if(int.TryParse(await VelverelService.CreateShoppingList(await MainViewModel.GetAppRequestHeader(list.ShoppingListName), authToken), out int listId))
                {
                    foreach (var item in list.Items)
                    {
                        var addStatus = await VelverelService.AddItemToShoppingList(await MainViewModel.GetAppRequestHeader(new ShoppingListItemAdd()
                        {
                            ItemName = item.ProductItemName,
                            ShoppingListId = listId,
                            ProductId = item.ProductId
                        }), authToken);
                        // A null result from an item add marks the list as failed, but the
                        // remaining items are still attempted.
                        if (addStatus is null)
                        {
                            noItemsFailed = false;
                        }
                    }
                }
                else
                {
                    noItemsFailed = false;
                }

                // A list counts as uploaded only if it was created and every item add returned
                // non-null. Only such lists are removed from local storage, and any other list
                // makes the whole method return false.
                if (!noItemsFailed)
                {
                    noListsFailed = false;
                }
                else
                {
                    GuestShoppingLists.Remove(list);
                }
            }
            // Saves whatever is left, which is only the lists that failed. For example, with 3
            // lists where an item of the second fails, lists 1 and 3 are dropped, the file keeps
            // list 2, and the method returns false.
            UpdateGuestLists();
            return noListsFailed;
        }

        List<ShoppingListProductsList> _activeListProducts;
        public List<ShoppingListProductsList> ActiveListProducts
        {
            get => _activeListProducts;
            set
            {
                if (Equals(_activeListProducts, value))
                    return;

                _activeListProducts = value;
                OnPropertyChanged(nameof(ActiveListProducts));
            }
        }

        /// <summary>
        /// Callback run after ActiveListProducts is refetched for a signed-in user, both by
        /// RefreshShoppingLists and after a product is added. The guest paths never invoke it.
        /// </summary>
        Action _retrievedActiveListProducts;
        public Action RetrievedActiveListProducts
        {
            get => _retrievedActiveListProducts;
            set
            {
                if (Equals(_retrievedActiveListProducts, value))
                    return;

                _retrievedActiveListProducts = value;
                OnPropertyChanged(nameof(RetrievedActiveListProducts));
            }
        }

        public VelverelViewModel()
        {
            // Starts the refresh without waiting for it, so the constructor returns and builds the
            // commands before the lists have loaded.
            initialise();

            // Links are fetched once and captured by HowToCommand. When they are null, or the
            // Item1Link entry has no URL, the command does nothing.
            var links = MainViewModel.GetLinksForPage(StaticContentLinkType.Velverel);

            HowToCommand = new Command(() =>
            {
                if(links != null)
                {
                    var url = links.GetLink(StaticContentExtensions.Item1Link)?.Content?.Link?.Url;
                    if (url != null)
                        MainViewModel.Instance.OpenExternalLink(url);
                }
            });

            EditListsCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.ShoppingListList);
            });

            // NewListCommand and CreateListCommand both navigate to the same CreateShoppingList
            // screen.
            NewListCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.CreateShoppingList);
            });

            ViewActiveListCommand = new Command(async () =>
            {
                // Each run creates a fresh ShoppingListDetailsViewModel for the navigation.
                await MainViewModel.Navigation.NavigateTo(new ShoppingListDetailsViewModel());
            });

            CreateListCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.CreateShoppingList);
            });
        }

        async void initialise()
        {
            await RefreshShoppingLists();
        }

        /// <summary>
        /// Returns null when there is no active list (after showing an alert) or when the product
        /// is already on the active list. Returns true once the product is added, and false when
        /// the backend add returns null or the current mode has no active list object.
        /// </summary>
        public async Task<bool?> AddProductToList(ProductViewModel product)
        {
            if(HasActiveShoppingList == false)
            {
                await MainViewModel.Navigation.ShowAlertTranslated(
                       "velverel.error.no_list_selected",
                       "velverel.error.no_list_selected_body",
                       "alert.ok");
                return null;
            }

            if (IsLoggedIn)
            {
                // The duplicate check is by ProductId against the most recently fetched
                // ActiveListProducts. Equals(true) on the nullable result treats "no product list
                // loaded" as "not a duplicate".
                if((ActiveListProducts?.Any((p) => p.ProductId == product.ProductId)).Equals(true) && 
                    product != null)
                    return null;
            }
            else
            {
                if((ActiveGuestShoppingList?.Items.Any((p) => p.ProductId == product.ProductId)).Equals(true) && 
                    product != null)
                    return null;
            }

        
            if (IsLoggedIn && ActiveShoppingList != null)
            {
                
                var itemToAdd = await MainViewModel.GetAppRequestHeader(new ShoppingListItemAdd()
                {
                    ItemName = product.Name,
                    ProductId = product.ProductId,
                    ShoppingListId = ActiveShoppingList.ShoppingListId
                });
                var authToken = await MainViewModel.GetAuthToken();

                var listItemId = await VelverelService.AddItemToShoppingList(itemToAdd, authToken);
                if(listItemId != null)
                {
                   // The count is bumped locally rather than refetched. The product refresh runs
                   // unawaited, so true is returned before ActiveListProducts is updated.
                   ShoppingListCount = ShoppingListCount +1;
                   refreshActiveProductList();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else if(!IsLoggedIn && ActiveGuestShoppingList != null)
            {
                // The guest item is built from the product's own fields, with Name used for both
                // the item name and the product name.
                ActiveGuestShoppingList.Items.Add(new ShoppingListProductsList()
                {
                    Price = product.Price,
                    ImageData = product.ImageData,
                    ProductId = product.ProductId,
                    ValidUntil = product.OfferUntilDate,
                    ProductItemName = product.Name,
                    ProductName = product.Name,
                    RetailerName = product.RetailerName
                });
                // Notifies the count before persisting the change through UpdateGuestLists.
                OnPropertyChanged(nameof(ShoppingListCount));
                UpdateGuestLists();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Refetches the active list's products without images, then fires the callback. It reads
        /// ActiveShoppingList.ShoppingListId, so its only caller invokes it inside a branch that
        /// has already checked that list is non-null.
        /// </summary>
        async void refreshActiveProductList()
        {
            var listContentInput = await MainViewModel.GetAppRequestHeader(new GetShoppingListProductsListInput()
            {
                IsIncludeImage = false,
                LanguageCode = Locale,
                ShoppingListId = ActiveShoppingList.ShoppingListId
            });
            List<ShoppingListProductsList> productsInList;

            var authToken = await MainViewModel.GetAuthToken();
            productsInList = await VelverelService.GetShoppingListProductsList(listContentInput, authToken);
            ActiveListProducts = productsInList;
            RetrievedActiveListProducts?.Invoke();
        }

        public async Task RefreshShoppingLists(int? shoppingListIdToActivate = null)
        {
            // Activation runs first so the following fetch can pick up the newly active list.
            // SetActiveList is awaited here, so the fetch starts only after activation completes.
            if(shoppingListIdToActivate != null)
            {
                await SetActiveList(shoppingListIdToActivate.Value);
            }

            // For a signed-in user, a null list result returns early: the previous lists, active
            // list and products stay as they were, and the callback does not fire.
            if (IsLoggedIn)
            {

                var appRequestHeader = await MainViewModel.GetAppRequestHeader();

                List <ShoppingListList> allShoppingLists;

                var authToken = await MainViewModel.GetAuthToken();
                allShoppingLists = await VelverelService.GetListOfShoppingListsByUser(appRequestHeader, authToken);
                if (allShoppingLists is null)
                    return;

                ShoppingLists = new ObservableCollection<ShoppingListList>(allShoppingLists);
             
                // The active list is the first one the backend flags IsActive, which is why any
                // activation is done before this fetch.
                ActiveShoppingList = ShoppingLists.FirstOrDefault((list) => list.IsActive);
                HasActiveShoppingList = ActiveShoppingList != null;
                if(ActiveShoppingList != null)
                {
                    // Products are fetched only for the active list and without images, using a
                    // freshly obtained token.
                    var listContentInput = await MainViewModel.GetAppRequestHeader(new GetShoppingListProductsListInput()
                    {
                        IsIncludeImage = false,
                        LanguageCode = Locale,
                        ShoppingListId = ActiveShoppingList.ShoppingListId
                    });

                    authToken = await MainViewModel.GetAuthToken();
                    var productsInList = await VelverelService.GetShoppingListProductsList(listContentInput, authToken);
                   
                    ActiveListProducts = productsInList;
                }
                else
                {
                    // An empty list rather than null, so consumers see no products when nothing is
                    // active.
                    ActiveListProducts = new List<ShoppingListProductsList>();
                }
                RetrievedActiveListProducts?.Invoke();
            }
            else
            {
                // For a guest, the first call loads from the file and later calls save the
                // in-memory state instead of reloading it.
                if(GuestShoppingLists is null)
                {
                    InitialiseGuestLists();
                }
                else
                {
                    UpdateGuestLists();
                }
                HasActiveShoppingList = ActiveGuestShoppingList != null;
            }            
        }

        public async Task<bool> RemoveShoppingList(int shoppingListId)
        {
            if (IsLoggedIn)
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader(shoppingListId);
                var authToken = await MainViewModel.GetAuthToken();
                var removeSuccess = await VelverelService.RemoveShoppingList(appRequestHeader, authToken);
                // The signed-in collection is changed only when the backend reports success.
                if (removeSuccess)
                {
                    ShoppingLists.Remove(ShoppingLists.FirstOrDefault((list) => list.ShoppingListId == shoppingListId));
                }
                if (ActiveShoppingList?.ShoppingListId == shoppingListId)
                {
                    ActiveShoppingList = null;
                }
                HasActiveShoppingList = ActiveShoppingList != null;
              
                return removeSuccess;
            }
            else
            {
                // Guest removal matches by GuestListId and always returns true, even when no list
                // has that id.
                GuestShoppingLists.Remove(GuestShoppingLists.FirstOrDefault((list) => list.GuestListId == shoppingListId));
                if (ActiveGuestShoppingList?.GuestListId == shoppingListId)
                {
                    ActiveGuestShoppingList = null;
                }
                HasActiveShoppingList = ActiveGuestShoppingList != null;
                return true;
            }
        }

        /// <summary>
        /// Builds a share request from the locale, the user's role and the list id, then passes the
        /// backend's result straight to ShareHelper.ShareLink. Being async void, it cannot be
        /// awaited by callers.
        /// </summary>
        public async void ShareShoppingList(ShoppingListList list)
        {
            var body = new ShoppingListShare()
            {
                LanguageCode = Locale,
                Role = await MainViewModel.GetRole(),
                ShoppingListId = list.ShoppingListId
            };

            var appRequestHeader = await MainViewModel.GetAppRequestHeader(body);
            var authToken = await MainViewModel.GetAuthToken();
            var result = await VelverelService.ShareShoppingList(appRequestHeader, authToken);

            await MainViewModel.ShareHelper.ShareLink(result);
        }

        public async Task<bool> SetActiveList(int shoppingListId)
        {
            // For a signed-in user, only the backend is told. ActiveShoppingList stays unchanged
            // until RefreshShoppingLists refetches the lists.
            if (IsLoggedIn)
            {
                var appRequestHeader = await MainViewModel.GetAppRequestHeader(shoppingListId);
 
                var authToken = await MainViewModel.GetAuthToken();
                var result = await VelverelService.SetShoppingListActive(appRequestHeader, authToken);
                return result;
            }
            else
            {
                // An unknown guest id leaves no active list and HasActiveShoppingList false, yet
                // the method still returns true. The choice is saved only when UpdateGuestLists
                // next runs.
                ActiveGuestShoppingList = GuestShoppingLists.FirstOrDefault((list) => list.GuestListId == shoppingListId);
                HasActiveShoppingList = ActiveGuestShoppingList != null;
                return true;
            }
        }

        /// <summary>
        /// Expects an active guest list. Adds the given item as is, saves, and then notifies the
        /// count.
        /// </summary>
        internal void AddGuestItem(ShoppingListProductsList shoppingListProductsList)
        {
            ActiveGuestShoppingList.Items.Add(shoppingListProductsList);
            UpdateGuestLists();
            OnPropertyChanged(nameof(ShoppingListCount));
        }

        internal void RemoveGuestItem(ShoppingListItemViewModel shoppingListItemViewModel)
        {
            // Items are matched by ProductItemName, so only the first item with that name is
            // removed.
            var itemToRemove = ActiveGuestShoppingList?.Items.FirstOrDefault((i) => i.ProductItemName == shoppingListItemViewModel.ProductItemName);
            if(itemToRemove != null)
            {
                ActiveGuestShoppingList.Items.Remove(itemToRemove);
                OnPropertyChanged(nameof(ShoppingListCount));
            }
        }

        internal void SetGuestItemIsBought(ShoppingListItemViewModel shoppingListItemViewModel, bool isBought)
        {
            // Matched as RemoveGuestItem matches; the change is saved straight away.
            var item = ActiveGuestShoppingList?.Items.FirstOrDefault((i) => i.ProductItemName == shoppingListItemViewModel.ProductItemName);
            if (item != null)
            {
                item.IsBought = isBought;
                UpdateGuestLists();
            }
        }
    }
}
