/*
 * Drives a screen that lists the user's shopping lists and offers create, cancel, edit, share and
 * delete actions on them. The constructor wires each command to navigation or to the shared
 * VelverelViewModel, then starts initialise, which refreshes the lists and fills ShoppingLists. A
 * logged-in user sees the shared collection itself, while a guest sees a new collection of rows
 * copied from the guest lists. Delete and resume both act on whatever ShoppingLists holds at that
 * moment.
 */
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models;

using System.Collections.ObjectModel;
using System.Linq;

using Command = Lorredex.Consumer.Mobile.ViewModel.Base.Command;
using ScreenType = Lorredex.Consumer.Mobile.ViewModel.Enum.ScreenType;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    public class EditShoppingListsViewModel : ScreenViewModel
    {
        #region Properties

        /// <summary>
        /// These values are constants, so every instance reports the same screen type, metric
        /// feature and section, and asks for no screen requirements.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.ShoppingListList;

        public override MetricAppFeature AppFeature => MetricAppFeature.Velverel;

        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.ShoppingLists;

        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        private ObservableCollection<ShoppingListList> shoppingLists;

        public ObservableCollection<ShoppingListList> ShoppingLists
        {
            get => shoppingLists;
            set
            {
                // The setter raises PropertyChanged only when the value changes. On resume, a
                // logged-in user gets the same shared instance again, so no event fires and the
                // view relies on the collection's own change events. A guest gets a new collection
                // each time, so the event fires.
                if (Equals(shoppingLists, value))
                {
                    return;
                }

                shoppingLists = value;
                OnPropertyChanged();
            }
        }

        private Command createListCommand;

        public Command CreateListCommand
        {
            get => createListCommand;
            set
            {
                if (Equals(createListCommand, value))
                {
                    return;
                }

                createListCommand = value;
                OnPropertyChanged();
            }
        }

        private Command cancelCommand;

        public Command CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value))
                {
                    return;
                }

                cancelCommand = value;
                OnPropertyChanged();
            }
        }

        private Command<ShoppingListList> editCommand;

        public Command<ShoppingListList> EditCommand
        {
            get => editCommand;
            set
            {
                if (Equals(editCommand, value))
                {
                    return;
                }

                editCommand = value;
                OnPropertyChanged();
            }
        }

        private Command<ShoppingListList> shareCommand;

        public Command<ShoppingListList> ShareCommand
        {
            get => shareCommand;
            set
            {
                if (Equals(shareCommand, value))
                {
                    return;
                }

                shareCommand = value;
                OnPropertyChanged();
            }
        }

        private Command<ShoppingListList> deleteCommand;

        public Command<ShoppingListList> DeleteCommand
        {
            get => deleteCommand;
            set
            {
                if (Equals(deleteCommand, value))
                {
                    return;
                }

                deleteCommand = value;
                OnPropertyChanged();
            }
        }

        #endregion


        public EditShoppingListsViewModel()
        {
            // The commands capture no screen state. Navigation targets are resolved through
            // MainViewModel when a command runs, not when it is built.
            CreateListCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(ScreenType.CreateShoppingList));
            CancelCommand = new Command(async () => await MainViewModel.Navigation.NavigateBack());
            // Each tap builds a new details view model from the row's ShoppingListId. For guest
            // rows, that value holds the guest list id.
            EditCommand = new Command<ShoppingListList>(async (list) => await MainViewModel.Navigation.NavigateTo(new ShoppingListDetailsViewModel(list.ShoppingListId)));
            // The list is handed over as is, and nothing is awaited or updated here after sharing.
            ShareCommand = new Command<ShoppingListList>((list) => MainViewModel.Instance.VelverelViewModel.ShareShoppingList(list));
            DeleteCommand = new Command<ShoppingListList>(async (list) =>
            {
                // The row leaves the screen only when the removal reports true. When a guest is
                // shown, the removal here changes only the local copy, not GuestShoppingLists.
                if (await MainViewModel.Instance.VelverelViewModel.RemoveShoppingList(list.ShoppingListId))
                {
                    ShoppingLists.Remove(list);
                }
            });

            initialise();
        }

        /// <summary>
        /// Runs from the constructor and on resume as async void, so ShoppingLists stays null until
        /// the first refresh completes and exceptions here are not observed by the caller.
        /// </summary>
        private async void initialise()
        {
            await MainViewModel.Instance.VelverelViewModel.RefreshShoppingLists();

            if (IsLoggedIn)
            {
                // Assigns the shared collection itself, so a remove in DeleteCommand also removes
                // the list from VelverelViewModel.ShoppingLists.
                ShoppingLists = MainViewModel.Instance.VelverelViewModel.ShoppingLists;
            }
            else
            {
                // Each guest list is mapped to a ShoppingListList row. ItemsCount is read once, so
                // a row keeps its count until the next initialise rebuilds the collection. For
                // example, a guest list with 3 items shows 3 until the screen resumes.
                ShoppingLists = new ObservableCollection<ShoppingListList>(
                    MainViewModel.Instance.VelverelViewModel.GuestShoppingLists.Select((GuestShoppingListViewModel l) =>
                    {
                        return new ShoppingListList
                        {
                            IsActive = l.IsActive,
                            ItemsCount = l.Items.Count,
                            ShoppingListId = l.GuestListId,
                            ShoppingListName = l.ShoppingListName
                        };
                    }));
            }
        }

        /// <summary>
        /// This only forwards to handleLocaleChange. The rows are not rebuilt when the locale
        /// changes.
        /// </summary>
        public override void HandleLocaleChange()
        {
            handleLocaleChange();
        }

        public override void OnResume()
        {
            // initialise is not awaited, so this method returns before the refresh finishes.
            onResume();
            // Back from a list's details, where a list may have been deleted: the rows are built again.
            initialise();
        }

        /// <summary>
        /// This only forwards to onStart. The first load is already started by the constructor.
        /// </summary>
        public override void OnStart()
        {
            onStart();
        }
    }
}
