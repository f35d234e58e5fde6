/*
 * Collects a name for a new shopping list and creates it, either on the server for a signed-in
 * user or as a local guest list, then returns to the previous screen. Both paths refresh the
 * Velverel view model's shopping lists with the new list's id before navigating back. Cancel only
 * navigates back. How-to-use opens a static-content web link that is looked up once, when the view
 * model is built.
 */
using System;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel.Models;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    public class CreateShoppingListViewModel : ScreenViewModel
    {
        #region Model

        public override ScreenType ScreenType => ScreenType.CreateShoppingList;

        public override MetricAppFeature AppFeature => MetricAppFeature.Velverel;

        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.AddShoppingList;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        string shoppingListName; // the title of the shopping list to be created

        public string ShoppingListName
        {
            get => shoppingListName;
            set
            {
                // Ordinal comparison, so a change only in letter case still counts as a change and
                // raises a notification.
                if (string.Equals(shoppingListName, value, StringComparison.Ordinal))
                    return;

                shoppingListName = value;
                OnPropertyChanged("ShoppingListName");
            }
        }

        private Command createCommand;
        public Command CreateCommand
        {
            get => createCommand;
            set
            {
                if (Equals(createCommand, value))
                    return;

                createCommand = value;
                OnPropertyChanged("CreateCommand");
            }
        }

        private Command cancelCommand;
        public Command CancelCommand
        {
            get => cancelCommand;
            set
            {
                if (Equals(cancelCommand, value))
                    return;

                cancelCommand = value;
                OnPropertyChanged("CancelCommand");
            }
        }

        private Command howToUseCommand;

        public Command HowToUseCommand
        {
            get => howToUseCommand;
            set
            {
                if (Equals(howToUseCommand, value))
                {
                    return;
                }

                howToUseCommand = value;
                OnPropertyChanged("HowToUseCommand");
            }
        }

        #endregion Model

        #region Constructor

        public CreateShoppingListViewModel() : base()
        {
            CreateCommand = new Command(async () =>
            {
                // A null or empty name shows a translated alert and stops; neither the server nor
                // the guest lists are touched.
                if (string.IsNullOrEmpty(ShoppingListName))
                {
                    await MainViewModel.Navigation.ShowAlertTranslated(
                    "velverel.create_list.name_required",
                    "velverel.create_list.name_required_body",
                    "alert.ok");

                    return;
                }

                if (IsLoggedIn)
                {
                    // The list name itself is the payload that gets wrapped into the request
                    // header.
                    var request = await MainViewModel.GetAppRequestHeader(ShoppingListName);
                    var subscriptionKey = await MainViewModel.GetAuthToken();
                    // The service returns the new id as a string; if it is null or empty, the
                    // screen stays open and no message is shown.
                    var shoppingListId = await Service.Service.VelverelService.CreateShoppingList(request, subscriptionKey);
                    //On the new mobile product catalogue it doesn't go straight into the list so might as well go back
                    if (!string.IsNullOrEmpty(shoppingListId))
                    {
                        // The Velverel view model is created on demand so the list refresh below has
                        // something to run on.
                        if (MainViewModel.Instance.VelverelViewModel == null)
                        {
                            MainViewModel.Instance.VelverelViewModel = new VelverelViewModel();
                        }
                        // The refresh is given the parsed id, or null if the returned id is not a
                        // valid int.
                        await MainViewModel.Instance.VelverelViewModel.RefreshShoppingLists(
                            int.TryParse(shoppingListId, out var shoppingListIdInt)
                                ? shoppingListIdInt
                                : (int?) null);
                        await MainViewModel.Navigation.NavigateBack();
                    }
                }
                else
                {
                    // Guest ids are one more than the highest existing id, starting at 1, so ids
                    // with gaps such as 1, 2 and 5 give 6. This line assumes VelverelViewModel already
                    // exists; unlike the signed-in path it does not create one.
                    var guestListId = MainViewModel.Instance.VelverelViewModel.GuestShoppingLists.Any() ? MainViewModel.Instance.VelverelViewModel.GuestShoppingLists.Max(list => list.GuestListId)+1 : 1;

                    // The new list is marked active, set as ActiveGuestShoppingList and added to
                    // GuestShoppingLists before the refresh is called with its id.
                    var shoppingList = new GuestShoppingListViewModel
                    {
                        GuestListId = guestListId,
                        IsActive = true,
                        ShoppingListName = ShoppingListName
                    };
                    MainViewModel.Instance.VelverelViewModel.ActiveGuestShoppingList = shoppingList;
                    MainViewModel.Instance.VelverelViewModel.GuestShoppingLists.Add(shoppingList);
                    await MainViewModel.Instance.VelverelViewModel.RefreshShoppingLists(shoppingList.GuestListId);
                    await MainViewModel.Navigation.NavigateBack();
                }
            });

            CancelCommand = new Command(async () =>
            {
                // Navigate back to Shopping Lists
                await MainViewModel.Navigation.NavigateBack();
            });
            
            // The links are fetched once here and captured by the command, so later changes to the
            // page links are not seen. If the links or the URL are missing, a tap does nothing.
            var links = MainViewModel.GetLinksForPage(StaticContentLinkType.Velverel);
            
            HowToUseCommand = new Command(async () =>
            {
                if (links != null)
                {
                    string webLink = links.GetLink(StaticContentExtensions.Item1Link)?.Content?.Link?.Url;
                    if (webLink != null)
                    {
                        MainViewModel.Instance.OpenExternalLink(webLink);
                    }
                }
            });
        }
        #endregion Constructor

        #region Overrides
        /// <summary>
        /// This override and the two below hand off to the base class helpers.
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
        #endregion Overrides



    }
}
