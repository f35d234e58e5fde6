/*
 * Backs the Velverel menu screen, whose commands each leave it: back, to the brochure list, to
 * creating a shopping list, or to the list of shopping lists, all through
 * MainViewModel.Navigation. The constructor builds every command once. One command instead looks
 * up an instructions URL in the feature's static content links and opens it outside the app. The
 * lifecycle overrides only forward to base class helpers.
 */
using System;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel
{
    public class PromotionsMenuViewModel : ScreenViewModel
    {

        /// <summary>
        /// Identifies this screen to navigation and metrics; the next two overrides tag metrics as
        /// the Velverel menu section, and no requirements gate opening it.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.PromotionsMenu;

        public override MetricAppFeature AppFeature => MetricAppFeature.Velverel;

        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.Menu;

        public override Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements ScreenRequirements => Lorredex.Consumer.Mobile.Model.Enum.ScreenRequirements.NoRequirements;


        private Command _closeMenuCommand;
        /// <summary>
        /// Every command property follows this pattern: assigning the same instance does nothing,
        /// otherwise the field changes and bindings are notified.
        /// </summary>
        public Command CloseMenuCommand { get { return _closeMenuCommand; } set { if (Equals(_closeMenuCommand, value)) return; _closeMenuCommand = value; OnPropertyChanged(nameof(CloseMenuCommand)); } }

        private Command _brochuresCommand;
        public Command BrochuresCommand { get { return _brochuresCommand; } set { if (Equals(_brochuresCommand, value)) return; _brochuresCommand = value; OnPropertyChanged(nameof(BrochuresCommand)); } }


        private Command _createShoppingListCommand;
        public Command CreateShoppingListCommand{ get { return _createShoppingListCommand; } set { if (Equals(_createShoppingListCommand, value)) return; _createShoppingListCommand = value; OnPropertyChanged(nameof(CreateShoppingListCommand)); } }

        private Command _viewShoppingListsCommand;
        public Command ViewShoppingListsCommand { get { return _viewShoppingListsCommand; } set { if (Equals(_viewShoppingListsCommand, value)) return; _viewShoppingListsCommand = value; OnPropertyChanged(nameof(ViewShoppingListsCommand)); } }

        private Command _shoppingListInstructionsCommand;
        public Command ShoppingListInstructionsCommand { get { return _shoppingListInstructionsCommand; } set { if (Equals(_shoppingListInstructionsCommand, value)) return; _shoppingListInstructionsCommand = value; OnPropertyChanged(nameof(ShoppingListInstructionsCommand)); } }



        public PromotionsMenuViewModel()
        {
            // The commands are assigned in the constructor, so bindings see them as soon as the
            // view model exists; each one awaits navigation inside an async lambda.
            CloseMenuCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateBack();
            });
            BrochuresCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.BrochureList);
            });
            CreateShoppingListCommand = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(ScreenType.CreateShoppingList);
            });
            ViewShoppingListsCommand = new Command(async () =>
                {
                    await MainViewModel.Navigation.NavigateTo(ScreenType.ShoppingListList);
                });
            ShoppingListInstructionsCommand = new Command(() =>
            {
                // The instructions are the how-to page linked from the shopping list content.
                var url = MainViewModel.GetLinksForPage(StaticContentLinkType.Velverel)?.GetLink(StaticContentExtensions.Item1Link)?.Content?.Link?.Url;
                // Each step of the lookup chain may yield null, so a missing page, link, content
                // or URL means nothing happens instead of an exception.
                if (url != null) MainViewModel.Instance.OpenExternalLink(url);
            });

            // Button4 comes from the base class and gets the same back navigation as
            // CloseMenuCommand.
            Button4.Command = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateBack();
            });
        }

        #region ================================= OVERRIDE METHODS =================================

        /// <summary>
        /// These three overrides add no behaviour of their own and pass straight to the base class
        /// helpers.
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
