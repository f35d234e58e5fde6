/*
 * Shows one shopping list's products grouped by retailer, with a picker to switch lists and
 * commands to share or delete it. Each step branches on IsLoggedIn: signed-in users get server
 * lists from VelverelViewModel.ShoppingLists and products from the service, while guests get
 * GuestShoppingLists with items held locally. initialise refreshes the lists, fills the picker,
 * chooses the current list and calls loadList. Choosing in SelectedList also calls loadList, and a
 * successful delete reruns initialise. loadList marks the list active, rebuilds the commands and
 * groups, and clears IsBusy on each of its return paths.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Velverel;

using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models;
using GetShoppingListProductsListInput = Lorredex.Consumer.Mobile.Model.Velverel.GetShoppingListProductsListInput;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    public class ShoppingListDetailsViewModel : ScreenViewModel
    {
        #region fields
        #endregion fields

        #region Public Properites

        public override ScreenType ScreenType => ScreenType.ShoppingListDetails;

        public override MetricAppFeature AppFeature => MetricAppFeature.Velverel;

        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.ViewShoppingList;

        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.NoRequirements;

        private ObservableCollection<PickerItem> _shoppingLists;
        public ObservableCollection<PickerItem> ShoppingLists { get { return _shoppingLists; } set { if (Equals(_shoppingLists, value)) return; _shoppingLists = value; OnPropertyChanged(nameof(ShoppingLists)); } }

        /// <summary>
        /// The getter builds a fresh PickerItem from whichever current list matches the login
        /// state, so the selection is derived from CurrentShoppingList or CurrentGuestShoppingList
        /// and never stored.
        /// </summary>
        public PickerItem SelectedList
        {
            get
            {
                if (IsLoggedIn)
                {
                    return new PickerItem(CurrentShoppingList?.ShoppingListName, CurrentListId);
                }
                return new PickerItem(CurrentGuestShoppingList?.ShoppingListName, CurrentListId);
            }
            set
            {
                if (Equals(SelectedList, value)) return; 
                // Only a value whose ID is an int switches lists; null or a non-int ID just raises
                // notification. An ID with no matching list makes the current list null, and
                // loadList then clears the rows.
                if (value is { ID: int listId })
                {
                    if (IsLoggedIn)
                    {
                        CurrentShoppingList = MainViewModel.Instance.VelverelViewModel.ShoppingLists.FirstOrDefault(l => l.ShoppingListId == listId);
                    }
                    else
                    {
                        CurrentGuestShoppingList = MainViewModel.Instance.VelverelViewModel.GuestShoppingLists
                            .FirstOrDefault(l => l.GuestListId == listId);
                    }
                    loadList();
                }
                OnPropertyChanged(nameof(SelectedList));
            }
        }

        /// <summary>
        /// Reads only the list type that matches the login state, so it is null when that one is
        /// unset, even if the other is set.
        /// </summary>
        public int? CurrentListId
        {
            get
            {
                if (!IsLoggedIn)
                {
                    return CurrentGuestShoppingList?.GuestListId;
                }
                return CurrentShoppingList?.ShoppingListId;
            }
        }
            
        private GuestShoppingListViewModel _currentGuestShoppingList;
        /// <summary>
        /// Both current-list setters also notify SelectedList and CurrentListId, because those are
        /// computed from these fields.
        /// </summary>
        public GuestShoppingListViewModel CurrentGuestShoppingList { get { return _currentGuestShoppingList; } set { if (Equals(_currentGuestShoppingList, value)) return; _currentGuestShoppingList = value; OnPropertyChanged(nameof(SelectedList)); OnPropertyChanged(nameof(CurrentListId)); OnPropertyChanged(nameof(CurrentGuestShoppingList)); } }

        private ShoppingListList _currentShoppingList;
        public ShoppingListList CurrentShoppingList { get { return _currentShoppingList; } set { if (Equals(_currentShoppingList, value)) return; _currentShoppingList = value; OnPropertyChanged(nameof(SelectedList)); OnPropertyChanged(nameof(CurrentListId)); OnPropertyChanged(nameof(CurrentShoppingList)); } }

        private ObservableCollection<ShoppingListItemGroupViewModel> _retailers;
        public ObservableCollection<ShoppingListItemGroupViewModel> Retailers { get { return _retailers; } set { if (Equals(_retailers, value)) return; _retailers = value; OnPropertyChanged(nameof(Retailers)); } }

        private bool _hasContents;
        public bool HasContents { get { return _hasContents; } set { if (_hasContents == value) return; _hasContents = value; OnPropertyChanged(nameof(HasContents)); } }


        private Command _shareCommand;
        public Command ShareCommand { get { return _shareCommand; } set { if (Equals(_shareCommand, value)) return; _shareCommand = value; OnPropertyChanged(nameof(ShareCommand)); } }

        private Command _deleteListCommand;
        public Command DeleteListCommand { get { return _deleteListCommand; } set { if (Equals(_deleteListCommand, value)) return; _deleteListCommand = value; OnPropertyChanged(nameof(DeleteListCommand)); } }


        #endregion Public Properites

        #region constructors
        public ShoppingListDetailsViewModel()
        {
            initialise();
        }

        /// <summary>
        /// The ID is a server list ID or a guest list ID, depending on the login state when
        /// initialise runs.
        /// </summary>
        public ShoppingListDetailsViewModel(int shoppingListId)
        {
            initialise(shoppingListId);
        }

        /// <summary>
        /// Being async void, it cannot be awaited by the constructors or the delete command, so the
        /// view model exists before the lists load and its properties fill in later through change
        /// notification.
        /// </summary>
        private async void initialise(int? shoppingListId = null)
        {
            // Refreshing first means the picker and the lookups below see current lists, including
            // right after a delete.
            await MainViewModel.Instance.VelverelViewModel.RefreshShoppingLists();
            if (IsLoggedIn)
            {
                ShoppingLists = new ObservableCollection<PickerItem>(MainViewModel.Instance.VelverelViewModel.ShoppingLists.Select((list) => new PickerItem(list.ShoppingListName, list.ShoppingListId)));
                // The order of choice for a signed-in user is the requested ID, then the active
                // list, then the first list. With lists 5 (inactive) and 7 (active) and no ID, 7
                // is chosen; a requested 9 that no longer exists falls back to 5.
                if (shoppingListId.HasValue)
                {
                    CurrentShoppingList = MainViewModel.Instance.VelverelViewModel.ShoppingLists.FirstOrDefault(l => l.ShoppingListId == shoppingListId);
                }
                else
                {
                    CurrentShoppingList = MainViewModel.Instance.VelverelViewModel.ShoppingLists.FirstOrDefault(l => l.IsActive);
                }

                if (CurrentShoppingList == null)
                {
                   CurrentShoppingList = MainViewModel.Instance.VelverelViewModel.ShoppingLists.FirstOrDefault();
                }
                MainViewModel.Instance.VelverelViewModel.HasActiveShoppingList = MainViewModel.Instance.VelverelViewModel.ActiveShoppingList != null;
            }
            else
            {
                ShoppingLists = new ObservableCollection<PickerItem>(MainViewModel.Instance.VelverelViewModel
                    .GuestShoppingLists.Select((list) =>
                        new PickerItem(list.ShoppingListName, list.GuestListId)));
                // Guests have no first-list fallback, so with no match and no active list
                // CurrentGuestShoppingList stays null and loadList shows no rows.
                if (shoppingListId.HasValue)
                {
                    CurrentGuestShoppingList = MainViewModel.Instance.VelverelViewModel.GuestShoppingLists
                        .FirstOrDefault(l => l.GuestListId == shoppingListId);
                }
                else
                {
                    CurrentGuestShoppingList = MainViewModel.Instance.VelverelViewModel.GuestShoppingLists
                        .FirstOrDefault(l => l.IsActive);
                }

                MainViewModel.Instance.VelverelViewModel.HasActiveShoppingList = MainViewModel.Instance.VelverelViewModel.ActiveGuestShoppingList != null;
            }

            loadList();
        }
        
        private async void loadList()
        {
            IsBusy = true;
            if (!CurrentListId.HasValue)
            {
                // No list (none left, or a guest's with none active): no rows, not the last list's.
                Retailers = null;
                HasContents = false;
                IsBusy = false;
                return;
            }

            List<ShoppingListProductsList> items = null;
            
            if (IsLoggedIn)
            {
                await MainViewModel.Instance.VelverelViewModel.SetActiveList(CurrentShoppingList.ShoppingListId);
                // Products are requested without images, in the current locale, wrapped in the app
                // request header and sent with the auth token.
                var req = await MainViewModel.GetAppRequestHeader(new GetShoppingListProductsListInput()
                {
                    IsIncludeImage = false,
                    LanguageCode = Locale,
                    ShoppingListId = CurrentShoppingList.ShoppingListId
                });

                var authToken = await MainViewModel.GetAuthToken();
                items = await Service.Service.VelverelService.GetShoppingListProductsList(req, authToken);
            }
            else
            {
                await MainViewModel.Instance.VelverelViewModel.SetActiveList(CurrentGuestShoppingList.GuestListId);
                // Guest products come straight from the locally held list, with no service call.
                items = CurrentGuestShoppingList.Items;
            }

            // Both commands are rebuilt on every load, but their lambdas read the current list
            // when run, not when built.
            ShareCommand = new Command(() =>
            {
                MainViewModel.Instance.VelverelViewModel.ShareShoppingList(CurrentShoppingList);
            });
            
            DeleteListCommand = new Command(async () =>
            {
                // If the removal reports failure, the screen stays as it is. On success,
                // initialise runs with no ID, so the selection falls to the active list or, for
                // signed-in users, the first one left.
                if (CurrentListId.HasValue && await MainViewModel.Instance.VelverelViewModel.RemoveShoppingList(CurrentListId.Value))
                {
                    initialise();
                }
            });
            
            // With no item result, the method stops here and leaves Retailers and HasContents as
            // the previous load set them.
            if (items == null)
            {
                IsBusy = false;
                return;
            }
            
            // HasContents reflects only the fetched items, before the empty custom group below is
            // added.
            HasContents = items.Any();
            // Makes one group per RetailerName, in order of first appearance. The stable OrderBy
            // then moves custom-retailer groups last: groups A, C, B, where C is custom, become A,
            // B, C.
            Retailers = new ObservableCollection<ShoppingListItemGroupViewModel>(items.GroupBy((p) => p.RetailerName)
                .Select((grp) => new ShoppingListItemGroupViewModel(grp, CurrentListId.Value, removeRetailer))
                .OrderBy((grp) => grp.IsCustomRetailer ? 1 : 0));

            // If no group is a custom retailer, an empty one for this list is appended, so even an
            // empty list shows one group.
            if (!Retailers.Any((retailer) => retailer.IsCustomRetailer))
            {
                Retailers.Add(new ShoppingListItemGroupViewModel(CurrentListId.Value, removeRetailer));
            }
            IsBusy = false;
        }

        /// <summary>
        /// Each group gets this as a callback. After a removal, HasContents stays true while any
        /// group remains, the appended custom group included.
        /// </summary>
        private void removeRetailer(ShoppingListItemGroupViewModel group)
        {
            Retailers.Remove(group);
            HasContents = Retailers.Any();
        }

        #endregion constructors
        #region ================================= OVERRIDE METHODS =================================

        /// <summary>
        /// These overrides forward unchanged to the base class helpers.
        /// </summary>
        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }
        public override void OnResume()
        {
            onResume();
        }

        public override void OnStart()
        {
            onStart();
        }

        #endregion ================================= OVERRIDE METHODS ================================

   

    }
}
