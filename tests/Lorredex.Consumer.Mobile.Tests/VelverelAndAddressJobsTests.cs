using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LorredexApi;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// Velverel offers (brochures, products, guest and user shopping lists) and the address book,
    /// done through the phone host against the API replacement.
    /// </summary>
    public class VelverelAndAddressJobsTests
    {
        private static Store StoreOf(AppFixture app) => app.Api.Services.GetRequiredService<Store>();

        private static ShoppingList[] ListsOf(AppFixture app, string email)
        {
            var store = StoreOf(app);
            var user = store.FindUser(email, false);
            return store.ShoppingLists.Where(l => l.UserId == user.Id).ToArray();
        }

        /// <summary>
        /// Logs in from the Mín Lorredex menu of the screen shown, and returns what the app shows
        /// after the login.
        /// </summary>
        private static string LogIn(AppFixture app, string email)
        {
            app.Run("tap h_profile.svg");
            Assert.Contains("# LoginPage", app.Run("tap Rita inn"));
            app.Run("type Teldupostur " + email);
            app.Run("type Loyniorð Test1234!");
            return app.Run("tap Rita inn");
        }

        [Fact]
        public async Task AUserAddsEditsFavouritesAndSearchesTheirAddresses()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");
            app.Run("tap Rita inn");
            app.Run("type Teldupostur anna@example.fo");
            app.Run("type Loyniorð Test1234!");
            app.Run("tap Rita inn");
            app.Run("tap h_profile.svg");
            Assert.Contains("# MyAddressesPage", app.Run("tap My addresses"));
            var anna = StoreOf(app).FindUser("anna@example.fo", false);

            // A new address needs its name, first line, postcode, town and country.
            Assert.Contains("# AddressDetailPage", app.Run("tap +"));
            Assert.Contains("Please check the form", app.Run("tap Goym"));
            app.Run("answer OK");
            Assert.Empty(anna.Addresses);

            app.Run("type Fornavn Jógvan");
            app.Run("type Eftirnavn Poulsen");
            app.Run("tap Select country");
            app.Run("tap Føroyar");
            app.Run("type Street and house number Tróndargøta 5");
            app.Run("type Postnummar 100");
            app.Run("type Town / city Tórshavn");
            // A filled required field is not drawn as invalid.
            Assert.DoesNotContain("(invalid)", app.Run("type Phone number 222222"));
            var list = app.Run("tap Goym");
            Assert.Contains("# MyAddressesPage", list);
            Assert.Contains("Jógvan Poulsen\nTróndargøta 5\n100\nFøroyar\nTel: 222222", list);
            var saved = Assert.Single(anna.Addresses);
            Assert.Equal(("Tróndargøta 5", "FO", false), (saved.AddressLine1, saved.CountryCode, saved.IsFavourite));

            // Edited on its own screen, saved over the same address.
            Assert.Contains("<Street and house number: Tróndargøta 5>", app.Run("tap address_book.svg"));
            app.Run("type Address line 2 (optional) Uppi");
            Assert.Contains("# MyAddressesPage", app.Run("tap Goym"));
            Assert.Equal("Uppi", Assert.Single(anna.Addresses).AddressLine2);

            // The search looks in names, lines, postcodes, countries and numbers; no match, no rows.
            app.Run("type Search addresses zzz");
            Assert.DoesNotContain("Jógvan Poulsen", app.Run("tap search_arrow.svg"));
            app.Run("type Search addresses føroyar");
            Assert.Contains("Jógvan Poulsen", app.Run("tap search_arrow.svg"));

            // The star marks a favourite; unmarked in the favourites view, the address leaves it.
            Assert.Contains("favourites_onclick.svg", app.Run("tap favourites.svg"));
            Assert.True(anna.Addresses[0].IsFavourite);
            Assert.Contains("Jógvan Poulsen", app.Run("tap Favourites"));
            Assert.DoesNotContain("Jógvan Poulsen", app.Run("tap favourites_onclick.svg"));
            Assert.False(anna.Addresses[0].IsFavourite);

            // A German address in the book too.
            anna.Addresses.Add(new() { FirstName = "Hans", LastName = "Meier", AddressLine1 = "Hafenstraße 1", Postcode = "20457", TownCity = "Hamburg", CountryCode = "DE" });
            // Picked from the address book for a send & receive address, its Faroese postcode shows as chosen.
            app.Run("tap Senda");
            app.Run("tap Send & receive");
            app.Run("tap New or from address book #2");
            app.Run("tap Choose from address book");
            Assert.Contains("Postnummar\n[100 Tórshavn]", app.Run("tap Jógvan Poulsen"));
            // Another address's postcode replaces it; the German one, made Faroese, has none from the list.
            app.Run("tap Choose from address book");
            app.Run("tap Hans Meier");
            Assert.Contains("Postnummar\n[Postnummar]", app.Run("tap Faroe islands"));
        }

        [Fact]
        public async Task AGuestListIsKeptAtLoginAndTheUsersListIsFilledTickedSharedAndDeleted()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");

            // A category narrows the brochures; the dropdown's blank item (shown as [tap]) takes the filter off.
            Assert.Contains("Bónus", app.Run("tap Tilboð"));
            app.Run("tap View all categories");
            Assert.DoesNotContain("Bónus", app.Run("tap Household"));
            app.Run("tap Household");
            Assert.Contains("Bónus", app.Run("tap tap"));

            // A brochure without a link opens in the app's PDF viewer, its products under it.
            Assert.Contains("Brochure_1.pdf", app.Run("tap Bónus"));
            Assert.Contains("Milk 1 l", app.Run("tap View products"));

            // A guest's list lives on the phone.
            Assert.Contains("# CreateShoppingListPage", app.Run("tap Add shopping list"));
            app.Run("type Enter name here Vikuinnkeyp");
            Assert.Contains("# ViewBrochurePage", app.Run("tap Save"));
            Assert.Contains("(1)", app.Run("tap +"));
            Assert.Contains("Milk 1 l", File.ReadAllText(Path.Combine(app.DataFolder, "guestLists.txt")));
            // On the guest's list the product keeps its offer date, and a tick is kept on the phone.
            Assert.Contains($"Offer until {new System.DateTime(2030, 12, 31):d}", app.Run("tap (1)"));
            Assert.Contains("[x] checkbox", app.Run("tap checkbox"));
            Assert.Contains("\"IsBought\":true", File.ReadAllText(Path.Combine(app.DataFolder, "guestLists.txt")));
            app.Run("back");

            // At login (here from Home) the guest's lists become the user's own.
            app.Run("back");
            Assert.Contains("# HomePage", app.Run("back"));
            Assert.Contains("Keep your lists?", LogIn(app, "anna@example.fo"));
            app.Run("answer Ja");
            var list = Assert.Single(ListsOf(app, "anna@example.fo"));
            Assert.Equal("Vikuinnkeyp", list.Name);
            Assert.Equal(101, Assert.Single(list.Items).ProductId);
            Assert.DoesNotContain("Milk", File.ReadAllText(Path.Combine(app.DataFolder, "guestLists.txt")));

            // A search in the brochures opens the products found; one goes on the user's list.
            Assert.Contains("# BrochuresListPage", app.Run("tap Tilboð"));
            var found = app.Run("type Search rye");
            Assert.Contains("# ProductsListPage", found);
            Assert.DoesNotContain("Milk 1 l", found);
            Assert.Contains("(2)", app.Run("tap +"));
            Assert.Equal(new int?[] { 101, 102 }, list.Items.Select(i => i.ProductId));

            // The list, opened from Edit lists: a product ticked, an item of the user's own added, shared, one removed.
            app.Run("tap Edit lists");
            var details = app.Run("tap Vikuinnkeyp");
            Assert.Contains("# ShoppingListDetailsPage", details);
            Assert.Contains("Rye bread", details);
            Assert.True(list.IsActive);
            // Logged out on it, a tick touches no list (ticked and unticked here), and an item of one's own
            // asks for a list, as a product does (a guest has none).
            app.Run("tap h_profile.svg");
            app.Run("tap Rita út");
            Assert.DoesNotContain("crash", app.Run("tap checkbox"));
            app.Run("tap checkbox");
            app.Run("type Enter manual item Te");
            Assert.Contains("Please choose or create a shopping list first.", app.Run("tap Submit"));
            app.Run("answer OK");
            LogIn(app, "anna@example.fo");
            Assert.Contains("[x] checkbox", app.Run("tap checkbox"));
            Assert.True(list.Items.Single(i => i.ProductId == 101).IsBought);
            app.Run("type Enter manual item Sápa");
            Assert.Contains("Sápa", app.Run("tap Submit"));
            Assert.Contains(list.Items, i => i.ProductId == null && i.ProductItemName == "Sápa");
            Assert.Contains("share " + app.ApiUrl + "/velverel/list/" + list.ShareGuid, app.Run("tap Share"));
            Assert.DoesNotContain("Milk 1 l", app.Run("tap Delete"));
            Assert.DoesNotContain(list.Items, i => i.ProductId == 101);

            app.Run("tap Delete list");
            Assert.Empty(ListsOf(app, "anna@example.fo"));
            var lists = app.Run("back");
            Assert.Contains("# EditShoppingListsPage", lists);
            Assert.DoesNotContain("Vikuinnkeyp", lists);

            // Logged out, the lists are a guest's again: a new one is kept on the phone.
            app.Run("tap h_profile.svg");
            app.Run("tap Rita út");
            app.Run("tap Tilboð");
            app.Run("tap Add shopping list");
            app.Run("type Enter name here Heim");
            app.Run("tap Save");
            Assert.Contains("Heim", File.ReadAllText(Path.Combine(app.DataFolder, "guestLists.txt")));
        }

        [Fact]
        public async Task AListNeedsAName_AProductNeedsAListAndGoesOnItOnce_AnOwnItemNeedsAName()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");
            app.Run("tap Tilboð");
            app.Run("tap Search products");

            var refused = app.Run("tap +");
            Assert.Contains("Please choose or create a shopping list first.", refused);
            app.Run("answer OK");

            app.Run("tap Add shopping list");
            Assert.Contains("Please give the list a name.", app.Run("tap Save"));
            app.Run("answer OK");
            app.Run("type Enter name here Vikuinnkeyp");
            app.Run("tap Save");

            Assert.Contains("(1)", app.Run("tap +"));
            Assert.Contains("(1)", app.Run("tap +"));
            var stored = File.ReadAllText(Path.Combine(app.DataFolder, "guestLists.txt"));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(stored, "\"ProductId\":108"));

            app.Run("tap (1)");
            Assert.Contains("Please enter the item name.", app.Run("tap Submit"));
            // The list deleted, the page shows none of its rows: nothing to add an item to.
            app.Run("answer OK");
            Assert.DoesNotContain("[Submit]", app.Run("tap Delete list"));
        }
    }
}
