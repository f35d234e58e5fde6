using System.Collections.Generic;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.ViewModel.Helper;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// The translation dictionaries the API serves hold every key the screens ask for.
    /// </summary>
    public class TranslationTests
    {
        [Fact]
        public async Task TheMainScreensFindEveryKeyTheyAskForInBothLanguages()
        {
            // The app keeps the keys it could not find for the whole process; this walk starts with none.
            LoggingHelper.MissingTranslationKeys = null;
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");

            // Logged out, in Faroese: the footer buttons, the menus, login and register.
            var screens = "";
            foreach (var command in new[] { "tap Spora", "back", "tap Senda", "tap Find prices", "back", "tap Frímerki", "back",
                "tap Gjalda", "tap Pay invoice", "back", "tap Tilboð", "back", "tap menu_icon2.svg", "back", "tap h_profile.svg",
                "tap Skráset teg", "back", "tap h_profile.svg", "tap Rita inn" })
                screens += app.Run(command);
            foreach (var page in new[] { "TrackTraceListPage", "FindPricesPage", "BuyPostagePage", "PayInvoicePage", "BrochuresListPage", "RegisterPage", "LoginPage" })
                Assert.Contains("# " + page, screens);
            app.Run("type Teldupostur anna@example.fo");
            app.Run("type Loyniorð Test1234!");
            app.Run("tap Rita inn");
            Assert.Contains("anna@example.fo", app.Run("tap h_profile.svg"));

            // Logged in: the My Lorredex screens, a new send & receive and a parcel's track & trace.
            foreach (var item in new[] { "My orders", "Waybills", "Payments & receipts", "Account statement", "My addresses", "Profile",
                "Change password", "Send feedback", "New send & receive" })
            {
                app.Run("tap h_profile.svg");
                Assert.DoesNotContain("nothing on screen shows", app.Run("tap " + item));
                app.Run("back");
            }
            app.Run("tap Spora");
            Assert.Contains("# TrackTraceResultsPage", app.Run("type Enter tracking number RR123456785FO"));
            app.Run("back");

            // In English: the screen and the My Lorredex menu again.
            app.Run("tap h_profile.svg");
            Assert.Contains("[Log out]", app.Run("tap English"));

            Assert.Empty(LoggingHelper.MissingTranslationKeys ?? new List<string>());
        }
    }
}
