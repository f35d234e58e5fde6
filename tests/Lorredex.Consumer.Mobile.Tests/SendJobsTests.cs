using System.IO;
using System.Linq;
using System.Threading.Tasks;
using LorredexApi;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// The sending jobs: find prices, book a send &amp; receive order and buy postage.
    /// </summary>
    public class SendJobsTests
    {
        private static string Do(AppFixture app, params string[] commands)
        {
            string screen = null;
            foreach (var command in commands)
                screen = app.Run(command);
            return screen;
        }

        private static Store StoreOf(AppFixture app) => app.Api.Services.GetRequiredService<Store>();

        [Fact]
        public async Task FindPricesShowsThePricedOptionsAndOrderOnlineAsksForALogin()
        {
            using var app = await AppFixture.StartAsync();
            var screen = Do(app, "answer Agree", "tap Senda", "tap Find prices",
                "tap Select country", "tap Føroyar", "tap Select country", "tap Danmark",
                "tap Select weight", "tap 2.0 kg", "tap Vís prísir");
            Assert.Contains("Frá\n[Føroyar]\nTil\n[Danmark]", screen);

            // Faroe Islands to Denmark (the Nordic group), 2 kg: each option's name and price from the price matrix.
            Assert.Contains("Bræv\n95.00 Kr.", screen);
            Assert.Contains("Pakki\n180.00 Kr.", screen);
            Assert.Contains("Skundsending\n390.00 Kr.", screen);
            Assert.Contains("Sporing", screen);

            // A letter of a chosen size lists that size's letter price alone.
            screen = Do(app, "tap Letter", "tap Select size", "tap Maxi bræv", "tap Vís prísir");
            Assert.Contains("Maxi bræv\n95.00 Kr.", screen);
            Assert.DoesNotContain("Pakki", screen);

            Assert.Contains("# LoginPage", app.Run("tap Order online"));
        }

        /// <summary>
        /// Logs Anna in from the send popup and fills the addresses step, from a typed-in domestic
        /// address to her account address: the specification step shows.
        /// </summary>
        private static string ToSpecification(AppFixture app, string consent = "Agree")
        {
            var screen = Do(app, "answer " + consent, "tap Senda", "tap Send & receive",
                "type Teldupostur anna@example.fo", "type Loyniorð Test1234!", "tap Rita inn",
                "tap New or from address book", "tap Account address #2",
                "type Fornavn Jens", "type Eftirnavn Olsen",
                "tap Select country", "tap Týskland", "type Postnummar 20457", "type Town / city Hamburg", "tap Faroe islands",
                "type Street and house number Bakkavegur 3", "type Phone number 298222222", "type name@example.com jens@example.fo");
            // The typed-in address has no save or delete button of its own: nothing would answer them.
            Assert.DoesNotContain("[Goym]", screen);
            // A Faroese address takes its postcode from the list, which has none chosen for the German one.
            Assert.Contains("Postnummar\n[Postnummar]", screen);
            Assert.Contains("Some fields are missing or not valid.", app.Run("tap Proceed"));
            Do(app, "answer OK", "tap Postnummar", "tap 700 Klaksvík | Klaksvík");
            return app.Run("tap Proceed");
        }

        /// <summary>
        /// Books a 300 g domestic parcel from a typed-in address to Anna's account address, up to the
        /// payment page.
        /// </summary>
        private static (string screen, string reference) BookParcel(AppFixture app)
        {
            ToSpecification(app);
            var screen = Do(app, "tap g", "type 0 300", "type 0 #2 30", "type 0 #3 20", "type 0 #4 10", "tap Proceed",
                "tap Order online #2");
            Assert.Contains("Jens Olsen\nBakkavegur 3\n700 Klaksvík, Føroyar\n298222222", screen);
            Assert.Contains("Total 75.00 Kr.", screen);
            Assert.Contains("L30cm W20cm H10cm\nVolume: 0.006m³", screen);
            Assert.Contains("[Service instructions]\n[Key terms]", screen);

            // The terms must be agreed to before the order is booked.
            Assert.Contains("Please accept the terms and conditions.", app.Run("tap Proceed"));
            screen = Do(app, "answer OK", "tap AgreeToTerms", "tap Proceed");

            var order = Assert.Single(StoreOf(app).SrOrders).Order;
            Assert.Equal("Jens", order.FromFirstName);
            Assert.Equal("700", order.FromPostcode);
            Assert.Contains("/payment/page?serviceType=6&orderId=" + order.OrderReference, screen);
            return (screen, order.OrderReference);
        }

        // A parcel's measure button opens the AR page; the size the camera measures (width, depth, height
        // in centimetres) comes back into the parcel's length, width and height.
        [Fact]
        public async Task AParcelMeasuredByTheArCameraGetsItsSizeInCentimetres()
        {
            using var app = await AppFixture.StartAsync();
            Assert.Contains("2. Specification", ToSpecification(app, "Disagree"));
            Assert.Contains("# AugmentedRealityPage", app.Run("tap Measure"));

            var screen = app.Run("measure 42.4 60 30");
            Assert.Contains("# SendReceivePage", screen);
            Assert.Contains("Length*\n<0: 60>\n[cm]\nWidth*\n<0: 42>\n[cm]\nHeight*\n<0: 30>", screen);

            // A size not known needs its volume.
            Assert.Contains("Some fields are missing or not valid.", Do(app, "type 0 2", "tap Don't know", "tap Proceed"));

            // With the service out of reach, Proceed leaves the form usable.
            await app.Api.StopAsync();
            var offline = Do(app, "answer OK", "type entry #2 0.05", "tap Proceed");
            Assert.DoesNotContain("crash", offline);
            Assert.DoesNotContain("(busy)", offline);
            Assert.Contains("Volume\n<entry: 0.05>", offline);
            // Send & receive opens again without its default sizes (no usage data is sent).
            offline = Do(app, "back", "back", "tap Send & receive");
            Assert.DoesNotContain("crash", offline);
            Assert.Contains("# SendReceivePage", offline);
        }

        [Fact]
        public async Task ASendAndReceiveOrderIsBookedAndConfirmedOncePaid()
        {
            using var app = await AppFixture.StartAsync();
            var (_, reference) = BookParcel(app);
            var payable = StoreOf(app).Payable(6, reference);
            Assert.False(payable.IsPaid);
            Assert.Equal(75m, payable.Amount);

            await app.MarkPaid(6, reference);

            // The app polls the order; once paid it shows the sent stage with the order's postage code.
            var screen = app.WaitFor("Postage code 1");
            Assert.Contains(reference, screen);
            Assert.DoesNotContain("/payment/page", screen);
            var codes = Assert.Single(StoreOf(app).SrOrders).Codes;
            Assert.Contains(Assert.Single(codes).Code, screen);
        }

        [Fact]
        public async Task ACancelledPaymentLeavesTheOrderUnpaidAndSaysThePaymentFailed()
        {
            using var app = await AppFixture.StartAsync();
            var (_, reference) = BookParcel(app);

            // The payment page's cancel link: the app hides the page, and the page it loads tells the
            // payment site that the attempt ended.
            Assert.DoesNotContain("/payment/page", app.Run("tap Cancel"));

            app.WaitFor("Payment failed: " + reference);
            Assert.DoesNotContain("# SendReceivePage", app.Run("answer OK"));
            // Still unpaid, and the app has reset the failed attempt so the order can be paid later.
            var payable = StoreOf(app).Payable(6, reference);
            Assert.False(payable.IsPaid);
            Assert.False(payable.Attempted);

            // From My orders the unpaid order opens where it was left: its typed-in sender, and its weight in grams.
            var screen = Do(app, "tap h_profile.svg", "tap My orders", "tap View");
            Assert.Contains("<Fornavn: Jens>", screen);
            Assert.Contains("<0: 300>\n[kg]\n[g] (selected)", app.Run("tap Proceed"));
        }

        [Fact]
        public async Task AnOrderAbroadFromFindPricesKeepsItsCountriesAndNeedsItsOrderDetails()
        {
            using var app = await AppFixture.StartAsync();
            Do(app, "answer Agree", "tap Senda", "tap Find prices", "tap Select country", "tap Føroyar", "tap Select country", "tap Danmark",
                "tap Select weight", "tap 2.0 kg", "tap Vís prísir", "tap Order online #2",
                "type Teldupostur anna@example.fo", "type Loyniorð Test1234!", "tap Rita inn",
                "tap Account address", "type Fornavn Mette", "type Eftirnavn Hansen", "type Street and house number Nørregade 5",
                "type Postnummar 1165", "type Town / city København", "type Phone number 12345678",
                "type name@example.com mette@example.dk", "tap Proceed");

            // Abroad the declared value is asked for too; the weight and size came from find prices.
            // Sea freight goes by volume: 60 x 40 x 40 cm is 0.096 m³.
            Assert.Contains("Skipsfrakt\n407.88 Kr.", Do(app, "type 0 #5 500", "tap Proceed"));
            var screen = app.Run("tap Order online #2");
            Assert.Contains("3. Order details", screen);
            Assert.DoesNotContain("[+]", screen);

            // Collection must be answered, and the invoice uploaded or promised for later.
            Assert.Contains("Some fields are missing or not valid.", app.Run("tap Proceed"));
            screen = Do(app, "answer OK", "tap Ja", "tap UploadLater", "tap Proceed");
            Assert.Contains("Mette Hansen\nNørregade 5\n1165 København, Danmark", screen);
            Assert.Contains("Total 180.00 Kr.", screen);

            Do(app, "tap AgreeToTerms", "tap Proceed");
            var order = Assert.Single(StoreOf(app).SrOrders).Order;
            Assert.Equal("DK", order.ToCountryCode);
            Assert.Equal(500m, order.ValueOfGoods);

            Assert.DoesNotContain("# SendReceivePage", app.Run("back"));
            await AttemptEndsLater(app, 6, order.OrderReference);
        }

        /// <summary>
        /// Logs Anna in and orders a 2 kg parcel worth 500 from a typed-in sender abroad to her account
        /// address, up to the order details; returns the specification and the order details screens.
        /// </summary>
        private static (string specification, string orderDetails) ParcelFromAbroad(AppFixture app, string name, string country, string street, string postcode, string town)
        {
            var specification = Do(app, "answer Agree", "tap Senda", "tap Send & receive",
                "type Teldupostur anna@example.fo", "type Loyniorð Test1234!", "tap Rita inn",
                "tap New or from address book", "tap Account address #2", "type Fornavn " + name, "type Eftirnavn Berg",
                "tap Select country", "tap " + country, "type Street and house number " + street, "type Postnummar " + postcode,
                "type Town / city " + town, "type Phone number 12345678", "type name@example.com berg@example.se", "tap Proceed");
            return (specification, Do(app, "type 0 2", "type 0 #2 30", "type 0 #3 20", "type 0 #4 10", "type 0 #5 500", "tap Proceed", "tap Order online #2"));
        }

        [Fact]
        public async Task AParcelFromAbroadTakesItsCustomsItemsToTheOrderAndItsCN22()
        {
            using var app = await AppFixture.StartAsync();
            var screen = ParcelFromAbroad(app, "Lars", "Svøríki", "Storgatan 1", "11122", "Stockholm").specification;
            Assert.Contains("Your reference\n<Your reference: >", screen);

            // Into the islands from abroad, the items are declared: description, quantity, net weight (2 kg
            // from the specification), value, origin and HS number, each beside its caption. A second item
            // starts in grams; its unit is switched to kilograms.
            screen = Do(app, "tap Ja", "type Describe the goods Books", "tap Gáva", "type Description Books", "type 0 3",
                "type 0 #3 500", "tap Country of origin #2", "tap Svøríki", "type HS tariff number 4901",
                "tap +", "type Description #2 Maps", "type 0 #4 2", "type 0 #5 1.5", "tap kg #2", "type 0 #6 100", "tap UploadLater");
            Assert.Contains("Description\n<Description: Books>\nQuantity\n<0: 3>\nNet weight\n<0: 2>", screen);
            Assert.Contains("Country of origin\n[Svøríki]\nHS tariff number\n<HS tariff number: 4901>", screen);
            Assert.Contains("Tilsamans 180.00 Kr.", screen);
            // The basket shows what the order details asked for.
            screen = app.Run("tap Proceed");
            Assert.Contains("Goods: Books\nShipment type: Gáva", screen);
            Assert.Contains("[Customs FAQ]", screen);
            Do(app, "tap AgreeToTerms", "tap Proceed");
            var order = Assert.Single(StoreOf(app).SrOrders).Order;
            Assert.Equal(2, order.CustomsItemTypes.Count);
            var item = order.CustomsItemTypes[0];
            Assert.Equal(("Books", 3, 2m, 500m, "SE", "4901"), (item.Description, item.Quantity, item.NetWeight, item.Value, item.CountryOfOrigin, item.HsTariffNo));
            Assert.Equal(("Maps", 2, 1.5m, 100m), (order.CustomsItemTypes[1].Description, order.CustomsItemTypes[1].Quantity, order.CustomsItemTypes[1].NetWeight, order.CustomsItemTypes[1].Value));
            // Managed customs clearance is offered here too, but not chosen: the order keeps its price.
            Assert.Equal(180m, order.TotalCost);

            await app.MarkPaid(6, order.OrderReference);
            app.WaitFor("[Download CN22]");
            Assert.Contains("# PDFViewerPage", app.Run("tap Download CN22"));
            var cn22 = File.ReadAllText(Directory.GetFiles(Path.Combine(app.DataFolder, "Download"), "CN22_*.pdf").Single());
            Assert.Contains("3 x Books  2.0 kg  value 500.0  HS 4901  origin SE", cn22);
        }

        [Fact]
        public async Task AParcelFromDenmarkTakesManagedCustomsClearanceIntoItsTotal()
        {
            using var app = await AppFixture.StartAsync();
            var screen = ParcelFromAbroad(app, "Mette", "Danmark", "Nørregade 5", "1165", "København").orderDetails;
            Assert.Contains("Tilsamans 180.00 Kr.", screen);

            // The clearance is offered by its text; ticking it adds its cost to the total, and the basket shows it.
            Assert.Contains("Tilsamans 230.00 Kr.", app.Run("tap Use managed customs clearance kr. 50.00"));
            screen = Do(app, "tap Ja", "type Describe the goods Books", "tap UploadLater", "tap Proceed");
            Assert.Contains("Managed customs clearance: kr. 50.00\nTotal 230.00 Kr.", screen);

            // Paid, the order is filed, shown and receipted with the clearance.
            Do(app, "tap AgreeToTerms", "tap Proceed");
            var reference = Assert.Single(StoreOf(app).SrOrders).Order.OrderReference;
            await app.MarkPaid(6, reference);
            app.WaitFor("[Download CN22]");
            Assert.Contains("Tilsamans: kr. 230.00", Do(app, "tap Go to my orders", "tap View"));
            app.Run("tap Download receipt");
            Assert.Contains("Amount: 230.00 DKK", File.ReadAllText(Path.Combine(app.DataFolder, "Download", "Receipt_" + reference + ".pdf")));
        }

        [Fact]
        public async Task AGuestBuysPostageWithAValidEmailAndGetsItsPostageCodeOncePaid()
        {
            using var app = await AppFixture.StartAsync();
            var screen = Do(app, "answer Agree", "tap Frímerki", "tap Norðurlond", "tap Documents", "tap Weight #2", "tap 51-100g", "tap M",
                "tap Continue", "tap Continue as guest", "type Email gestur@", "tap Continue");

            // A guest needs a valid e-mail address for the postage codes.
            Assert.Contains("Please enter a valid e-mail address.", screen);
            screen = Do(app, "answer OK", "type Email gestur@example.fo", "tap Continue");
            Assert.Contains("Total 45.00 DKK", screen);
            // Each basket line shows its item and the contents chosen, and the reference typed on it goes with the order.
            Assert.Contains("Item 1\nFrom / to\nNorðurlond\nContents\nDocuments", screen);
            app.Run("type entry Gift-A");

            screen = app.Run("tap Continue");
            var order = Assert.Single(StoreOf(app).BpOrders);
            var reference = order.Order.OrderReference;
            Assert.Null(order.UserId);
            Assert.Equal("Gift-A", Assert.Single(order.Order.OrderDetail).CustomerReference);
            Assert.Contains("/payment/page?serviceType=5&orderId=" + reference, screen);
            Assert.DoesNotContain("[View order]", screen);
            var payable = StoreOf(app).Payable(5, reference);
            Assert.False(payable.IsPaid);
            Assert.Equal("gestur@example.fo", payable.Email);

            await app.MarkPaid(5, reference);

            screen = app.WaitFor("Postage code 1");
            Assert.Contains(reference, screen);
            Assert.DoesNotContain("/payment/page", screen);
            Assert.Contains("Max weight 100.0g", screen);
            Assert.Contains("[FAQ]\n[View order]", screen);
        }

        [Fact]
        public async Task AGuestBuyingPostageForGoodsAbroadGivesTheirEmailOnTheAddressesStep()
        {
            using var app = await AppFixture.StartAsync();
            // Two documents in the basket first, then back: goods abroad are one item, paid once.
            Do(app, "answer Agree", "tap Frímerki", "tap Norðurlond", "tap Documents", "tap Weight #2", "tap 51-100g", "tap M",
                "tap Continue", "tap Continue as guest", "type Email gestur@example.fo", "tap Continue");
            Assert.Contains("Total 90.00 DKK", app.Run("tap +"));
            var screen = Do(app, "back", "tap Goods", "tap Continue", "tap Continue as guest", "type Email gestur@example.fo",
                "type Fornavn Jógvan", "type Eftirnavn Poulsen", "type Street and house number Tróndargøta 5", "tap Postnummar", "tap 100 Tórshavn",
                "type Phone number 222222", "tap h_profile.svg", "tap Rita inn", "back");
            // A guest who opens the login and comes back keeps the sender typed in.
            Assert.Contains("<Fornavn: Jógvan>", screen);
            screen = Do(app, "type Fornavn #2 Mette", "type Eftirnavn #2 Hansen", "tap Select country", "tap Danmark",
                "type Street and house number #2 Nørregade 5", "type Postnummar 1165", "type Town / city #2 København", "type Phone number #2 12345678",
                "tap Continue", "type 0 #3 120", "tap +", "type 0 #5 40", "type 0 #6 60");
            // The rows' net weight and value so far, in the unit of the rows; they follow a deleted row and Clear all.
            Assert.Contains("Weight: 140 g\nTilsamans kr. 180.00", screen);
            Assert.Contains("Weight: 100 g\nTilsamans kr. 120.00", app.Run("tap Delete"));
            Do(app, "tap Annað", "type Other type of shipment Books and toys");
            Assert.Contains("Weight: 0 g\nTilsamans kr. 0.00", app.Run("tap Clear all"));
            screen = Do(app, "tap Gáva", "type Description Books", "type 0 1", "type 0 #2 100", "type 0 #3 50", "tap Country of origin #2", "tap Danmark");
            Assert.Contains("Weight: 100 g\nTilsamans kr. 50.00", screen);
            screen = app.Run("tap Continue");

            // The postage codes go to the e-mail the guest gave on the addresses step.
            var order = Assert.Single(StoreOf(app).BpOrders).Order;
            var reference = order.OrderReference;
            Assert.Contains("/payment/page?serviceType=5&orderId=" + reference + "&amount=45.0&", screen);
            Assert.Equal("gestur@example.fo", StoreOf(app).Payable(5, reference).Email);
            // The other type's text went with Clear all, so the gift carries none.
            Assert.Null(order.CustomsOtherDescription);

            // Left unpaid, the order is no longer watched: an attempt that ends later is not reported.
            Assert.DoesNotContain("# BuyPostagePage", app.Run("back"));
            await AttemptEndsLater(app, 5, reference);
        }

        /// <summary>
        /// The payment site hears that an attempt ended unpaid after the user left the payment page; a
        /// poll still running would say the payment failed and reset the attempt.
        /// </summary>
        private static async Task AttemptEndsLater(AppFixture app, int serviceTypeId, string reference)
        {
            using (var http = new System.Net.Http.HttpClient())
                await http.GetAsync($"{app.ApiUrl}/Payment/WebPaymentRedirected?serviceType={serviceTypeId}&orderId={reference}&responseCode=Cancel");
            await Task.Delay(6000);
            Assert.DoesNotContain("Payment failed", app.Run("show"));
            Assert.True(StoreOf(app).Payable(serviceTypeId, reference).Attempted);
        }
    
        [Fact]
        public async Task AGuestWhoLogsInMidwayPaysAsThemself()
        {
            using var app = await AppFixture.StartAsync();
            Do(app, "answer Agree", "tap Frímerki", "tap Norðurlond", "tap Goods", "tap Weight #2", "tap 51-100g", "tap M",
                "tap Continue", "tap Continue as guest", "type Email gestur@", "tap h_profile.svg", "tap Rita inn",
                "type Teldupostur anna@example.fo", "type Loyniorð Test1234!", "tap Rita inn");

            // Logged in, the guest e-mail is neither asked for nor sent with the payment.
            var screen = Do(app, "type Fornavn Mette", "type Eftirnavn Hansen", "tap Select country", "tap Danmark",
                "type Street and house number Nørregade 5", "type Postnummar 1165", "type Town / city København", "type Phone number 12345678",
                "tap Continue", "tap Gáva", "type Description Books", "type 0 1", "type 0 #3 50", "tap Country of origin #2", "tap Danmark", "tap Continue");
            var order = Assert.Single(StoreOf(app).BpOrders);
            Assert.Contains("/payment/page?serviceType=5&orderId=" + order.Order.OrderReference, screen);
            Assert.NotNull(order.UserId);
            Assert.Null(StoreOf(app).Payable(5, order.Order.OrderReference).Email);
        }
    }
}
