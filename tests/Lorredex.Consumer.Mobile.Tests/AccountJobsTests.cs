/*
 * Drives the app through the phone host with text commands to AppFixture.Run ("answer", "tap",
 * "type", "link", "action", "back"), each of which returns the new screen as text. The tests then
 * check that text for markers such as "# PageName", "[button]" and "# alert", and check the API's
 * Store. Every label is looked up through T in the API's own translation data, so the commands use
 * the texts the app really shows. Store is the API's live instance, and the tests lock it for each
 * read or change. The private helpers chain the command sequences for logging in, registering and
 * filling forms, and each relies on the screen the previous command left.
 */
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Security.Register;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility;
using LorredexApi;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// The account jobs done as a user does them through the phone host: consent and language,
    /// log in and out, registration, forgotten and changed passwords, profile, feedback, help
    /// pages and the test screens; each checks the screen and what the API now holds.
    /// </summary>
    public class AccountJobsTests
    {
        private const string Password = "Test1234!";

        [Fact]
        public async Task DeclinedConsentSendsNoUsageAndTheFlagSwitchesTheLanguage()
        {
            // AppFixture.StartAsync rather than this class's StartAsync, so the usage question is
            // still on screen and can be declined.
            using var app = await AppFixture.StartAsync();
            Assert.Contains(T(app, "app_usage.title"), app.Screen);

            app.Run("answer " + T(app, "app_usage.disagree"));
            // The language flag; afterwards the home menu must show the English text of menu.track
            // and no longer the Faroese one.
            var home = app.Run("tap English");
            Assert.Contains("[" + T(app, "menu.track", "en") + "]", home);
            Assert.DoesNotContain("[" + T(app, "menu.track") + "]", home);

            var login = app.Run("tap " + T(app, "homepage.log_in", "en"));
            Assert.Contains("# LoginPage", login);
            Assert.Contains(T(app, "login.submit", "en"), login);

            // The device record must hold the chosen language even though consent was declined,
            // while no metric at all may have reached the API.
            var store = StoreOf(app);
            lock (store)
            {
                Assert.Contains(store.Devices.Values, d => (string)d["AppLanguage"] == "en");
                Assert.Empty(store.Metrics);
            }
        }

        [Fact]
        public async Task APrivateUserLogsInAndTheMenuShowsTheAccount()
        {
            using var app = await StartAsync();

            var home = LogIn(app, "anna@example.fo", Password);
            Assert.Contains("# HomePage", home);
            // The profile icon; its menu shows the logged-in e-mail and a log-out button.
            var menu = app.Run("tap h_profile.svg");
            Assert.Contains("anna@example.fo", menu);
            Assert.Contains("[" + T(app, "homepage.log_out") + "]", menu);

            var store = StoreOf(app);
            // Sessions maps to user ids, so this checks that the login left a session for anna.
            lock (store)
                Assert.Contains(store.Sessions.Values, id => id == store.FindUser("anna@example.fo", false).Id);
        }

        [Fact]
        public async Task AScreenReachedThroughTheLoginGateShowsTheUsersDataAfterTheLogin()
        {
            using var app = await StartAsync();

            // A deep link to a screen behind the login shows the login page first. That page is
            // already open, hence open: false, and after the login the app goes on to the screen
            // asked for, here anna's orders.
            Assert.Contains("# LoginPage", app.Run("link postaappin://urldata?feature=24"));
            var orders = LogIn(app, "anna@example.fo", Password, open: false);
            Assert.Contains("# MyOrdersPage", orders);
            Assert.Contains("Shop Online Ltd", orders);
            Assert.Contains("Nordic Books ApS", orders);
        }

        [Fact]
        public async Task ShoppingListsMadeAsAGuestAreAddedToTheAccountOnLogin()
        {
            // As a guest, with no login, a shopping list named "Keyp" is made from the offers.
            using var app = await StartAsync();
            app.Run("tap " + T(app, "menu.offers"));
            app.Run("tap " + T(app, "velverel.brochures.add_shopping_list"));
            app.Run("type " + T(app, "velverel.create_list.enter_name_here_placeholder") + " Keyp");
            app.Run("tap " + T(app, "velverel.create_list.save"));

            // On login the app asks whether to add the guest's lists to the account. Answering yes
            // must close the alert and leave exactly one list under anna.
            Assert.Contains(T(app, "velverel.guest_login.add_lists_to_user_body"), LogIn(app, "anna@example.fo", Password));
            Assert.DoesNotContain("# alert", app.Run("answer " + T(app, "velverel.guest_login.yes")));

            var store = StoreOf(app);
            lock (store)
                Assert.Equal("Keyp", Assert.Single(store.ShoppingLists, l => l.UserId == store.FindUser("anna@example.fo", false).Id).Name);
        }

        [Fact]
        public async Task LoginIsRefusedForAWrongPasswordAnUnverifiedUserAndAnUnapprovedBusiness()
        {
            using var app = await StartAsync();
            var store = StoreOf(app);
            // Both users are changed before any login, so each refusal below comes from the API's
            // checks and not from the app.
            lock (store)
            {
                store.FindUser("anna@example.fo", false).IsVerified = false;
                store.FindUser("jonas@handil.fo", true).IsApproved = false;
            }

            // The unapproved business user with a wrong password gets the wrong-password message,
            // not the approval one.
            Assert.Contains(T(app, "error.invalid_username_password"), LogIn(app, "jonas@handil.fo", "wrong", business: true));
            app.Run("answer " + T(app, "alert.ok"));
            // The login page stays open behind the alert, so open: false reuses it; only the
            // password differs from the call above.
            Assert.Contains(T(app, "awaiting_approval.body"), LogIn(app, "jonas@handil.fo", Password, business: true, open: false));
            app.Run("answer " + T(app, "alert.ok"));
            app.Run("tap " + T(app, "login.personal"));
            Assert.Contains(T(app, "awaiting_verification.body"), LogIn(app, "anna@example.fo", Password, open: false));
            Assert.Contains("# LoginPage", app.Run("answer " + T(app, "alert.ok")));
            // None of the three refused logins may leave a session.
            lock (store)
                Assert.Empty(store.Sessions);
        }

        [Fact]
        public async Task ResumingWithAPasswordTheServerNoLongerTakesLogsOutToTheLoginPage()
        {
            using var app = await StartAsync();
            LogIn(app, "anna@example.fo", Password);
            var store = StoreOf(app);
            // The password is changed in the store, as if it were changed elsewhere. Resuming the
            // app, done here with "action none", then fails its fresh login with the stored
            // password and lands on the login page with no session left.
            lock (store)
                store.FindUser("anna@example.fo", false).Password = "Changed1!";

            Assert.Contains("# LoginPage", app.Run("action none"));
            lock (store)
                Assert.Empty(store.Sessions);
            // The profile menu offers log-in again, so the app no longer counts the user as logged
            // in.
            Assert.Contains("[" + T(app, "menu.log_in") + "]", app.Run("tap h_profile.svg"));
        }

        [Fact]
        public async Task APrivateUserRegistersWithAFaroeseAddress()
        {
            using var app = await StartAsync();

            app.Run("tap " + T(app, "homepage.register"));
            // Step one (personal details), then proceed to step two (address); the second proceed
            // submits and shows a prompt naming the e-mail.
            FillPersonalDetails(app, "eva@example.fo", "212345");
            app.Run("tap " + T(app, "register.proceed"));
            FillFaroeseAddress(app);
            var prompt = app.Run("tap " + T(app, "register.proceed"));
            Assert.Contains(T(app, "private_register.user_submitted_body"), prompt);
            Assert.Contains("eva@example.fo", prompt);
            // Continue goes on to the login.
            Assert.Contains("# LoginPage", app.Run("tap " + T(app, "register.proceed")));

            var store = StoreOf(app);
            lock (store)
            {
                var eva = store.FindUser("eva@example.fo", false);
                // The password typed in FillPersonalDetails is stored as is; the country code
                // "298" is expected although only the number "212345" was typed.
                Assert.Equal("Secret1!", eva.Password);
                Assert.Equal(("Gøta 5", "100", "Tórshavn"), (eva.Person.AddressLine1, eva.Person.Postcode, eva.Person.TownCity));
                Assert.Equal("298", eva.Person.MobileCountryCode);
            }
        }

        [Fact]
        public async Task ANewBusinessRegistersFromTheBusinessLoginAndLogsInOnceApproved()
        {
            using var app = await StartAsync();

            app.Run("tap " + T(app, "homepage.log_in"));
            app.Run("tap " + T(app, "login.business"));
            app.Run("tap " + T(app, "login.register"));
            FillPersonalDetails(app, "oli@firma.fo", "213456");
            app.Run("type " + T(app, "business_register.company_name_placeholder") + " Firma");
            app.Run("type " + T(app, "business_register.vtal_placeholder") + " 654321");
            // The company phone's country code is typed with its plus sign, in a field of its own.
            app.Run("type " + T(app, "business_register.company_phone_country_code") + " +298");
            app.Run("type " + T(app, "business_register.company_phone_placeholder") + " 301234");
            app.Run("type " + T(app, "business_register.company_email_placeholder") + " info@firma.fo");
            // Both the company and the address step use the postcode placeholder, hence
            // TapDropdown for each.
            TapDropdown(app, "business_register.postcode", "private_register.postcode_placeholder");
            app.Run("tap 100");
            app.Run("tap " + T(app, "register.proceed"));
            FillFaroeseAddress(app);
            app.Run("tap " + T(app, "register.proceed"));

            var store = StoreOf(app);
            lock (store)
            {
                var oli = store.FindUser("oli@firma.fo", true);
                // A new business starts unapproved, so the first login below must be refused with
                // the approval message.
                Assert.False(oli.IsApproved);
                Assert.Equal(("Firma", "654321", "info@firma.fo"), (oli.Company.CompanyName, oli.Company.VTAL, oli.Company.Email));
            }

            Assert.Contains(T(app, "awaiting_approval.body"), LogIn(app, "oli@firma.fo", "Secret1!", business: true));
            app.Run("answer " + T(app, "alert.ok"));
            // The API's test route approves the user, as an administrator would; the status check
            // stops the test at once if the call fails.
            using (var http = new HttpClient())
                (await http.PostAsync(app.ApiUrl + "/test/users/oli@firma.fo/approve", null)).EnsureSuccessStatusCode();
            // The login page still holds the e-mail and password from the refused attempt, so only
            // the submit is tapped again.
            Assert.DoesNotContain("# alert", app.Run("tap " + T(app, "login.submit")));
            lock (store)
                Assert.Equal(store.FindUser("oli@firma.fo", true).Id, Assert.Single(store.Sessions).Value);
        }

        [Fact]
        public async Task RegistrationStopsOnUnmatchedPasswordsAndReturnsToStepOneForATakenEmail()
        {
            using var app = await StartAsync();

            app.Run("tap " + T(app, "homepage.register"));
            FillPersonalDetails(app, "anna@example.fo", "299999");
            // A confirmation that differs from the password is marked.
            Assert.Contains("(invalid)", app.Run("type " + T(app, "register.password_confirm_placeholder") + " Other1!"));
            // With the confirmation still unmatched, proceed must keep the user on step one.
            Assert.Contains(T(app, "register.personal_details"), app.Run("tap " + T(app, "register.proceed")));

            app.Run("type " + T(app, "register.password_confirm_placeholder") + " Secret1!");
            app.Run("tap " + T(app, "register.proceed"));
            FillFaroeseAddress(app);
            // The taken e-mail is only refused on the final submit after the address step, and the
            // alert's OK goes back to step one.
            Assert.Contains(T(app, "error.email_taken_body"), app.Run("tap " + T(app, "register.proceed")));
            Assert.Contains(T(app, "register.personal_details"), app.Run("answer " + T(app, "alert.ok")));

            var store = StoreOf(app);
            lock (store)
                Assert.Single(store.Users, u => u.Person.Email == "anna@example.fo" && !u.IsBusiness);
        }

        [Fact]
        public async Task AForgottenPasswordRefusesABadEmailThenSendsAndResendsTheResetCodeForEitherUserType()
        {
            using var app = await StartAsync();

            app.Run("tap " + T(app, "homepage.log_in"));
            app.Run("tap " + T(app, "login.forgotten_password"));
            // Submitting with the e-mail field empty is refused, and so is "anna.example.fo"
            // below, which has no "@".
            Assert.Contains(T(app, "reset_password.invalid_email_body"), app.Run("tap " + T(app, "reset_password.submit")));
            app.Run("answer " + T(app, "alert.ok"));
            app.Run("type " + T(app, "reset_password.enter_email_placeholder") + " anna.example.fo");
            Assert.Contains(T(app, "reset_password.invalid_email_body"), app.Run("tap " + T(app, "reset_password.submit")));
            app.Run("answer " + T(app, "alert.ok"));

            app.Run("type " + T(app, "reset_password.enter_email_placeholder") + " anna@example.fo");
            // The first send says the code was sent, and the API records a reset code for the
            // user.
            Assert.Contains(T(app, "reset_password.reset_link_sent_to"), app.Run("tap " + T(app, "reset_password.submit")));
            var store = StoreOf(app);
            string first;
            lock (store)
                first = store.FindUser("anna@example.fo", false).ResetCode;
            Assert.NotNull(first);

            // A second submit for the same e-mail shows the "resent" text instead; the store only
            // has to hold a code still.
            Assert.Contains(T(app, "reset_password.link_resent_to"), app.Run("tap " + T(app, "reset_password.submit")));
            lock (store)
                Assert.NotNull(store.FindUser("anna@example.fo", false).ResetCode);

            // Switching to business on the same page sends to the business user, and the wording
            // goes back to "sent".
            app.Run("tap " + T(app, "login.business"));
            app.Run("type " + T(app, "reset_password.enter_email_placeholder") + " jonas@handil.fo");
            Assert.Contains(T(app, "reset_password.reset_link_sent_to"), app.Run("tap " + T(app, "reset_password.submit")));
            lock (store)
                Assert.NotNull(store.FindUser("jonas@handil.fo", true).ResetCode);
        }

        [Fact]
        public async Task ALoggedInUserChangesThePassword()
        {
            using var app = await StartAsync();
            LogIn(app, "anna@example.fo", Password);

            // Works without tapping the profile icon first, because OpenMyLorredexItem opens the
            // menu itself when it is closed.
            OpenMyLorredexItem(app, "menu.change_password");
            // Current, new and confirmed password, in the order FillPasswords types them.
            FillPasswords(app, Password, "New5678!", "New5678!");
            Assert.Contains(T(app, "change_password.sucessfully_reset_body"), app.Run("tap " + T(app, "change_password.save")));
            Assert.Contains("# HomePage", app.Run("answer " + T(app, "alert.ok")));

            var store = StoreOf(app);
            lock (store)
                Assert.Equal("New5678!", store.FindUser("anna@example.fo", false).Password);
            // On resume the app logs in again with the stored password, now the new one.
            Assert.Contains("# HomePage", app.Run("action none"));
            lock (store)
                Assert.Contains(store.Sessions.Values, id => id == store.FindUser("anna@example.fo", false).Id);
        }

        [Fact]
        public async Task APasswordChangeIsRefusedForAWrongCurrentPasswordAndBlockedForAnUnmatchedConfirmation()
        {
            using var app = await StartAsync();
            LogIn(app, "anna@example.fo", Password);
            OpenMyLorredexItem(app, "menu.change_password");

            // An unmatched confirmation blocks the save in the app: no alert appears and the page
            // stays open.
            FillPasswords(app, Password, "New5678!", "Other1!");
            var blocked = app.Run("tap " + T(app, "change_password.save"));
            Assert.Contains("# ChangePasswordPage", blocked);
            Assert.DoesNotContain("# alert", blocked);

            // A wrong current password is refused with the failure alert, and after both tries the
            // stored password must be unchanged.
            FillPasswords(app, "wrong", "New5678!", "New5678!");
            Assert.Contains(T(app, "change_password.change_failed_body"), app.Run("tap " + T(app, "change_password.save")));

            var store = StoreOf(app);
            lock (store)
                Assert.Equal(Password, store.FindUser("anna@example.fo", false).Password);
        }

        [Fact]
        public async Task TheProfileShowsTheUserAndSavesAChange()
        {
            using var app = await StartAsync();
            LogIn(app, "anna@example.fo", Password);

            var profile = OpenMyLorredexItem(app, "menu.profile");
            Assert.Contains("# ProfilePage", profile);
            // The profile screen shows anna's stored address line as a field's value.
            Assert.Contains(": Niels Finsens gøta 1>", profile);
            app.Run("type " + T(app, "profile.first_name") + " Annika");
            app.Run("type " + T(app, "profile.email") + " annika@example.fo");
            Assert.Contains(T(app, "profile.saved_body"), app.Run("tap " + T(app, "profile.save")));
            Assert.Contains("# HomePage", app.Run("answer " + T(app, "alert.ok")));
            // The new e-mail is the user name My Lorredex shows and the login on resume uses.
            Assert.Contains("annika@example.fo", app.Run("tap h_profile.svg"));
            // The resume logs in with the new e-mail, so the stored login details were updated
            // along with the profile.
            Assert.Contains("# HomePage", app.Run("action none"));

            var store = StoreOf(app);
            lock (store)
            {
                // She is now found only under the new e-mail; the last name, not typed, keeps its
                // stored value.
                var anna = store.FindUser("annika@example.fo", false);
                Assert.Equal(("Annika", "Joensen"), (anna.Person.FirstName, anna.Person.LastName));
            }
        }

        [Fact]
        public async Task ABusinessUsersProfileShowsAndSavesTheCompany()
        {
            using var app = await StartAsync();
            LogIn(app, "jonas@handil.fo", Password, business: true);

            var profile = OpenMyLorredexItem(app, "menu.profile");
            Assert.Contains("# BusinessProfilePage", profile);
            Assert.Contains(": Handil P/F>", profile);
            app.Run("type " + T(app, "profile.company_name") + " Handil Sp/f");
            app.Run("tap " + T(app, "profile.save"));
            app.Run("answer " + T(app, "alert.ok"));

            var store = StoreOf(app);
            lock (store)
            {
                var jonas = store.FindUser("jonas@handil.fo", true);
                Assert.Equal("Handil Sp/f", jonas.Company.CompanyName);
                // Saving the company name must not clear the company's account number.
                Assert.False(string.IsNullOrEmpty(jonas.Company.AccountNumber));
            }
        }

        [Fact]
        public async Task TheProfileRefusesAnEmptyNameAndAnotherUsersEmail()
        {
            using var app = await StartAsync();
            var store = StoreOf(app);
            lock (store)
                store.AddUser(new RegisterIndividualUser { Email = "eva@example.fo", Password = "Secret1!" }, false, null, null);
            LogIn(app, "anna@example.fo", Password);
            OpenMyLorredexItem(app, "menu.profile");

            // A "type" with no text after the field label empties the field; the app then refuses
            // the save with its own form alert.
            app.Run("type " + T(app, "profile.first_name"));
            Assert.Contains(T(app, "alert.invalid_form_body"), app.Run("tap " + T(app, "profile.save")));
            app.Run("answer " + T(app, "alert.ok"));
            app.Run("type " + T(app, "profile.first_name") + " Anna");
            app.Run("type " + T(app, "profile.email") + " eva@example.fo");
            // A valid form with another user's e-mail gets past the app and is refused by the API
            // instead.
            Assert.Contains(T(app, "profile.save_failed_body"), app.Run("tap " + T(app, "profile.save")));
            Assert.Contains("# ProfilePage", app.Run("answer " + T(app, "alert.ok")));

            lock (store)
                Assert.Equal("anna@example.fo", store.FindUser("anna@example.fo", false).Person.Email);
        }

        [Fact]
        public async Task SwitchingToBusinessLogsThePrivateUserOutAndLogOutEndsTheSession()
        {
            using var app = await StartAsync();
            LogIn(app, "anna@example.fo", Password);
            var store = StoreOf(app);

            app.Run("tap h_profile.svg");
            // Going to business login from the menu of a logged-in private user logs that user out
            // first.
            Assert.Contains("# LoginPage", app.Run("tap " + T(app, "homepage.business_log_in")));
            lock (store)
                Assert.Empty(store.Sessions);
            LogIn(app, "jonas@handil.fo", Password, open: false);
            // After the login the profile menu may already be open, which the
            // "h_profile_onpage_01.svg" marker shows; the icon is only tapped when it is missing.
            var menu = app.Screen.Contains("h_profile_onpage_01.svg") ? app.Screen : app.Run("tap h_profile.svg");
            // The menu line names the account type and the business user's e-mail.
            Assert.Contains($"{T(app, "homepage.business")} {T(app, "homepage.account_as")}: jonas@handil.fo", menu);
            lock (store)
                Assert.Equal(store.FindUser("jonas@handil.fo", true).Id, Assert.Single(store.Sessions).Value);

            // Logging out must show the log-in entry again, drop the e-mail from the screen and
            // end the session in the API.
            var loggedOut = app.Run("tap " + T(app, "homepage.log_out"));
            Assert.Contains("[" + T(app, "menu.log_in") + "]", loggedOut);
            Assert.DoesNotContain("jonas@handil.fo", loggedOut);
            lock (store)
                Assert.Empty(store.Sessions);
        }

        [Fact]
        public async Task FeedbackNeedsTextAndIsSentAsATicket()
        {
            using var app = await StartAsync();

            // Feedback needs no login; the menu item is reached from the profile menu.
            OpenMyLorredexItem(app, "menu.submit_feedback");
            app.Run("type " + T(app, "submit_feedback.name_placeholder") + " Anna");
            app.Run("type " + T(app, "submit_feedback.email_placeholder") + " anna@example.fo");
            // With a name and e-mail but no feedback text, submit stays on the page and no ticket
            // is made.
            Assert.Contains("# SubmitFeedbackPage", app.Run("tap " + T(app, "submit_feedback.submit")));
            var store = StoreOf(app);
            lock (store)
                Assert.Empty(store.Tickets);

            app.Run("type " + T(app, "submit_feedback.feedback_placeholder") + " The app works well");
            // The usage-data box has no text of its own: the host names it by its kind.
            Assert.Contains("[x] checkbox", app.Run("tap checkbox"));
            // The usage data is taken after the box is ticked and before the submit, and the
            // ticket's Json must equal it exactly.
            var usage = Newtonsoft.Json.JsonConvert.SerializeObject(MainViewModel.UserActivity);
            Assert.Contains(T(app, "submit_feedback.success_body"), app.Run("tap " + T(app, "submit_feedback.submit")));
            Assert.Contains("# HomePage", app.Run("answer " + T(app, "alert.ok")));
            lock (store)
            {
                var ticket = Assert.Single(store.Tickets);
                Assert.Equal(("Anna", "anna@example.fo", "The app works well"), (ticket.Name, ticket.Email, ticket.Content));
                Assert.Equal(usage, ticket.Json);
            }
        }

        [Fact]
        public async Task HelpPagesOpenFromTheMenuAndTheUserGuideInTheBrowser()
        {
            using var app = await StartAsync();

            var guide = app.Run("tap " + T(app, "homepage.user_guide"));
            // The user guide is not a page in the app: the host reports the URL handed to the
            // browser.
            Assert.Contains("browser http://www.lorredex.example/app_fo/private/help/user-guide/", guide);

            JToken page;
            var store = StoreOf(app);
            lock (store)
                page = store.Data.StaticContent.SelectToken("$..Pages[?(@.Url == '/app_fo/private/help/faq/')]");
            app.Run("tap menu_icon2.svg");
            var faq = app.Run("tap " + page["Title"]);
            Assert.Contains("# HTMLPage", faq);
            // The HTML is read from the current screen's view model, which must be an
            // HTMLViewModel, and must contain the page's first module.
            var html = Assert.IsType<HTMLViewModel>(MainViewModel.Navigation.CurrentScreenViewModel).HTML;
            Assert.Contains((string)page["Modules"][0]["HTML"], html);

            lock (store)
                Assert.Contains(store.Metrics, m => m.MetricAppTargetFeatureSectionId == MetricAppFeatureSection.StaticContentPage);
        }

        [Fact]
        public async Task TheTestScreensOpenByDeepLinkAndRecordWhatIsTapped()
        {
            using var app = await StartAsync();

            var test = app.Run("link postaappin://urldata?feature=1");
            Assert.Contains("# TestPage", test);
            Assert.Contains("TestKey: TestValue", test);
            // Tapping the language button switches it from fo to en, and the button shows the new
            // value.
            Assert.Contains("[Language: en]", app.Run("tap Language: fo"));
            app.Run("back");
            Assert.Contains("# UserActivityTest", app.Run("link postaappin://urldata?feature=2"));
            // The tap on the second test screen is recorded in the app's usage data under
            // TestButton.
            app.Run("tap Test");

            Assert.Contains("TestButton", Newtonsoft.Json.JsonConvert.SerializeObject(MainViewModel.UserActivity));
            var store = StoreOf(app);
            lock (store)
                Assert.Equal(2, store.Metrics.Count(m => m.MetricAppTargetFeatureId == MetricAppFeature.Application && m.MetricAppTargetFeatureSectionId == null));
        }

        private static async Task<AppFixture> StartAsync()
        {
            var app = await AppFixture.StartAsync();
            // Agrees to the usage question, which every test starts on; the consent test declines
            // it instead and calls AppFixture.StartAsync directly.
            app.Run("answer " + T(app, "app_usage.agree"));
            return app;
        }

        /// <summary>
        /// The Store the API itself serves from, resolved from its services, so changes made here
        /// are seen by the API and the reverse.
        /// </summary>
        private static Store StoreOf(AppFixture app) => app.Api.Services.GetRequiredService<Store>();

        /// <summary>
        /// What the app shows for a translation key: the dictionary's text, else the key's last part.
        /// </summary>
        private static string T(AppFixture app, string key, string locale = "fo")
        {
            var store = StoreOf(app);
            JToken token;
            // Translations are grouped by locale first; the default "fo" is the language the app
            // starts in.
            lock (store)
                token = store.Data.Translations[locale];
            // Walks the nested objects one key part at a time; a missing part, or a part that is
            // not an object, leaves null.
            foreach (var part in key.Split('.'))
                token = (token as JObject)?[part];
            // Example: for "login.submit", the text under login then submit if that is a string,
            // otherwise just "submit".
            return token?.Type == JTokenType.String ? (string)token : key.Split('.').Last();
        }

        private static string LogIn(AppFixture app, string email, string password, bool business = false, bool open = true)
        {
            // open: false is for a login page that is already showing; otherwise the page is
            // opened from the profile menu.
            if (open)
            {
                app.Run("tap h_profile.svg");
                app.Run("tap " + T(app, "menu.log_in"));
            }
            // The business tab must be chosen before typing, so the credentials go to the business
            // login.
            if (business)
                app.Run("tap " + T(app, "login.business"));
            app.Run("type " + T(app, "login.email") + " " + email);
            app.Run("type " + T(app, "login.password") + " " + password);
            return app.Run("tap " + T(app, "login.submit"));
        }

        private static string OpenMyLorredexItem(AppFixture app, string key)
        {
            // "h_profile_onpage_01.svg" is on screen while the profile menu is open, so the icon
            // is only tapped when the menu is closed.
            if (!app.Screen.Contains("h_profile_onpage_01.svg"))
                app.Run("tap h_profile.svg");
            return app.Run("tap " + T(app, key));
        }

        private static void FillPersonalDetails(AppFixture app, string email, string mobile)
        {
            // Every registration uses the name Eva Hansen and the password Secret1!, and only the
            // e-mail and mobile vary; the tests check Secret1! in the store.
            app.Run("type " + T(app, "register.first_name_placeholder") + " Eva");
            app.Run("type " + T(app, "register.last_name_placeholder") + " Hansen");
            app.Run("type " + T(app, "register.email_placeholder") + " " + email);
            app.Run("type " + T(app, "register.mobile_number_placeholder") + " " + mobile);
            app.Run("type " + T(app, "register.password_placeholder") + " Secret1!");
            app.Run("type " + T(app, "register.password_confirm_placeholder") + " Secret1!");
        }

        private static void FillFaroeseAddress(AppFixture app)
        {
            // The Faroe Islands choice, the address line "Gøta 5" and postcode 100; the register
            // test expects the town to be stored as "Tórshavn" though only the postcode is picked.
            app.Run("tap " + T(app, "register.faroe_islands"));
            app.Run("type " + T(app, "private_register.address_line1_placeholder") + " Gøta 5");
            TapDropdown(app, "private_register.postcode", "private_register.postcode_placeholder");
            app.Run("tap 100");
        }

        // A dropdown shows its placeholder; when its field title reads the same, it is the second.
        private static void TapDropdown(AppFixture app, string titleKey, string placeholderKey)
        {
            var placeholder = T(app, placeholderKey);
            // Example: a field title "Postcode" over a dropdown showing "postcode" match when case
            // is ignored, so the command becomes "tap postcode #2" and reaches the dropdown rather
            // than the title.
            app.Run("tap " + placeholder + (string.Equals(T(app, titleKey), placeholder, System.StringComparison.OrdinalIgnoreCase) ? " #2" : ""));
        }

        private static void FillPasswords(AppFixture app, string current, string next, string confirm)
        {
            // The current, new and confirmation fields are filled in that order; typing again over
            // a field replaces its text, which the tests rely on when they retry.
            app.Run("type " + T(app, "change_password.password_input_placeholder") + " " + current);
            app.Run("type " + T(app, "change_password.new_password_input_placeholder") + " " + next);
            app.Run("type " + T(app, "change_password.confirm_password_placeholder") + " " + confirm);
        }
    }
}
