/*
 * Backs the home screen: bindable properties for a first-visit landing, a track-and-trace search
 * box, a news banner and a carousel of the user's registered shipments. Each property setter
 * returns early when the value is unchanged, so PropertyChanged fires only on real changes. The
 * constructor wires the fixed commands and starts initialise, which loads the messaging token,
 * fills the banner from static content, picks the user-guide action and then calls
 * RefreshTrackLog. RefreshTrackLog runs again on every resume: logged in, it reloads registrations
 * and rebuilds the carousel commands; logged out, it empties the list. SelectedItemIndex and
 * SelectedItem are shared carousel state that the next and previous commands keep pointing at the
 * same element.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels
{
    /// <summary>
    /// Fields are plain backing stores. Commands that depend on loaded data are assigned later, in
    /// initialise and RefreshTrackLog, rather than in the constructor.
    /// </summary>
    public class HomeViewModel : ScreenViewModel
    {
        /// <summary>
        /// Starts from the system's first-launch flag. It is cleared by the close-landing command
        /// and on every resume.
        /// </summary>
        private bool isFirstVisit;
        /// <summary>
        /// Holds the result of GetMessagingToken. It is written once in initialise and exposed
        /// through MSGT.
        /// </summary>
        private string msgToken;
        private string trackTraceText;

        private Command trackTraceCommand;
        private Command trackTraceScanCommand;
        private Command loginCommand;
        private Command registerCommand;
        private Command closeNewUserLandingCommand;
        private Command userGuideCommand;

        /// <summary>
        /// Flipped by OpenBannerCommand; nothing else in this class writes it.
        /// </summary>
        private bool isBannerOpen;
        private bool hasNewsBanner;
        private string bannerTitle;
        private string bannerBody;
        private string bannerImageUrl;
        private Command openBannerCommand;
        /// <summary>
        /// True only when the homepage module has an Item1Link with a non-empty Url.
        /// </summary>
        private bool hasBannerButton1;
        private string bannerButton1Text;
        private Command bannerButton1Command;
        private bool hasBannerButton2;
        private string bannerButton2Text;
        private Command bannerButton2Command;

        /// <summary>
        /// Carousel state: selectedItemIndex is a position in trackTraceItems, and the carousel
        /// commands set selectedItem to the element at that position after every move.
        /// </summary>
        private TrackTraceRegistrationViewModel selectedItem;
        private ObservableCollection<TrackTraceRegistrationViewModel> trackTraceItems;
        private int selectedItemIndex;
        private Command previousOrderCommand;
        private Command nextOrderCommand;
        private Command trackOrderCommand;
        private Command viewAllCommand;

        /// <summary>
        /// Identifiers the base screen class reads. NoRequirements lets this screen open without a
        /// logged-in user, which is why RefreshTrackLog handles both states.
        /// </summary>
        public override ScreenType ScreenType => ScreenType.Home;
        public override MetricAppFeature AppFeature => MetricAppFeature.Homepage;
        public override MetricAppFeatureSection? AppFeatureSection => null;
        public override Model.Enum.ScreenRequirements ScreenRequirements => Model.Enum.ScreenRequirements.NoRequirements;

        public bool IsFirstVisit
        {
            get => isFirstVisit;
            set
            {
                // Returning early keeps a repeated assignment of the same value from raising
                // PropertyChanged and refreshing bindings.
                if (isFirstVisit == value)
                {
                    return;
                }

                isFirstVisit = value;
                OnPropertyChanged(nameof(IsFirstVisit));
            }
        }

        public string MSGT
        {
            get => msgToken;
            set
            {
                // Ordinal comparison means a change in letter case counts as a change; two nulls
                // compare equal, but null and an empty string do not.
                if (string.Equals(msgToken, value, StringComparison.Ordinal))
                {
                    return;
                }

                msgToken = value;
                OnPropertyChanged(nameof(MSGT));
            }
        }

        public string TrackTraceText
        {
            get => trackTraceText;
            set
            {
                if (string.Equals(trackTraceText, value, StringComparison.Ordinal))
                {
                    return;
                }

                trackTraceText = value;
                OnPropertyChanged(nameof(TrackTraceText));
            }
        }

        public Command TrackTraceCommand
        {
            get => trackTraceCommand;
            set
            {
                // object.Equals first checks for the same reference, so assigning the command
                // already held raises nothing.
                if (Equals(trackTraceCommand, value))
                {
                    return;
                }

                trackTraceCommand = value;
                OnPropertyChanged(nameof(TrackTraceCommand));
            }
        }

        public Command TrackTraceScanCommand
        {
            get => trackTraceScanCommand;
            set
            {
                if (Equals(trackTraceScanCommand, value))
                {
                    return;
                }

                trackTraceScanCommand = value;
                OnPropertyChanged(nameof(TrackTraceScanCommand));
            }
        }

        public Command LoginCommand
        {
            get => loginCommand;
            set
            {
                if (Equals(loginCommand, value))
                {
                    return;
                }

                loginCommand = value;
                OnPropertyChanged(nameof(LoginCommand));
            }
        }

        public Command RegisterCommand
        {
            get => registerCommand;
            set
            {
                if (Equals(registerCommand, value))
                {
                    return;
                }

                registerCommand = value;
                OnPropertyChanged(nameof(RegisterCommand));
            }
        }

        public Command CloseNewUserLandingCommand
        {
            get => closeNewUserLandingCommand;
            set
            {
                if (Equals(closeNewUserLandingCommand, value))
                {
                    return;
                }

                closeNewUserLandingCommand = value;
                OnPropertyChanged(nameof(CloseNewUserLandingCommand));
            }
        }

        public Command UserGuideCommand
        {
            get => userGuideCommand;
            set
            {
                if (Equals(userGuideCommand, value))
                {
                    return;
                }

                userGuideCommand = value;
                OnPropertyChanged(nameof(UserGuideCommand));
            }
        }

        public bool IsBannerOpen
        {
            get => isBannerOpen;
            set
            {
                if (isBannerOpen == value)
                {
                    return;
                }

                isBannerOpen = value;
                OnPropertyChanged(nameof(IsBannerOpen));
            }
        }

        public bool HasNewsBanner
        {
            get => hasNewsBanner;
            set
            {
                if (hasNewsBanner == value)
                {
                    return;
                }

                hasNewsBanner = value;
                OnPropertyChanged(nameof(HasNewsBanner));
            }
        }

        public string BannerTitle
        {
            get => bannerTitle;
            set
            {
                if (string.Equals(bannerTitle, value, StringComparison.Ordinal))
                {
                    return;
                }

                bannerTitle = value;
                OnPropertyChanged(nameof(BannerTitle));
            }
        }

        public string BannerBody
        {
            get => bannerBody;
            set
            {
                if (string.Equals(bannerBody, value, StringComparison.Ordinal))
                {
                    return;
                }

                bannerBody = value;
                OnPropertyChanged(nameof(BannerBody));
            }
        }

        public string BannerImageUrl
        {
            get => bannerImageUrl;
            set
            {
                if (string.Equals(bannerImageUrl, value, StringComparison.Ordinal))
                {
                    return;
                }

                bannerImageUrl = value;
                OnPropertyChanged(nameof(BannerImageUrl));
            }
        }

        public Command OpenBannerCommand
        {
            get => openBannerCommand;
            set
            {
                if (Equals(openBannerCommand, value))
                {
                    return;
                }

                openBannerCommand = value;
                OnPropertyChanged(nameof(OpenBannerCommand));
            }
        }

        public bool HasBannerButton1
        {
            get => hasBannerButton1;
            set
            {
                if (hasBannerButton1 == value)
                {
                    return;
                }

                hasBannerButton1 = value;
                OnPropertyChanged(nameof(HasBannerButton1));
            }
        }

        public string BannerButton1Text
        {
            get => bannerButton1Text;
            set
            {
                if (string.Equals(bannerButton1Text, value, StringComparison.Ordinal))
                {
                    return;
                }

                bannerButton1Text = value;
                OnPropertyChanged(nameof(BannerButton1Text));
            }
        }

        public Command BannerButton1Command
        {
            get => bannerButton1Command;
            set
            {
                if (Equals(bannerButton1Command, value))
                {
                    return;
                }

                bannerButton1Command = value;
                OnPropertyChanged(nameof(BannerButton1Command));
            }
        }

        public bool HasBannerButton2
        {
            get => hasBannerButton2;
            set
            {
                if (hasBannerButton2 == value)
                {
                    return;
                }

                hasBannerButton2 = value;
                OnPropertyChanged(nameof(HasBannerButton2));
            }
        }
        
        public string BannerButton2Text
        {
            get => bannerButton2Text;
            set
            {
                if (string.Equals(bannerButton2Text, value, StringComparison.Ordinal))
                {
                    return;
                }

                bannerButton2Text = value;
                OnPropertyChanged(nameof(BannerButton2Text));
            }
        }

        public Command BannerButton2Command
        {
            get => bannerButton2Command;
            set
            {
                if (Equals(bannerButton2Command, value))
                {
                    return;
                }

                bannerButton2Command = value;
                OnPropertyChanged(nameof(BannerButton2Command));
            }
        }
        
        /// <summary>
        /// Computed with no backing field, so nothing raises its notification on its own; the
        /// TrackTraceItems setter and RefreshTrackLog raise it by hand. Adding items to the
        /// existing collection does not update it.
        /// </summary>
        public bool HasTrackTraceItems => TrackTraceItems != null && TrackTraceItems.Count > 0;

        public ObservableCollection<TrackTraceRegistrationViewModel> TrackTraceItems
        {
            get => trackTraceItems;
            set
            {
                if (Equals(trackTraceItems, value))
                {
                    return;
                }

                trackTraceItems = value;
                // HasTrackTraceItems is derived from this field, so its change is announced
                // together with the collection's.
                OnPropertyChanged(nameof(HasTrackTraceItems));
                OnPropertyChanged(nameof(TrackTraceItems));
            }
        }

        public TrackTraceRegistrationViewModel SelectedItem
        {
            get => selectedItem;
            set
            {
                if (Equals(selectedItem, value))
                {
                    return;
                }

                selectedItem = value;
                OnPropertyChanged(nameof(SelectedItem));
            }
        }
        
        /// <summary>
        /// Must stay within 0 to Count - 1 of TrackTraceItems while items exist, because the
        /// carousel commands pass it to ElementAt.
        /// </summary>
        public int SelectedItemIndex
        {
            get => selectedItemIndex;
            set
            {
                if (selectedItemIndex == value)
                {
                    return;
                }

                selectedItemIndex = value;
                OnPropertyChanged(nameof(SelectedItemIndex));
            }
        }
        
        public Command PreviousOrderCommand
        {
            get => previousOrderCommand;
            set
            {
                if (Equals(previousOrderCommand, value))
                {
                    return;
                }

                previousOrderCommand = value;
                OnPropertyChanged(nameof(PreviousOrderCommand));
            }
        }

        public Command NextOrderCommand
        {
            get => nextOrderCommand;
            set
            {
                if (Equals(nextOrderCommand, value))
                {
                    return;
                }

                nextOrderCommand = value;
                OnPropertyChanged(nameof(NextOrderCommand));
            }
        }
        
        public Command TrackOrderCommand
        {
            get => trackOrderCommand;
            set
            {
                if (Equals(trackOrderCommand, value))
                {
                    return;
                }

                trackOrderCommand = value;
                OnPropertyChanged(nameof(TrackOrderCommand));
            }
        }
        
        public Command ViewAllCommand
        {
            get => viewAllCommand;
            set
            {
                if (Equals(viewAllCommand, value))
                {
                    return;
                }

                viewAllCommand = value;
                OnPropertyChanged(nameof(ViewAllCommand));
            }
        }

        #region Lifecyle
        /// <summary>
        /// Runs the synchronous setup first, then starts initialise, which is async void and is not
        /// awaited. The constructor therefore returns before the token, banner and track log are
        /// loaded, and those values reach the view later through property notifications.
        /// </summary>
        public HomeViewModel()
        {
            IsFirstVisit = MainViewModel.SystemInfo.IsFirstLaunchEver;
            LoginCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(ScreenType.Login));
            RegisterCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(ScreenType.Register));
            // The search command reads TrackTraceText when it runs, not when it is created.
            TrackTraceCommand = new Command(searchEvents);
            TrackTraceScanCommand = new Command(trackTraceScan);
            CloseNewUserLandingCommand = new Command(closeFirstOpenLanding);
            OpenBannerCommand = new Command(() => IsBannerOpen = !IsBannerOpen);
            
            initialise();
        }

        private async void trackTraceScan()
        {
           // The prompt is a translated string. A null barcode leaves TrackTraceText unchanged and
           // navigates nowhere.
           var barcode = await MainViewModel.Navigation.ScanBarcodeAsync(MainViewModel.TranslationManager.GetTranslation("track_trace.barcode_scan"));
            if (barcode != null)
            {
                // The scanned code is written to the search text before navigating, so the box
                // shows it when the user comes back.
                TrackTraceText = barcode;
                await MainViewModel.Navigation.NavigateTo(new ViewModels.TrackTrace.TrackTraceResultViewModel(TrackTraceText));
            }
        }

        private async void searchEvents()
        {
            // Empty or whitespace-only input shows a translated alert and stops, so
            // TrackTraceResultViewModel is never built with a blank code.
            if (string.IsNullOrWhiteSpace(TrackTraceText))
            {
                await MainViewModel.Navigation.ShowAlertTranslated("track_trace.no_code_given_error", "track_trace.no_code_given_error_body", "alert.ok");
                return;
            }
            
            await MainViewModel.Navigation.NavigateTo(new ViewModels.TrackTrace.TrackTraceResultViewModel(TrackTraceText));
        }

        /// <summary>
        /// Order matters: the token is awaited first, then the banner, the user-guide command and
        /// the track log are set up. Exceptions thrown in this async void method are not returned
        /// to the constructor.
        /// </summary>
        private async void initialise()
        {
            MSGT = await MainViewModel.GetMessagingToken();

            // The type pattern fails on null static content, a null homepage or a different result
            // type, and all of these take the no-banner branch. Any() makes sure the category has
            // at least one module.
            if (MainViewModel.GetStaticContent()?.GetHomepage() is StaticContentCategory homepageModule && homepageModule.Modules.Any())
            {
                // The category is known to have a module here, so First() has one to return. The
                // banner text falls back to empty strings so bindings never get null.
                var homepageModuleContent = homepageModule.Modules.First().Content;
                HasNewsBanner = true;
                BannerTitle = homepageModuleContent.Title ?? string.Empty;
                BannerBody = homepageModuleContent.Description ?? string.Empty;
                BannerImageUrl = homepageModuleContent.Image ?? string.Empty;
                
                // If Item1Link exists but its Url is empty, HasBannerButton1 is false while the
                // text and command are still assigned.
                if (homepageModuleContent.Item1Link != null)
                {
                    HasBannerButton1 = !string.IsNullOrEmpty(homepageModuleContent.Item1Link.Url);
                    BannerButton1Text = homepageModuleContent.Item1Link.Title ?? string.Empty;
                    // The lambda captures homepageModuleContent, so the Url is read again each
                    // time the button is tapped.
                    BannerButton1Command = new Command(async () => { await MainViewModel.Navigation.NavigateTo(new HTMLViewModel(homepageModuleContent.Item1Link.Url)); });
                }
                else
                {
                    // Only the visibility flag is reset here; BannerButton1Text and
                    // BannerButton1Command keep whatever they held before.
                    HasBannerButton1 = false;
                }

                // There is no else branch for the second button, so when Item2Link is null
                // HasBannerButton2 keeps its previous value, which is false on the first pass.
                if (homepageModuleContent.Item2Link != null)
                {
                    HasBannerButton2 = !string.IsNullOrEmpty(homepageModuleContent.Item2Link.Url);
                    BannerButton2Text = homepageModuleContent.Item2Link.Title ?? string.Empty;
                    BannerButton2Command = new Command(async () => { await MainViewModel.Navigation.NavigateTo(new HTMLViewModel(homepageModuleContent.Item2Link.Url)); });
                }
            }
            else
            {
                // Without a banner the button flags are not touched; the view is expected to hide
                // them behind HasNewsBanner.
                HasNewsBanner = false;
            }

            // With no homepage links, or no Item1Link among them, the guide falls back to the FAQ
            // link with an empty argument; otherwise Item1Link of the link set is opened.
            var links = MainViewModel.GetStaticContent()?.GetLinksCollection()?.GetLinksForPage(StaticContentLinkType.Homepage);
            if (links?.Item1Link == null)
            {
                UserGuideCommand = new Command(() =>
                                             {
                                                 MainViewModel.Instance.OpenFAQLink(string.Empty);
                                             });
            }
            else
            {
                              UserGuideCommand = new Command(() =>
                                             {
                                                 // Captures links, so the Url is read when the guide
                                                 // is opened rather than when the command is built.
                                                 MainViewModel.Instance.OpenExternalLink(links.Item1Link.Url);
                                             });
            }

            // Called last, after the banner and the guide command are in place. As an async void
            // method it runs without being awaited.
            RefreshTrackLog();
        }

        public override void OnStart()
        {
            // Delegates to the base class helper; this screen adds no start logic of its own.
            onStart();
        }

        /// <summary>
        /// Marked async but awaits nothing. Each resume clears the first-visit landing, so it only
        /// shows on the initial display, and reloads the track log so logins, logouts and new
        /// registrations appear.
        /// </summary>
        public override async void OnResume()
        {
            onResume();

            IsFirstVisit = false;
            RefreshTrackLog();
        }

        /// <summary>
        /// IsLoggedIn comes from the base class and chooses between loading from the service and
        /// clearing the carousel.
        /// </summary>
        public async void RefreshTrackLog()
        {
            if (IsLoggedIn)
            {
                // Any failure in the header, token or service calls, or in the steps after them,
                // is caught and ignored. The collection and commands then keep whatever the last
                // successful run left.
                try
                {
                    // The request header and auth token are fetched one after the other and both
                    // passed to the service call.
                    var header = await MainViewModel.GetAppRequestHeader();
                    var token = await MainViewModel.GetAuthToken();
                    var registrations = await Service.Service.TrackTraceService.GetTrackTraceRegistrations(header, token);
                    // Each registration model is wrapped in its own
                    // TrackTraceRegistrationViewModel, and a new collection replaces the old one
                    // instead of being edited in place.
                    TrackTraceItems = new ObservableCollection<TrackTraceRegistrationViewModel>(registrations.Select(r => new TrackTraceRegistrationViewModel(r)));
                    OnPropertyChanged(nameof(HasTrackTraceItems));
                    
                    // The carousel resets to the first item on every refresh. With zero
                    // registrations ElementAt(0) throws, the catch swallows it, and the carousel
                    // commands below are not rebuilt on that pass.
                    SelectedItemIndex = 0;
                    SelectedItem = TrackTraceItems.ElementAt(SelectedItemIndex);
                    
                    // Next wraps past the end: with 3 items, index 2 goes to 0; otherwise the
                    // index rises by one, for example 0 to 1.
                    NextOrderCommand = new Command(() =>
                                                 {
                                                     if (SelectedItemIndex >= TrackTraceItems.Count - 1)
                                                     {
                                                         SelectedItemIndex = 0;
                                                     }
                                                     else
                                                     {
                                                         SelectedItemIndex++;
                                                     }
                                                     
                                                     // SelectedItem is set again after every index
                                                     // change, so the two never disagree.
                                                     SelectedItem = TrackTraceItems.ElementAt(SelectedItemIndex);
                                                 });
                    // Previous wraps below the start: with 3 items, index 0 goes to 2; otherwise
                    // the index drops by one, for example 2 to 1.
                    PreviousOrderCommand = new Command(() =>
                                                     {
                                                         if (SelectedItemIndex <= 0)
                                                         {
                                                             SelectedItemIndex = TrackTraceItems.Count - 1;
                                                         }
                                                         else
                                                         {
                                                             SelectedItemIndex--;
                                                         }

                                                         SelectedItem = TrackTraceItems.ElementAt(SelectedItemIndex);
                                                     });
                    // Uses the SelectedItem current at tap time, so it opens the result for
                    // whichever registration the carousel shows.
                    TrackOrderCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(new TrackTrace.TrackTraceResultViewModel(SelectedItem.TrackTraceCode)));
                    ViewAllCommand = new Command(async () => await MainViewModel.Navigation.NavigateTo(ScreenType.TrackTraceList));
                }
                catch(Exception)
                {
                    
                }
            }
            else
            {
                // When logged out, an empty collection rather than null keeps HasTrackTraceItems
                // false and gives bindings a non-null list. Carousel commands from an earlier
                // logged-in run are left assigned.
                TrackTraceItems = new ObservableCollection<TrackTraceRegistrationViewModel>();
                OnPropertyChanged(nameof(HasTrackTraceItems));
                SelectedItemIndex = 0;
                SelectedItem = null;
                
                // These explicit raises fire even when the setters above returned early because
                // the values were already 0 and null.
                OnPropertyChanged(nameof(SelectedItemIndex));
                OnPropertyChanged(nameof(SelectedItem));
            }
        }

        /// <summary>
        /// Only hides the landing for this view model instance; nothing is saved here.
        /// </summary>
        private void closeFirstOpenLanding()
        {
            IsFirstVisit = false;
        }

        /// <summary>
        /// Locale handling is delegated to the base class helper.
        /// </summary>
        public override void HandleLocaleChange() => handleLocaleChange();
        #endregion
    }
}
