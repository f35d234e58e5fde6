/*
 * Abstract base for screen view models that keeps the shared menu and navigation state a screen
 * binds to. The constructor builds the navigation commands, the menu toggle and five footer
 * buttons, and the commands move to other screens through MainViewModel.Navigation. Every setter
 * returns early on an unchanged value and otherwise raises OnPropertyChanged, so bindings hear
 * only real changes. User and session values are read-only pass-throughs to MainViewModel.Instance
 * with no setter here, so the protected helpers and HandleLogin re-raise their names to make
 * bindings re-read them. Derived screens supply the screen type, metric feature, section and
 * requirements, and implement the three lifecycle hooks.
 */
using System;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.MyActivity;
using MenuItem = Lorredex.Consumer.Mobile.ViewModel.Models.MenuItem;

namespace Lorredex.Consumer.Mobile.ViewModel.Base;

public abstract class ScreenViewModel : BaseViewModel
{
    public abstract ScreenType ScreenType { get; }

    public abstract MetricAppFeature AppFeature { get; }

    public abstract MetricAppFeatureSection? AppFeatureSection { get; }

    public abstract ScreenRequirements ScreenRequirements { get; }

    /// <summary>
    /// Abstract hook; the protected onResume below is a ready body that refreshes the pass-through
    /// values and, for Velverel, the shopping lists.
    /// </summary>
    public abstract void OnResume();

    public abstract void OnStart();

    public abstract void HandleLocaleChange();

    private string metricContent1;
    /// <summary>
    /// Virtual, so a derived screen can replace the getter or setter.
    /// </summary>
    public virtual string MetricContent1
    {
        get { return metricContent1; }
        set
        {
            // The ordinal comparison treats a case-only change such as "a" to "A" as a change and
            // raises the notification; null to null counts as equal and raises nothing.
            if (string.Equals(metricContent1, value, StringComparison.Ordinal))
                return;

            metricContent1 = value;
            OnPropertyChanged();
        }
    }

    private string metricContent2;

    public virtual string MetricContent2
    {
        get { return metricContent2; }
        set
        {
            if (string.Equals(metricContent2, value, StringComparison.Ordinal))
                return;

            metricContent2 = value;
            OnPropertyChanged();
        }
    }
    private bool isMenuActive;
    public bool IsMenuActive
    {
        get => isMenuActive;
        set
        {
            // The early return keeps PropertyChanged from firing when a binding writes back the
            // value it already holds.
            if (isMenuActive == value) return;
            isMenuActive = value;
            OnPropertyChanged();
        }
    }

    private bool showPayMenu;
    public bool ShowPayMenu
    {
        get => showPayMenu;
        set
        {
            if (showPayMenu == value) return;

            showPayMenu = value;
            OnPropertyChanged();
        }
    }

    private bool showSendMenu;

    public bool ShowSendMenu
    {
        get => showSendMenu;
        set
        {
            if (showSendMenu == value) return;

            showSendMenu = value;
            OnPropertyChanged();
        }
    }

    private bool isMyLorredexMenuActive;
    public bool IsMyLorredexMenuActive
    {
        get => isMyLorredexMenuActive;
        set
        {
            if (isMyLorredexMenuActive == value) return;
            isMyLorredexMenuActive = value;
            OnPropertyChanged();
        }
    }

    private Command toggleMenuCommand;
    public Command ToggleMenuCommand
    {
        get => toggleMenuCommand;
        set
        {
            // Static object.Equals accepts null on either side; unless Command overrides Equals,
            // this compares references, so assigning the same instance again raises nothing.
            if (Equals(toggleMenuCommand, value))
            {
                return;
            }
            toggleMenuCommand = value;
            OnPropertyChanged();
        }
    }

    private bool forceShowValidationErrors;
    public bool ForceShowValidationErrors
    {
        get => forceShowValidationErrors;
        set
        {
            if (forceShowValidationErrors == value) return;
            forceShowValidationErrors = value;
            OnPropertyChanged();
        }
    }
    private bool isBusy;
    public bool IsBusy
    {
        get { return isBusy; }
        set
        {
            if (isBusy == value) return;
            isBusy = value;
            OnPropertyChanged();
        }
    }

    private Command notificationsCommand;
    public Command NotificationsCommand
    {
        get => notificationsCommand;
        set
        {
            if (Equals(notificationsCommand, value))
            {
                return;
            }
            notificationsCommand = value;
            OnPropertyChanged();
        }
    }

    private Command activityCommand;
    public Command ActivityCommand
    {
        get => activityCommand;
        set
        {
            if (Equals(activityCommand, value))
            {
                return;
            }
            activityCommand = value;
            OnPropertyChanged();
        }
    }

