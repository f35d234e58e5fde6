using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Models;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;

namespace Lorredex.Consumer.Mobile.ViewModel.Base;

/// <summary>
/// The two menus over every screen. The main menu ("help and information") lists the static
/// content pages of the current language and role: the "first-section" pages, then the "payments"
/// and "help" pages as groups. The My Lorredex menu lists the account screens, which differ
/// between a logged-in and a logged-out user.
/// </summary>
public class MenuViewModel : BaseViewModel
{
    private bool isLoggedIn;

    public MenuViewModel()
    {
        MenuItems = new ObservableCollection<MenuItem>();
        MenuGroups = new ObservableCollection<MenuGroup>();
        MyLorredexMenu = new ObservableCollection<MenuItem>();
    }

    /// <summary>
    /// The menu page's title, in the current language.
    /// </summary>
    public string MenuTitle => MainViewModel.TranslationManager?.GetTranslation("menu.help_information");

    private ObservableCollection<MenuItem> menuItems;
    public ObservableCollection<MenuItem> MenuItems
    {
        get => menuItems;
        set
        {
            if (Equals(menuItems, value)) return;
            menuItems = value;
            OnPropertyChanged();
        }
    }

    private ObservableCollection<MenuGroup> menuGroups;
    public ObservableCollection<MenuGroup> MenuGroups
    {
        get => menuGroups;
        set
        {
            if (Equals(menuGroups, value)) return;
            menuGroups = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Item titles are translation keys; the view translates them.
    /// </summary>
    private ObservableCollection<MenuItem> myLorredexMenu;
    public ObservableCollection<MenuItem> MyLorredexMenu
    {
        get => myLorredexMenu;
        set
        {
            if (Equals(myLorredexMenu, value)) return;
            myLorredexMenu = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// The "faq" page of the help category; null until static content with one has loaded.
    /// </summary>
    private StaticContentPage faqMenuItem;
    public StaticContentPage FAQMenuItem
    {
        get => faqMenuItem;
        set
        {
            if (Equals(faqMenuItem, value)) return;
            faqMenuItem = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Rebuilds the main menu from the static content of the current language and role. Pages
    /// hidden from the menu are left out, and so are pages that need a login while nobody is
    /// logged in. Without loaded content the menu is empty.
    /// </summary>
    public void RefreshMenu()
    {
        var content = MainViewModel.GetStaticContent();

        MenuItems = new ObservableCollection<MenuItem>(menuPages(content?.GetMainMenu()).Select(createPageItem));

        var groups = new ObservableCollection<MenuGroup>();
        addGroup(groups, "menu.payments", content?.GetPaymentsMenu());
        addGroup(groups, "menu.help", content?.GetHelpMenu());
        MenuGroups = groups;

        var helpMenu = content?.GetHelpMenu();
        FAQMenuItem = helpMenu?.Pages?.FirstOrDefault(p => p.Url == helpMenu.Url + "faq/");
    }

    /// <summary>
    /// Account screens for a logged-in user; the main menu is rebuilt, since the role and the
    /// login-only pages may have changed.
    /// </summary>
    public void SetLoggedInMenu()
    {
        isLoggedIn = true;
        RefreshMenu();
        MyLorredexMenu = new ObservableCollection<MenuItem>
        {
            createScreenItem("menu.my_orders", ScreenType.MyOrders),
            createScreenItem("menu.waybills", ScreenType.WaybillList),
            createScreenItem("menu.payments_receipts", ScreenType.PaymentsReceipts),
            createScreenItem("menu.account_statement", ScreenType.AccountStatement),
            createScreenItem("menu.my_addresses", ScreenType.MyAddresses),
            createScreenItem("menu.profile", ScreenType.Profile),
            createScreenItem("menu.change_password", ScreenType.ChangePassword),
            createScreenItem("menu.submit_feedback", ScreenType.SubmitFeedback),
        };
    }

    /// <summary>
    /// A logged-out user is offered logging in, registering and feedback only.
    /// </summary>
    public void SetLoggedOutMenu()
    {
        isLoggedIn = false;
        RefreshMenu();
        MyLorredexMenu = new ObservableCollection<MenuItem>
        {
            createScreenItem("menu.log_in", ScreenType.Login),
            createScreenItem("menu.register", ScreenType.Register),
            createScreenItem("menu.submit_feedback", ScreenType.SubmitFeedback),
        };
    }

    /// <summary>
    /// The main menu comes from the new language's content; the My Lorredex titles are keys, so
    /// re-raising them is enough.
    /// </summary>
    public void HandleLocaleChange()
    {
        RefreshMenu();
        OnPropertyChanged(nameof(MenuTitle));
        OnPropertyChanged(nameof(Locale));
        foreach (var item in MyLorredexMenu)
        {
            item.HandleLocaleChange();
        }
    }

    private void addGroup(ObservableCollection<MenuGroup> groups, string groupName, StaticContentCategory category)
    {
        var items = menuPages(category).Select(createPageItem).ToList();
        if (!items.Any()) return;

        groups.Add(new MenuGroup
        {
            GroupName = groupName,
            MenuItems = new ObservableCollection<MenuItem>(items),
        });
    }

    private System.Collections.Generic.IEnumerable<StaticContentPage> menuPages(StaticContentCategory category)
        => category?.Pages?.Where(p => !p.HideFromMenu && (isLoggedIn || !p.LoginRequired))
           ?? Enumerable.Empty<StaticContentPage>();

    private MenuItem createPageItem(StaticContentPage page)
        => new MenuItem
        {
            Title = page.Title,
            Description = page.MenuDescription,
            Icon = page.MenuIcon,
            Command = new Command(async () =>
            {
                var screen = MainViewModel.Navigation.CurrentScreenViewModel;
                await MainViewModel.Navigation.NavigateTo(new HTMLViewModel(page));
                closeMenus(screen);
            }),
        };

    private MenuItem createScreenItem(string title, ScreenType screenType)
        => new MenuItem(title, new Command(async () =>
        {
            var screen = MainViewModel.Navigation.CurrentScreenViewModel;
            await MainViewModel.Navigation.NavigateTo(screenType);
            closeMenus(screen);
        }));

    /// <summary>
    /// The menus belong to the screen they were opened on, so they are closed there once the new
    /// screen is shown, and are shut when the user comes back.
    /// </summary>
    private static void closeMenus(ScreenViewModel screen)
    {
        if (screen == null) return;
        screen.IsMenuActive = false;
        screen.IsMyLorredexMenuActive = false;
    }
}
