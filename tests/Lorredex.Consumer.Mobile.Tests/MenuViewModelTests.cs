/*
 * Builds a MainViewModel whose storage, system-info and navigation dependencies are DispatchProxy
 * instances of StandIn, gives it a three-category static-content tree, and checks the menus
 * MenuViewModel builds from that tree for each login state. Start resets the shared navigation
 * record and makes the model. MyLorredexTargets runs every item of the MyLorredex menu and reads
 * back which screens those items asked for. Navigated is static and shared by every proxy, so each
 * read starts with Clear, and the tests rely on running one at a time, as the assembly-wide
 * setting in AppFixture.cs arranges.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Interface;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// MenuViewModel's menus, built from a small static-content tree, for a logged-out and a
    /// logged-in user. The app's MainViewModel is made with stand-ins that answer "en" for the
    /// stored locale and record where the menu items navigate.
    /// </summary>
    public class MenuViewModelTests
    {
        /// <summary>
        /// Answers every interface call with an empty value; a locale preference reads "en" and
        /// each NavigateTo(ScreenType) is recorded.
        /// </summary>
        public class StandIn : DispatchProxy
        {
            /// <summary>
            /// Shared by every proxy instance and every test; Start and MyLorredexTargets clear it
            /// before it is read.
            /// </summary>
            public static readonly List<ScreenType> Navigated = new List<ScreenType>();

            /// <summary>
            /// Chooses the answer from the called method's name and return type; arguments are read
            /// only for NavigateTo.
            /// </summary>
            protected override object Invoke(MethodInfo method, object[] args)
            {
                // Any string-returning GetPreference gets "en" whatever key it is asked for, so
                // menu titles resolve as for an English user.
                if (method.Name == "GetPreference" && method.ReturnType == typeof(string)) return "en";
                // Recording does not return early: the call then falls through and gets the
                // default for NavigateTo's return type below, such as a completed Task.
                if (method.Name == "NavigateTo" && args[0] is ScreenType screenType) Navigated.Add(screenType);

                var type = method.ReturnType;
                // Awaits on these calls therefore never wait, so async view model code continues
                // straight through.
                if (type == typeof(Task)) return Task.CompletedTask;
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Task<>))
                {
                    // For Task<T>, Task.FromResult<T> is built by reflection with default(T): a
                    // Task<bool> completes with false, a Task<string> with null.
                    var result = type.GetGenericArguments()[0];
                    return typeof(Task).GetMethod(nameof(Task.FromResult)).MakeGenericMethod(result)
                        .Invoke(null, new[] { result.IsValueType ? System.Activator.CreateInstance(result) : null });
                }
                // Other value types get their default, such as 0 or false; void, strings and other
                // reference types get null.
                return type.IsValueType && type != typeof(void) ? System.Activator.CreateInstance(type) : null;
            }
        }

        /// <summary>
        /// Both flags default to false, so each call names only the flag its case tests.
        /// </summary>
        private static StaticContentPage Page(string url, string title, bool hidden = false, bool loginRequired = false)
            => new StaticContentPage { Url = url, Title = title, HideFromMenu = hidden, LoginRequired = loginRequired };

        private static MainViewModel Start()
        {
            // Drops records left by an earlier test.
            StandIn.Navigated.Clear();
            // Each DispatchProxy.Create makes a separate proxy, but all three share StandIn's
            // static Navigated list.
            var main = new MainViewModel(DispatchProxy.Create<IStorageHelper, StandIn>(), DispatchProxy.Create<ISystemInfo, StandIn>(),
                DispatchProxy.Create<INavigationHelper, StandIn>(), null, null, null, null);
            const string root = "/app_en/private/";
            main.StaticContent = new StaticContentContainer
            {
                Sections = new List<StaticContentSection>
                {
                    new StaticContentSection
                    {
                        Url = "/app_en/",
                        SubSections = new List<StaticContentSubSection>
                        {
                            new StaticContentSubSection
                            {
                                Url = root,
                                Categories = new List<StaticContentCategory>
                                {
                                    new StaticContentCategory { Url = root + "first-section/", Pages = new List<StaticContentPage>
                                    {
                                        Page(root + "first-section/about/", "About"),
                                        Page(root + "first-section/draft/", "Draft", hidden: true),
                                        Page(root + "first-section/members/", "Members", loginRequired: true),
                                    } },
                                    new StaticContentCategory { Url = root + "payments/", Pages = new List<StaticContentPage>
                                    {
                                        Page(root + "payments/prices/", "Prices"),
                                    } },
                                    new StaticContentCategory { Url = root + "help/", Pages = new List<StaticContentPage>
                                    {
                                        Page(root + "help/contact/", "Contact"),
                                        Page(root + "help/faq/", "FAQ"),
                                    } },
                                },
                            },
                        },
                    },
                },
            };
            return main;
        }

        /// <summary>
        /// Executes each item's command with a null parameter in menu order and returns a copy of
        /// what was recorded, so a later Clear does not empty the returned list.
        /// </summary>
        private static List<ScreenType> MyLorredexTargets(MainViewModel main)
        {
            StandIn.Navigated.Clear();
            foreach (var item in main.MenuViewModel.MyLorredexMenu)
                item.Command.Execute(null);
            return StandIn.Navigated.ToList();
        }

        [Fact]
        public void LoggedOutMenuShowsPublicPagesAndOffersLogin()
        {
            var main = Start();

            main.MenuViewModel.SetLoggedOutMenu();

            var menu = main.MenuViewModel;
            // Of first-section's three pages only About shows: Draft is hidden and Members needs a
            // login.
            Assert.Equal(new[] { "About" }, menu.MenuItems.Select(i => i.Title));
            // Each category after first-section is expected as a group, named with "menu."
            // followed by the category's last URL segment.
            Assert.Equal(new[] { "menu.payments", "menu.help" }, menu.MenuGroups.Select(g => g.GroupName));
            // Index 1 is the help group, and both of its pages show.
            Assert.Equal(new[] { "Contact", "FAQ" }, menu.MenuGroups[1].MenuItems.Select(i => i.Title));
            // The null-conditional turns a missing FAQ item into a failed comparison with null
            // instead of a NullReferenceException.
            Assert.Equal("FAQ", menu.FAQMenuItem?.Title);
            // Assert.Equal compares order and count, so the logged-out MyLorredex menu must have
            // exactly these three items in this order.
            Assert.Equal(new[] { ScreenType.Login, ScreenType.Register, ScreenType.SubmitFeedback }, MyLorredexTargets(main));
        }

        [Fact]
        public void LoggedInMenuReachesEveryAccountScreen()
        {
            var main = Start();

            main.MenuViewModel.SetLoggedInMenu();

            // Logged in, Members joins About while Draft stays hidden.
            Assert.Equal(new[] { "About", "Members" }, main.MenuViewModel.MenuItems.Select(i => i.Title));
            var targets = MyLorredexTargets(main);
            // Only membership is checked here; the order of the targets and any extra ones are
            // not.
            foreach (var screen in new[] { ScreenType.MyOrders, ScreenType.WaybillList, ScreenType.PaymentsReceipts, ScreenType.AccountStatement,
                ScreenType.MyAddresses, ScreenType.ChangePassword, ScreenType.Profile, ScreenType.SubmitFeedback })
                Assert.Contains(screen, targets);
            Assert.DoesNotContain(ScreenType.Login, targets);
        }

        [Fact]
        public void LoggingOutTakesTheAccountScreensAway()
        {
            var main = Start();
            main.MenuViewModel.SetLoggedInMenu();

            // The test expects the logged-out build to replace the logged-in items rather than add
            // to them.
            main.MenuViewModel.SetLoggedOutMenu();

            Assert.DoesNotContain("Members", main.MenuViewModel.MenuItems.Select(i => i.Title));
            Assert.DoesNotContain(ScreenType.MyOrders, MyLorredexTargets(main));
        }
    }
}