    private Command sendReceiveCommand;
    public Command SendReceiveCommand
    {
        get => sendReceiveCommand;
        set
        {
            if (Equals(sendReceiveCommand, value))
            {
                return;
            }
            sendReceiveCommand = value;
            OnPropertyChanged();
        }
    }

    private Command findPricesCommand;
    public Command FindPricesCommand
    {
        get => findPricesCommand;
        set
        {
            if (Equals(findPricesCommand, value))
            {
                return;
            }
            findPricesCommand = value;
            OnPropertyChanged();
        }
    }

    private Command payInvoiceCommand;
    public Command PayInvoiceCommand
    {
        get => payInvoiceCommand;
        set
        {
            if (Equals(payInvoiceCommand, value))
            {
                return;
            }
            payInvoiceCommand = value;
            OnPropertyChanged();
        }
    }

    private Command payCustomsCommand;
    public Command PayCustomsCommand
    {
        get => payCustomsCommand;
        set
        {
            if (Equals(payCustomsCommand, value))
            {
                return;
            }
            payCustomsCommand = value;
            OnPropertyChanged();
        }
    }

    // Menu

    private MenuItem button1;
    /// <summary>
    /// The five footer buttons are set once in the constructor; handleLocaleChange re-raises all of
    /// them.
    /// </summary>
    public MenuItem Button1
    {
        get => button1;
        set
        {
            if (Equals(button1, value))
            {
                return;
            }
            button1 = value;
            OnPropertyChanged();
        }
    }

    private MenuItem button2;
    public MenuItem Button2
    {
        get => button2;
        set
        {
            if (Equals(button2, value))
            {
                return;
            }
            button2 = value;
            OnPropertyChanged();
        }
    }

    private MenuItem button3;
    public MenuItem Button3
    {
        get => button3;
        set
        {
            if (Equals(button3, value))
            {
                return;
            }
            button3 = value;
            OnPropertyChanged();
        }
    }

    private MenuItem button4;
    public MenuItem Button4
    {
        get => button4;
        set
        {
            if (Equals(button4, value))
            {
                return;
            }
            button4 = value;
            OnPropertyChanged();
        }
    }
    
    private MenuItem button5;
    public MenuItem Button5
    {
        get => button5;
        set
        {
            if (Equals(button5, value))
            {
                return;
            }
            button5 = value;
            OnPropertyChanged();
        }
    }

    /// <summary>
    /// Returns null while MainViewModel.Instance is null; the bool and count pass-throughs fall
    /// back to false and 0.
    /// </summary>
    public string RoleName => MainViewModel.Instance?.RoleName;
    public bool IsBusinessUser => MainViewModel.Instance?.IsBusinessUser ?? false;
    public string UserName => MainViewModel.Instance?.UserName;
    public bool IsLoggedIn => MainViewModel.Instance?.IsLoggedIn ?? false;

    /// <summary>
    /// Has no setter, and no method in this class re-raises it, so a binding reads it again only
    /// when something else notifies this name.
    /// </summary>
    public int UnreadNotificationCount => MainViewModel.Instance?.UnreadNotificationCount ?? 0;

