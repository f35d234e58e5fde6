/*
 * Holds the app-wide session state for a mobile client and the static entry points that other view
 * models call. The constructor stores the platform helpers in static fields and publishes the
 * instance, so every static member depends on one MainViewModel having been built first.
 * Initialise then sets up the device id, locale, translations, static content and login state, and
 * only at its end marks the app ready and fires the queued ready handlers. Login, OnResume, LogOut
 * and ChangeRole keep the secure-storage keys for token, role and per-role credentials in step
 * with the bound properties, the menu and the current screen. Every outgoing service call is
 * stamped with a request header built from locale, device info, stored role and device id.
 */
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Enum.Customs;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.Security;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Service.Logging;
using Lorredex.Consumer.Mobile.Service.Service;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Velverel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Customs;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Orders.MyOrders;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Lorredex.Consumer.Mobile.ViewModel
{
    /// <summary>
    /// Root view model whose instance is also reachable through the static Instance field. Most
    /// state is static, so there is effectively one app session per process.
    /// </summary>
    public class MainViewModel : BaseViewModel
    {
        /// <summary>
        /// Assigned in the constructor; static helpers such as GetStaticContent, LogOut and
        /// HandleAppLink dereference it without a null check.
        /// </summary>
        public static MainViewModel Instance;
        public static IStorageHelper StorageHelper;
        public static ISystemInfo SystemInfo;
        public static NavigationWrapper Navigation;
        public static IAuthenticationManager AuthenticationManager;
        public static ITranslationHelper TranslationManager;
        public static IShareHelper ShareHelper;
        public static INotificationManager NotificationManager;
        /// <summary>
        /// Raised once at the end of Initialise. HandleAppLink adds handlers here while the app is
        /// not ready, so those links are replayed after setup finishes.
        /// </summary>
        public static EventHandler OnReadyAction;

        /// <summary>
        /// Order matters here. StorageHelper is assigned before it is read for Locale, and Instance
        /// is published before navigation is rooted, so static members can already find this
        /// instance.
        /// </summary>
        public MainViewModel(IStorageHelper storageHelper, ISystemInfo systemInfo, INavigationHelper navigationHelper,
            IAuthenticationManager authenticationManager, ITranslationHelper translationHelper, IShareHelper shareHelper,
            INotificationManager notificationManager)
        {
            UserActivity = new List<UserActionGroup>();
            TranslationManager = translationHelper;
            StorageHelper = storageHelper;
            // Seeds Locale from the plain preference store. Initialise later overwrites it with
            // the value read from secure storage.
            Locale = StorageHelper.GetPreference("locale", "fo", null);
            SystemInfo = systemInfo;
            Navigation = new NavigationWrapper(navigationHelper);
            AuthenticationManager = authenticationManager;
            ShareHelper = shareHelper;
            NotificationManager = notificationManager;
            Instance = this;
            MenuViewModel = new MenuViewModel();
            // Starts on the loading screen. Initialise swaps the root to Home once setup is done.
            Navigation.SetNavigationRoot(ScreenType.Loading, true);
        }

        private MenuViewModel menuViewModel;

        public MenuViewModel MenuViewModel
        {
            get => menuViewModel;
            set
            {
                if (Equals(menuViewModel, value)) return;
                menuViewModel = value;
                OnPropertyChanged();
            }
        }

        private StaticContentContainer staticContent;

        public StaticContentContainer StaticContent
        {
            get => staticContent;
            set
            {
                if (Equals(staticContent, value)) return;
                staticContent = value;
                OnPropertyChanged();
            }
        }
        
        private VelverelViewModel velverelViewModel;

        /// <summary>
        /// Created lazily, so reads never return null unless a caller explicitly assigns null.
        /// </summary>
        public VelverelViewModel VelverelViewModel
        {
            get
            {
                if (velverelViewModel == null)
                {
                    velverelViewModel = new VelverelViewModel();
                }
                return velverelViewModel;
            }
            set
            {
                if (Equals(velverelViewModel, value)) return;
                velverelViewModel = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Resolves content for the current locale and user type. Each step is null-conditional, so
        /// missing content, a missing section or a missing subsection all yield null instead of
        /// throwing.
        /// </summary>
        public static StaticContentSubSection GetStaticContent()
            => Instance.StaticContent?.GetSection(Locale)?.GetSubSection(Instance.IsBusinessUser);

        /// <summary>
        /// Returns null when the static content or its links collection is unavailable.
        /// </summary>
        public static StaticContentModuleContent GetLinksForPage(StaticContentLinkType linkType)
            => GetStaticContent()?.GetLinksCollection()?.GetLinksForPage(linkType);

        /// <summary>
        /// Splits links into two paths. Links with the app's own scheme are parsed into query
        /// parameters and routed in-app, while everything else opens as a web page.
        /// </summary>
        public void OpenExternalLink(string link)
        {
            if (link.StartsWith("postaappin://"))
            {
                // Get query parameters
                var queryParameters = new Dictionary<string, string>();
                // A link with no '?' yields an empty dictionary, which HandleAppLink then ignores
                // because it finds no "feature" key.
                if (link.Contains('?'))
                {
                    // Only the text after the first '?' is used. Each pair is split on '=', with
                    // index 0 as the key and index 1 as the value; a key repeated in the query
                    // makes Dictionary.Add throw.
                    var queryString = link.Split('?')[1];
                    if (queryString.Contains('&'))
                    {
                        var keyValuePairs = queryString.Split('&');
                        foreach (var keyValuePair in keyValuePairs)
                        {
                            var values = keyValuePair.Split('=');
                            queryParameters.Add(values[0], values[1]);
                        }
                    }
                    else
                    {
                        var values = queryString.Split('=');
                        queryParameters.Add(values[0], values[1]);
                    }
                }
                HandleAppLink(queryParameters);
                return;
            }
            // A site-relative path such as "/help" is prefixed with the fixed site host before
            // opening.
            if (link.StartsWith("/"))
                link = "http://www.lorredex.example" + link;
            Navigation.OpenWebPage(link);
        }

        /// <summary>
        /// The link argument is not read; it always opens the menu's FAQ item, and does nothing
        /// when that item is null.
        /// </summary>
        public async void OpenFAQLink(string link)
        {
            var faqPage = MenuViewModel.FAQMenuItem;

            if(faqPage != null)
                await Navigation.NavigateTo(new HTMLViewModel(faqPage));
        }

        private bool isReady;

        /// <summary>
        /// Whether or not the initial application setup has completed
        /// </summary>
        public bool IsReady
        {
            get => isReady;
            set
            {
                if (isReady == value) return;
                isReady = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Get the stored auth token of the current user
        /// </summary>
        /// <returns>Token</returns>
        public static async Task<string> GetAuthToken()
             => await StorageHelper.GetSecureValue("token");

        /// <summary>
        /// Check whether or not a user is logged in
        /// </summary>
        /// <returns>Bool</returns>
        public static async Task<bool> GetIsLoggedIn()
             => !string.IsNullOrEmpty(await StorageHelper.GetSecureValue("token"));

        /// <summary>
        /// Get the scrambled id of this device
        /// </summary>
        /// <returns>Scrambled device id</returns>
        public static async Task<string> GetScrambledDeviceID()
             => ScrambleHelper.Scramble(await StorageHelper.GetSecureValue("deviceId"));

        private bool isLoggedIn;

        /// <summary>
        /// Whether or not the app has a logged in user instance
        /// </summary>
        public bool IsLoggedIn
        {
            get => isLoggedIn;
            internal set
            {
                if (isLoggedIn == value) return;
                isLoggedIn = value;
                OnPropertyChanged();
            }
        }

        private string userName;

        /// <summary>
        /// Get/Set the username of the current user
        /// </summary>
        public string UserName
        {
            get => userName;
            set
            {
                if (string.Equals(userName, value, StringComparison.Ordinal)) return;
                userName = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Get/Set whether the current screenviewmodel is busy ie loading/processing
        /// </summary>
        public static bool IsBusy
        {
            // Forwards to whichever screen is current, so the flag follows navigation. It reads as
            // false when there is no navigation or no current screen.
            get => Navigation?.CurrentScreenViewModel?.IsBusy ?? false;
            set
            {
                // Without a current screen the write is dropped silently.
                if (Navigation?.CurrentScreenViewModel == null) return;
                Navigation.CurrentScreenViewModel.IsBusy = value;
                Navigation.CurrentScreenViewModel.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Logs the specified user in via the api
        /// </summary>
        /// <param name="username">Username of user</param>
        /// <param name="password">Password of user</param>
        public async Task<LoginResult> Login(string username, string password, int userTypeId, string languageCode)
        {
            // Call API
            var loginResponse = await SecurityService.Login(
                await GetAppRequestHeader(new LoginRequest(
                    username,
                    password,
                    userTypeId,
                    languageCode)));

            // Set before the response is checked, so a failed attempt still changes
            // IsBusinessUser. Type id 1 counts as business here.
            IsBusinessUser = userTypeId == 1;

            // Checks run in order. A null response fails, then unverified accounts are rejected,
            // then unapproved business accounts, and finally an empty token is treated as failure.
            if (loginResponse == null) return LoginResult.Failed;

            if (!loginResponse.IsVerified)
                return LoginResult.NotVerified;

            if (!loginResponse.IsLorredexApproved && IsBusinessUser)
                return LoginResult.NotApproved;

            if (string.IsNullOrEmpty(loginResponse.Token)) return LoginResult.Failed;

            // Store user token, username and password secure preference
            await StorageHelper.SetSecureValue("token", loginResponse.Token);
            UserName = username;
            // Credentials are kept under separate keys per user type so OnResume can log in again
            // silently with the matching pair.
            if (IsBusinessUser)
            {
                await StorageHelper.SetSecureValue("b_username", username);
                await StorageHelper.SetSecureValue("b_password", password);
            }
            else
            {
                await StorageHelper.SetSecureValue("p_username", username);
                await StorageHelper.SetSecureValue("p_password", password);
            }
            Navigation.CurrentScreenViewModel.OnPropertyChanged("UserName");

            // Only type id 2 maps to the personal role. Every other id, including 1, is stored as
            // business.
            RoleName = userTypeId == 2 ? "homepage.personal" : "homepage.business";
            await StorageHelper.SetSecureValue("role", userTypeId == 2 ? "personal" : "business");
            Navigation.CurrentScreenViewModel.OnPropertyChanged("RoleName");

            // Post-login steps run after all storage writes, so the screen, the menu and the topic
            // subscription see the logged-in state.
            IsLoggedIn = true;
            Navigation.CurrentScreenViewModel.HandleLogin();
            MenuViewModel.SetLoggedInMenu();
            RefreshUserTopics();

            // The lazy getter already makes this null branch unreachable unless null was assigned
            // explicitly.
            if (VelverelViewModel == null)
            {
                VelverelViewModel = new VelverelViewModel();
            }
            // When guest lists exist, the user is asked whether to attach them to the account. A
            // failed attach shows a second alert but does not fail the login.
            if (VelverelViewModel.InitialiseGuestLists() > 0)
            {
                if (await Navigation.ShowAlertTranslated("velverel.guest_login.add_lists_to_user",
                    "velverel.guest_login.add_lists_to_user_body", "velverel.guest_login.yes", "velverel.guest_login.no"))
                {
                    if (!await VelverelViewModel.AddGuestListsToUser())
                    {
                        await Navigation.ShowAlertTranslated("velverel.guest_login.failed_to_add",
                    "velverel.guest_login.failed_to_add_body", "alert.ok");
                    }
                }
            }
            // The shopping lists shown so far were the guest's; the user's own lists replace them.
            await VelverelViewModel.RefreshShoppingLists();


            // Success is returned even when the guest-list merge failed or was declined.
            return LoginResult.Success;
        }

        /// <summary>
        /// Async void, so callers cannot await it and any exception escapes to the synchronisation
        /// context. The app becomes ready only when the final steps run.
        /// </summary>
        public async void Initialise()
        {
            // Check if there is a device id, create one if not
            if (string.IsNullOrEmpty(await StorageHelper.GetSecureValue("deviceId")))
            {
                // A random GUID is generated once and persisted. It later goes into every request
                // header and into GetScrambledDeviceID.
                var newDeviceId = Guid.NewGuid().ToString();
                await StorageHelper.SetSecureValue("deviceId", newDeviceId);
            }

            // Get the selected locale
            Locale = await StorageHelper.GetSecureValue("locale");
            // If ther eis no locale selected, default to faroese
            if (string.IsNullOrEmpty(Locale))
                Locale = "fo";

            // Setup the translation dictionary
            var firstTranslationDictionary = await Service.Service.StaticContentService.GetPrimaryTranslationDictionary(Locale);
            // Both dictionaries are passed on even if one is null. SetAppLocale, by contrast,
            // refuses a locale only when both are null.
            var secondTranslationDictionary = await Service.Service.StaticContentService.GetBackupTranslationDictionary(Locale);

            TranslationManager.SetTranslationDictionaries(firstTranslationDictionary, secondTranslationDictionary);
            OnPropertyChanged(nameof(Locale));
            // App actions are rebuilt after translations load, presumably because their labels are
            // translated.
            Navigation.SetupAppActions();

            // Get the content
            StaticContent = await StaticContentService.GetStaticContent();
            // The menu is rebuilt after static content arrives because its entries, including the
            // FAQ item, derive from it.
            MenuViewModel.RefreshMenu();

            // Check if the user is logged in, add role and user name if they are
            IsLoggedIn = await GetIsLoggedIn();
            // Notifying the current screen is wrapped so that a failing screen handler is logged
            // instead of aborting startup.
            try
            {
                Navigation.CurrentScreenViewModel?.OnPropertyChanged("IsLoggedIn");
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "AppStart", "Initialise");
            }
            // Login state comes from the presence of a stored token only; the stored role then
            // selects which username key is read.
            if (IsLoggedIn)
            {
                var role = await StorageHelper.GetSecureValue("role");
                // A stored role of "personal" gives the personal role name; any other value gives
                // the business one. IsBusinessUser is true only for an exact "business".
                RoleName = role == "personal" ? "homepage.personal" : "homepage.business";
                IsBusinessUser = role == "business";
                if (IsBusinessUser)
                    UserName = await StorageHelper.GetSecureValue("b_username");
                else
                    UserName = await StorageHelper.GetSecureValue("p_username");
                try
                {
                    Navigation.CurrentScreenViewModel?.OnPropertyChanged("UserName");
                    Navigation.CurrentScreenViewModel?.OnPropertyChanged("RoleName");
                    Navigation.CurrentScreenViewModel?.OnPropertyChanged("IsBusinessUser");
                }
                catch (Exception e)
                {
                    LoggingHelper.LogError(e, "AppStart", "Initialise");
                }
                MenuViewModel.SetLoggedInMenu();
            }
            else
            {
                RoleName = "homepage.personal";
                IsBusinessUser = false;
                MenuViewModel.SetLoggedOutMenu();
            }

            // Check if the user has clicked the action to send anonymous usage data
            var hasSentData = StorageHelper.GetPreference("sendAppUsage", false, null);
            // The consent prompt appears only on the first launch of a version when consent was
            // not already given. For example, a user who answered no is asked again after the next
            // update.
            if (SystemInfo.IsFirstLaunchForVersion && !hasSentData)
            {
                // Ask if they want to
                hasSentData = await Navigation.ShowAlert(TranslationManager.GetTranslation("app_usage.title"),
                    TranslationManager.GetTranslation("app_usage.description"),
                    TranslationManager.GetTranslation("app_usage.agree"),
                    TranslationManager.GetTranslation("app_usage.disagree"));
                // Save their answer
                StorageHelper.SetPreference("sendAppUsage", hasSentData);
                // The assignment after this block sets the same value, so consent is applied
                // whether or not the prompt was shown.
                ErrorService.HasConsentedToLogging = hasSentData;
            }

            // Update the consented to log state from the preference
            ErrorService.HasConsentedToLogging = hasSentData;

            // Get the stored unread notification count
            var unreadNotifCountValue = await StorageHelper.GetSecureValue("unreadNotifications");
            int unreadNotificationCount;
            // A missing or non-numeric stored count resets the badge to 0.
            if (int.TryParse(unreadNotifCountValue, out unreadNotificationCount))
            {
                UnreadNotificationCount = unreadNotificationCount;
            }
            else
            {
                UnreadNotificationCount = 0;
            }

            // Set the app to ready
            Navigation.SetNavigationRoot(Enum.ScreenType.Home, false);
            IsReady = true;
            OnReadyAction?.Invoke(this, new EventArgs());

            // Runs the resume logic at startup too, which refreshes topics and silently logs in
            // again with the stored credentials.
            OnResume();
        }

        /// <summary>
        /// Get the currently set app locale
        /// </summary>
        public static string Locale
        {
            get;
            private set;
        }

        /// <summary>
        /// Returns false without changing anything when neither dictionary loads. Any exception,
        /// including one from the server language change, is logged and also returns false.
        /// </summary>
        public static async Task<bool> SetAppLocale(string localeCode)
        {
            try
            {
                // Setup the translation dictionary
                var mobTranslationDict = await Service.Service.StaticContentService.GetPrimaryTranslationDictionary(localeCode);
                var webTranslationDict = await Service.Service.StaticContentService.GetBackupTranslationDictionary(localeCode);

                if (mobTranslationDict == null && webTranslationDict == null)
                    return false;

                // Persisted before the in-memory switch, so the next Initialise starts in this
                // locale even if a later step throws.
                await StorageHelper.SetSecureValue("locale", localeCode);

                TranslationManager.SetTranslationDictionaries(mobTranslationDict, webTranslationDict);

                Locale = localeCode;

                // The current screen and the menu re-read translations. This dereferences the
                // current screen without a null check, and an exception lands in the catch.
                Navigation.CurrentScreenViewModel.HandleLocaleChange();
                Instance.MenuViewModel.HandleLocaleChange();

                // Tells the server about the new language with the current token, then refreshes
                // topics, which may depend on language.
                await MyLorredexService.ChangeLanguage(
                   await GetAppRequestHeader(),
                   await GetAuthToken());
                RefreshUserTopics();

                Navigation.SetupAppActions();

                return true;
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "SetAppLocale", "SetAppLocale");
                return false;
            }
        }

        /// <summary>
        /// Async void and fire-and-forget. A null topic response leaves the existing subscriptions
        /// untouched.
        /// </summary>
        public static async void RefreshUserTopics()
        {
            var topicResponse = await NotificationService.GetUserTopics(
                         await GetAppRequestHeader(),
                         await GetAuthToken());
            if (topicResponse != null)
            {
                NotificationManager.SubscribeToTopics(topicResponse);
            }
        }

        private string roleName = "homepage.personal";

        /// <summary>
        /// Get the currently set role name
        /// </summary>
        public string RoleName
        {
            get => roleName;
            private set
            {
                if (string.Equals(roleName, value, StringComparison.Ordinal)) return;
                roleName = value;
                OnPropertyChanged();
            }
        }

        private bool isBusinessUser;

        /// <summary>
        /// Whether or not the app has a logged in Business user
        /// </summary>
        public bool IsBusinessUser
        {
            get => isBusinessUser;
            internal set
            {
                if (isBusinessUser == value) return;
                isBusinessUser = value;
                OnPropertyChanged();
            }
        }

        public static async Task<string> GetRole()
        {
            return await StorageHelper.GetSecureValue("role");
        }

        /// <summary>
        /// Ordered list of activity groups with the newest last. It is capped by
        /// AddNewUserActivityGroup.
        /// </summary>
        public static List<UserActionGroup> UserActivity { get; set; }

        /// <summary>
        /// The current number of actions allowed to be recorded
        /// </summary>
        public static int USER_ACTIVITY_STACK_SIZE => 10;

        /// <summary>
        /// Appends a group and drops the oldest once the cap is exceeded. For example, adding an
        /// 11th group makes Count 11, which is greater than 10, so index 0 is removed and 10 groups
        /// remain.
        /// </summary>
        public static void AddNewUserActivityGroup(MetricAppFeature metricAppFeature, MetricAppFeatureSection? metricAppFeatureSection)
        {
            UserActivity.Add(new UserActionGroup
            {
                MetricAppFeature = metricAppFeature,
                MetricAppFeatureSection = metricAppFeatureSection,
                UserActions = new List<UserAction>(),
            });
            if (UserActivity.Count > USER_ACTIVITY_STACK_SIZE)
            {
                UserActivity.RemoveAt(0);
            }
        }

        /// <summary>
        /// Actions always go into the last group. When the list is empty, a group for the current
        /// screen's feature is created first, which requires a current screen.
        /// </summary>
        public static void RecordUserActivity(string label, string sourceType, UserActionType actionType, string newValue = null, string oldValue = null)
        {
            if (UserActivity == null)
            {
                UserActivity = new List<UserActionGroup>();
            }

            if (!UserActivity.Any())
            {
                AddNewUserActivityGroup(Navigation.CurrentScreenViewModel.AppFeature,
                    Navigation.CurrentScreenViewModel.AppFeatureSection);
            }

            // Timestamps use DateTime.Now, which is local device time.
            UserActivity.Last().UserActions.Add(new UserAction
            {
                ActionType = actionType,
                Label = label,
                SourceType = sourceType,
                NewValue = newValue,
                OldValue = oldValue,
                Timestamp = DateTime.Now,
            });

            var json = Newtonsoft.Json.JsonConvert.SerializeObject(UserActivity);
        }

        /// <summary>
        /// Builds the header without a payload. The role maps "personal" to Private and anything
        /// else, including no stored role, to Business.
        /// </summary>
        public static async Task<EmptyAppRequestHeaderContainer> GetAppRequestHeader()
        {
            var role = await GetRole();
            // Each call reads the role, messaging token and device id from secure storage, so a
            // header always reflects the values stored at that moment.
            return new EmptyAppRequestHeaderContainer(new AppRequestHeader
            {
                AppLanguage = Locale,
                AppVersion = SystemInfo.CurrentVersion,
                DeviceDateTime = DateTime.Now,
                DeviceLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
                DeviceOSTypeId = SystemInfo.Platform,
                DeviceOSVersion = SystemInfo.DeviceVersion,
                DeviceTypeId = SystemInfo.DeviceType,
                GeoLocation = new GeoLocation{},
                MessagingToken = await GetMessagingToken(),
                Role = role == "personal" ? RoleType.Private : RoleType.Business,
                MobileAppRequestHeader = new MobileAppRequestHeader
                {
                    DeviceId = (await StorageHelper.GetSecureValue("deviceId")),
                    DeviceManufacturer = SystemInfo.DeviceManufacturer,
                    DeviceModel = SystemInfo.DeviceModel,
                }
            });
        }

        /// <summary>
        /// Same header as the non-generic overload, wrapped together with a request payload. The
        /// input defaults to default(T) when omitted.
        /// </summary>
        public static async Task<AppRequestHeaderContainer<T>> GetAppRequestHeader<T>(T input = default)
        {
            var role = await GetRole();
            return new AppRequestHeaderContainer<T>(new AppRequestHeader
            {
                AppLanguage = Locale,
                AppVersion = SystemInfo.CurrentVersion,
                DeviceDateTime = DateTime.Now,
                DeviceLanguage = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName,
                DeviceOSTypeId = SystemInfo.Platform,
                DeviceOSVersion = SystemInfo.DeviceVersion,
                DeviceTypeId = SystemInfo.DeviceType,
                GeoLocation = new GeoLocation { },
                MessagingToken = await GetMessagingToken(),
                Role = role == "personal" ? RoleType.Private : RoleType.Business,
                MobileAppRequestHeader = new MobileAppRequestHeader
                {
                    DeviceId = (await StorageHelper.GetSecureValue("deviceId")),
                    DeviceManufacturer = SystemInfo.DeviceManufacturer,
                    DeviceModel = SystemInfo.DeviceModel,
                }
            }, input);
        }

        /// <summary>
        /// The server is told to log out first, so its request still carries the stored role and
        /// device id.
        /// </summary>
        public static async Task LogOut()
        {
            await SecurityService.Logout(await GetAppRequestHeader());
            Instance.IsLoggedIn = false;
            // Replacing the view model discards the user's shopping lists in memory. The stored
            // credentials and role are left in place.
            Instance.VelverelViewModel = new VelverelViewModel();
            // Not awaited. Removing the token is what makes GetIsLoggedIn return false afterwards.
            StorageHelper.RemoveSecureValue("token");
            Navigation.CurrentScreenViewModel.OnPropertyChanged("IsLoggedIn");
            // Refresh the homeviewmodel tracklog
            if (Navigation.CurrentScreenViewModel is HomeViewModel hvm)
            {
                hvm.RefreshTrackLog();
            }
            Instance.MenuViewModel.SetLoggedOutMenu();
        }

        /// <summary>
        /// Only switches the stored and displayed role. It does not log in again or rebuild the
        /// menu.
        /// </summary>
        public static async Task ChangeRole(string role)
        {
            await StorageHelper.SetSecureValue("role", role);

            // The mapping matches Initialise: "personal" gives the personal name, anything else
            // the business name, and only "business" sets IsBusinessUser.
            Instance.RoleName = role == "personal" ? "homepage.personal" : "homepage.business";
            Instance.IsBusinessUser = role == "business";
            Navigation.CurrentScreenViewModel.OnPropertyChanged("RoleName");
        }

        /// <summary>
        /// Runs on resume and at the end of Initialise. With a stored token it logs in again using
        /// the credentials for the current user type, which also re-runs every post-login step.
        /// </summary>
        public static async void OnResume()
        {
            // Refresh topics incase they have changed
            RefreshUserTopics();
            if (await GetIsLoggedIn())
            {
                // User is still logged in, refresh the cookie
                LoginResult loginResponse;
                string username;
                // Type ids 1 and 2 here match the business and personal branches in Login.
                if (Instance.IsBusinessUser)
                {
                    username = await StorageHelper.GetSecureValue("b_username");
                    var password = await StorageHelper.GetSecureValue("b_password");
                    loginResponse = await Instance.Login(username, password, 1, Locale);
                }
                else
                {
                    username = await StorageHelper.GetSecureValue("p_username");
                    var password = await StorageHelper.GetSecureValue("p_password");
                    loginResponse = await Instance.Login(username, password, 2, Locale);
                }

                // Any result other than Success, including NotVerified or NotApproved, logs the
                // user out and sends them to the login screen.
                if (loginResponse != LoginResult.Success)
                {
                    if (Instance.IsBusinessUser)
                    {
                        username = await StorageHelper.GetSecureValue("b_username");
                    }
                    else
                    {
                        username = await StorageHelper.GetSecureValue("p_username");
                    }
                    LoggingHelper.LogError($"Token invalid - Could not login user with username <{username}> - <{loginResponse}>", "OnResume", "OnResume");
                    await LogOut();
                    await Navigation.NavigateTo(ScreenType.Login);
                }
            }
        }

        private static string android_Topic;
        public static string NOTIF_AndroidTopic
        {
            get
            {
                return android_Topic;
            }
            set
            {
                android_Topic = value;
            }
        }
        /// <summary>
        /// Holds a fixed initial value, while the Android counterpart starts null. Both can be
        /// replaced through their setters.
        /// </summary>
        private static string ios_Topic = "20230626NotifTest";
        public static string NOTIF_IOSTopic
        {
            get
            {
                return ios_Topic;
            }
            set
            {
                ios_Topic = value;
            }
        }

        /// <summary>
        /// Bound count for the notification badge. ResetNotificationCount also persists it, and
        /// Initialise restores it at startup.
        /// </summary>
        private int unreadNotificationCount;
        /// <summary>
        /// The number of unread notifications
        /// </summary>
        public int UnreadNotificationCount
        {
            get => unreadNotificationCount;
            set
            {
                if (unreadNotificationCount == value)
                    return;
                unreadNotificationCount = value;
                OnPropertyChanged();
            }
        }
        public static bool IsDebugMode { get; set; }

        /// <summary>
        /// Stores the new push token before calling the server, so GetAppRequestHeader already
        /// includes it. Topics are refreshed even when the update fails.
        /// </summary>
        public static async void HandleTokenRefresh(string token)
        {
            try
            {
                await StorageHelper.SetSecureValue("messagingToken", token);
                await NotificationService.UpdateToken(
                        await GetAppRequestHeader(),
                        await GetAuthToken());
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "MainViewModel.HandleTokenRefresh", "HandleTokenRefresh");
            }
            RefreshUserTopics();
        }

        public static async Task<string> GetMessagingToken()
        {
            return await StorageHelper.GetSecureValue("messagingToken");
        }

        /// <summary>
        /// Navigation failures are logged instead of propagated, so a bad code from a notification
        /// cannot crash the caller.
        /// </summary>
        public static async Task OpenTrackTraceNotification(string TrackTraceCode)
        {
            try
            {
                await Navigation.NavigateTo(new TrackTraceResultViewModel(TrackTraceCode));
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "CustomsNotification", "OpenTrackTraceNotification");
            }
        }

        /// <summary>
        /// The second argument is true only for the DocumentRequired reason.
        /// </summary>
        public static async Task OpenCustomsNotification(int ccsId, CustomsNotificationReason notificationReason)
        {
            try
            {
                // The documents flag is true only for the DocumentRequired reason.
                await Navigation.NavigateTo(new ViewCCSViewModel(ccsId, notificationReason == CustomsNotificationReason.DocumentRequired));
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "CustomsNotification", "OpenCustomsNotification");
            }
        }

        /// <summary>
        /// The service type is passed to the order screen as its integer value. The final true flag
        /// is fixed for every notification-opened order.
        /// </summary>
        public static async Task OpenOrderNotification(ServiceType serviceType, string orderReference, DateTime createdDate, bool isLiveOrder)
        {
            try
            {
                await Navigation.NavigateTo(
                    new OrderDetailsViewModel(createdDate, (int)serviceType, orderReference, isLiveOrder, true)
                );
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, "OrderNotification", "OpenOrderNotification");
            }
        }

        /// <summary>
        /// The integer is cast to ScreenType without range checking, so an unknown id reaches
        /// NavigateTo and any exception is logged. The screen parameter is not used.
        /// </summary>
        public static async Task OpenGenericNotification(int screenID, string screenParameter)
        {
            try
            {
                var screen = (ScreenType)screenID;

                await Navigation.NavigateTo(screen);
            }
            catch (Exception e)
            {
                LoggingHelper.LogError(e, $"GenericNotification.Screen {screenID}", "OpenGenericNotification");
            }
        }

        /// <summary>
        /// Only the "feature" parameter is acted on. Its integer value is cast straight to a
        /// ScreenType; a missing or non-numeric value is ignored.
        /// </summary>
        public static async void HandleAppLink(Dictionary<string, string> inputQueryParameters)
        {
            // Before Initialise finishes, the link is queued on OnReadyAction and replayed once
            // the home screen is set.
            if (Instance.IsReady)
            {
                // Expected format => "postaappin://?feature={0}&context={1}";
                if (inputQueryParameters.ContainsKey("feature"))
                {
                    // Pull out the feature int
                    if (inputQueryParameters.TryGetValue("feature", out var featureValue) && int.TryParse(featureValue, out var feature))
                    {
                        try
                        {
                            // Navigation errors from an unknown screen value are logged, not
                            // rethrown.
                            await Navigation.NavigateTo((ScreenType)feature);
                        }
                        catch (Exception er)
                        {

                            LoggingHelper.LogError(er, "MainViewModel.HandleAppLink.Feature", "HandleAppLink");
                        }
                    }
                }
            }
            else
            {
                OnReadyAction += (s, e) => HandleAppLink(inputQueryParameters);
            }
        }

        /// <summary>
        /// The in-memory count is updated first so the binding changes immediately, then it is
        /// persisted as a string for Initialise to parse.
        /// </summary>
        public async void ResetNotificationCount(int count = 0)
        {
            UnreadNotificationCount = count;
            await StorageHelper.SetSecureValue("unreadNotifications", count.ToString());
            // Refreshes the badge after the stored value is written.
            Navigation.RefreshNotificationCount();
        }
    }
}