    /// <summary>
    /// Each async lambda is converted to Action, so it runs as async void: the command returns at
    /// its first await, and the caller cannot await the navigation.
    /// </summary>
    public ScreenViewModel()
    {
        // Notifications and Activity open the same view model and differ only in the boolean
        // passed to MyActivityViewModel.
        NotificationsCommand = new Command(async () =>
        {
            await MainViewModel.Navigation.NavigateTo(
                new MyActivityViewModel(false)
            );
        });
        ActivityCommand = new Command(async () =>
        {
            await MainViewModel.Navigation.NavigateTo(
                new MyActivityViewModel(true)
            );
        });
        // These commands use the NavigateTo overload that takes a ScreenType rather than a ready
        // view model instance.
        SendReceiveCommand = new Command(async () =>
        {
            await MainViewModel.Navigation.NavigateTo(
                ScreenType.SendReceive
            );
        });
        FindPricesCommand = new Command(async () =>
        {
            await MainViewModel.Navigation.NavigateTo(
                ScreenType.FindPrices
            );
        });
        PayInvoiceCommand = new Command(async () =>
        {
            await MainViewModel.Navigation.NavigateTo(
                ScreenType.PayInvoices
            );
        });
        PayCustomsCommand = new Command(async () =>
        {
            await MainViewModel.Navigation.NavigateTo(
                ScreenType.PayCustoms
            );
        });
        // Opening or closing the main menu always closes the MyLorredex submenu first, so the two
        // never show at once.
        ToggleMenuCommand = new Command(() =>
        {
            IsMyLorredexMenuActive = false;
            IsMenuActive = !IsMenuActive;
        });

        // Title holds a dotted key rather than finished text. The view re-reads it when
        // handleLocaleChange raises Button1. Icon and IconTransparent are the two embedded SVG
        // resources for the button.
        Button1 = new MenuItem
        {
            Command = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(
                    ScreenType.TrackTraceList);

            }),
            Title = "menu.track",
            Icon = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_track_b.svg",
            IconTransparent = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_track_w.svg",
        };
        // Closes the pay submenu before toggling the send submenu, so these two buttons never
        // leave both open. For example, with pay open, one tap gives pay false and send true, and
        // a second tap gives send false.
        Button2 = new MenuItem
        {
            Command = new Command(() =>
            {
                ShowPayMenu = false;
                ShowSendMenu = !ShowSendMenu;
            }),
            Title = "menu.send",
            Icon = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_send_b.svg",
            IconTransparent = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_send_w.svg",
        };
        // Goes straight to the postage screen without opening a submenu.
        Button3 = new MenuItem
        {
            Command = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(
                    ScreenType.BuyPostage);

            }),
            Title = "menu.postage",
            Icon = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_postage_b.svg",
            IconTransparent = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_postage_w.svg",
        };
        // Mirrors Button2 with the roles swapped. Unlike buttons 1 to 3, it also sets
        // IconHighlighted.
        Button4 = new MenuItem
        {
            Command = new Command(async () =>
            {
                ShowSendMenu = false;
                ShowPayMenu = !ShowPayMenu;
            }),
            Title = "menu.pay",
            Icon = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_icon_payment2_b.svg",
            IconTransparent = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_icon_payment2_w.svg",
            IconHighlighted = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_icon_payment2_onpage.svg",
        };
        // Like Button4, sets IconHighlighted as a third icon variant.
        Button5 = new MenuItem
        {
            Command = new Command(async () =>
            {
                await MainViewModel.Navigation.NavigateTo(
                    ScreenType.BrochureList);

            }),
            Title = "menu.offers",
            Icon = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_offers_b.svg",
            IconTransparent = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_offers_w.svg",
            IconHighlighted = "resource://Lorredex.Consumer.Mobile.View.assets.icons.menu_footer.m_offers_onpage.svg",
        };
    }
    
    /// <summary>
    /// The property notifications run at once, before the first await. Because the method is async
    /// void, a caller returns as soon as the shopping-list refresh starts and cannot wait for it or
    /// catch its exceptions.
    /// </summary>
    protected async void onResume()
    {
        // Locale is raised first so that localized bindings refresh together with the session
        // values below.
        OnPropertyChanged(nameof(Locale));
        OnPropertyChanged(nameof(RoleName));
        OnPropertyChanged(nameof(IsLoggedIn));
        OnPropertyChanged(nameof(IsBusinessUser));
        OnPropertyChanged(nameof(UserName));
        // Only the Velverel feature reloads shopping lists on resume; other screens just
        // re-raise the notifications.
        if (AppFeature == MetricAppFeature.Velverel)
        {
            await MainViewModel.Instance.VelverelViewModel.RefreshShoppingLists();
        }
    }

    /// <summary>
    /// Has an empty body, so a derived OnStart that calls it gets no effect.
    /// </summary>
    protected void onStart()
    {

    }

    /// <summary>
    /// Re-raises Locale and RoleName, plus every footer button, so the view re-reads each button's
    /// Title key and icons after the language changes.
    /// </summary>
    protected void handleLocaleChange()
    {
        OnPropertyChanged(nameof(Locale));
        OnPropertyChanged(nameof(RoleName));
        OnPropertyChanged(nameof(Button1));
        OnPropertyChanged(nameof(Button2));
        OnPropertyChanged(nameof(Button3));
        OnPropertyChanged(nameof(Button4));
        OnPropertyChanged(nameof(Button5));
    }

    /// <summary>
    /// Overload for another view model, for example one a screen holds as a child. It raises Locale
    /// on that object instead of this one, and a null argument is ignored.
    /// </summary>
    protected void handleLocaleChange(BaseViewModel baseViewModel)
    {
        if (baseViewModel == null)
        {
            return;
        }
        baseViewModel.OnPropertyChanged(nameof(Locale));
    }

    /// <summary>
    /// Raises only IsLoggedIn; RoleName, UserName and IsBusinessUser are not re-raised here.
    /// </summary>
    public void HandleLogin()
    {
        OnPropertyChanged(nameof(IsLoggedIn));
        // The type pattern limits the track-log refresh to the case where this screen is the home
        // screen; other screens only get the notification.
        if (this is HomeViewModel homeViewModel)
        {
            homeViewModel.RefreshTrackLog();
        }
    }
}
