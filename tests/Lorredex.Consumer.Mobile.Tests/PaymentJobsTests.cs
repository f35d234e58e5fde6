/*
 * Drives the app through the phone host's text commands against the in-process API replacement,
 * and checks both the printed screen and the API's Store behind it. Each test starts its own
 * AppFixture, either as a guest who only agrees to usage logging or through StartLoggedIn, which
 * logs in on the login screen and ends on the profile screen. Helpers log in straight against the
 * API to make orders the way the app's screens would. MarkPaid flips a payable to paid, and
 * screens that wait on a timer pick that up through WaitFor. Files the app is to pick are written
 * in the data folder's parent and handed to the host with its file command before the tap that
 * opens the picker.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using LorredexApi;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// Paying invoices and customs, customs declarations, orders, waybills, payments and statements,
    /// done through the phone host against the API replacement. Nothing is paid unless a test marks
    /// it paid through the API's test-only endpoint.
    /// </summary>
    public class PaymentJobsTests
    {
        /// <summary>
        /// Resolves the Store from the API's service container. Tests read it to check what the app
        /// sent, and set fields on its records before opening the screens that read them.
        /// </summary>
        private static Store StoreOf(AppFixture app) => app.Api.Services.GetRequiredService<Store>();

        /// <summary>
        /// A paid send &amp; receive order of the user's, a parcel in the islands or by sea to Denmark,
        /// made through the API as the send &amp; receive screens make it; returns its reference.
        /// </summary>
        private static async Task<string> PaidOrder(AppFixture app, string email, bool toDenmark = false)
        {
            // The order is made for a private user (business false). Service type 6 is the one the
            // payment page carries for these orders, as the business test's payment URL shows.
            var reference = await UnpaidOrder(app, email, false, toDenmark);
            await app.MarkPaid(6, reference);
            return reference;
        }

        /// <summary>
        /// A client of the API logged in as the user, as the app logs in.
        /// </summary>
        private static async Task<HttpClient> LoggedIn(AppFixture app, string email, bool business)
        {
            // The caller owns the returned client and must dispose it. Login uses the same
            // password StartLoggedIn types, and business picks user type 1 instead of 0.
            var http = new HttpClient();
            var login = await http.PostAsync(app.ApiUrl + "/api/Authentication/m_login",
                Json(new { Input = new { Username = email, Password = "Test1234!", UserTypeId = business ? 1 : 0 } }));
            // A reply without a Token gives null here, and ToString then throws, so a test stops
            // before it makes anything.
            var token = JObject.Parse(await login.Content.ReadAsStringAsync())["Token"].ToString();
            http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", token);
            return http;
        }

        /// <summary>
        /// Makes one order of a single 30 x 20 x 10 cm parcel of 2 kg with a total of 60. The
        /// volume 0.006 is that parcel in cubic metres: 0.3 x 0.2 x 0.1 = 0.006. toDenmark switches
        /// product type 1 to 6 and the Faroese address to a Danish one.
        /// </summary>
        private static async Task<string> UnpaidOrder(AppFixture app, string email, bool business, bool toDenmark = false)
        {
            using var http = await LoggedIn(app, email, business);
            var created = await http.PostAsync(app.ApiUrl + "/api/SendReceiveOrder/m_createorder", Json(new
            {
                Input = new
                {
                    ProductTypeId = toDenmark ? 6 : 1, FromFirstName = "Anna", FromLastName = "Joensen", FromCountryCode = "FO", ToFirstName = "Óli", ToLastName = "Hansen",
                    ToCountryCode = toDenmark ? "DK" : "FO", ToPostcode = toDenmark ? "9850" : "700", ToTownCity = toDenmark ? "Hirtshals" : "Klaksvík",
                    Parcels = new[] { new { Length = 30, Width = 20, Height = 10 } }, Volume = 0.006,
                    ToAddressLine1 = "Bryggjubakki 1", Weight = 2, TotalCost = 60, IsDirectBooking = true
                }
            }));
            // The reply body is a JSON string holding the new order's reference. It is
            // deserialized rather than read raw, which would keep its quotes.
            return JsonConvert.DeserializeObject<string>(await created.Content.ReadAsStringAsync());
        }

        /// <summary>
        /// Newtonsoft's default settings keep the anonymous types' property casing (Input, Username
        /// and so on) in the body.
        /// </summary>
        private static StringContent Json(object body) => new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json");

        /// <summary>
        /// Logs in through the app's own login screen and taps Vinnulív first for a business user.
        /// It then taps the profile icon, where the later taps on My orders, Payments &amp;
        /// receipts, Waybills and Account statement begin.
        /// </summary>
        private static async Task<AppFixture> StartLoggedIn(string email, bool business = false)
        {
            var app = await AppFixture.StartAsync();
            try
            {
                app.Run("answer Agree");
                app.Run("tap Rita inn");
                if (business)
                    app.Run("tap Vinnulív");
                app.Run("type Teldupostur " + email);
                app.Run("type Loyniorð Test1234!");
                // Login must land on HomePage. If it doesn't, this assert throws and the catch
                // below disposes the fixture.
                Assert.Contains("# HomePage", app.Run("tap Rita inn"));
                app.Run("tap h_profile.svg");
                return app;
            }
            catch
            {
                // The fixture is not yet held by a caller's using, so a failed start is disposed
                // here. That stops the API and the phone before the exception goes on.
                app.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Fills the first step of a pay screen opened from the Gjalda footer and returns the
        /// screen after Continue. That screen holds the details, or an alert when the number and
        /// code don't match.
        /// </summary>
        private static string OpenPayScreen(AppFixture app, string which, string number, string code)
        {
            app.Run("tap Gjalda");
            app.Run("tap " + which);
            app.Run("type Invoice number " + number);
            app.Run("type Payment code " + code);
            return app.Run("tap Continue");
        }

        [Fact]
        public async Task PayInvoiceShowsTheOutstandingAmountAndCompletesOncePaid()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");

            var details = OpenPayScreen(app, "Pay invoice", "INV-70002", "Q1W2E3");
            Assert.Contains("Anna Joensen", details);
            Assert.Contains("Outstanding: kr. 100.00", details);

            app.Run("type Teldupostur anna@example.fo");
            var payment = app.Run("tap Continue");
            // Service type 8 and the invoice number reach the payment page through its query
            // string.
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=8&orderId=INV-70002", payment);
            // The payment page alone is on screen: no Clear or Continue that could skip it.
            Assert.DoesNotContain("[Clear]", payment);
            Assert.DoesNotContain("[Continue]", payment);
            // Opening the payment page stores the email typed after the details on the payable,
            // but it stays unpaid until MarkPaid.
            var payable = StoreOf(app).Payable(8, "INV-70002");
            Assert.Equal("anna@example.fo", payable.Email);
            Assert.False(payable.IsPaid);

            // The screen notices the payment on a timer, so WaitFor polls it rather than reading
            // it once. Once payment is complete, the web view is gone.
            await app.MarkPaid(8, "INV-70002");
            app.WaitFor("Payment complete");
            Assert.DoesNotContain("web ", app.Screen);
        }

        [Fact]
        public async Task PayCustomsDeclinedOnThePaymentPageAlertsAndLeavesItUnpaid()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");

            var details = OpenPayScreen(app, "Pay customs", "PO-2026-0501", "AB12CD");
            Assert.Contains("Pay customs", details);
            Assert.Contains("Outstanding: kr. 187.50", details);
            app.Run("type Teldupostur anna@example.fo");
            // The customs payable is keyed by the declaration's id, 501, not by its PO number.
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=3&orderId=501", app.Run("tap Continue"));

            // This payment-page button declines. The alert names the declaration, OK returns home,
            // and the payable is left neither paid nor marked as attempted.
            app.Run("tap Pay by card");
            var alert = app.WaitFor("# alert");
            Assert.Contains("PO-2026-0501", alert);
            Assert.Contains("# HomePage", app.Run("answer OK"));

            var payable = StoreOf(app).Payable(3, "501");
            Assert.False(payable.IsPaid);
            Assert.False(payable.Attempted);
        }
    
        [Fact]
        public async Task ACustomsDeclarationTakesItsMissingDocumentThenIsPaid()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            app.Run("tap Payments & receipts");
            Assert.Contains("# ViewCCSPage", app.Run("tap PO-2026-0502"));
            Assert.Contains("[Upload documents]", app.Run("tap Documents"));

            // The file lies in the data folder's parent, outside the app's own files, as a file
            // picked from elsewhere on the phone would.
            var file = Path.Combine(app.DataFolder, "..", "invoice-502.pdf");
            File.WriteAllText(file, "%PDF-1.4 invoice");
            // The path is handed to the host before the tap that opens the picker. Without it the
            // pick is cancelled.
            app.Run("file " + file);
            app.Run("tap Upload documents");
            // An alert may or may not follow the upload. It is answered when present so that
            // WaitFor can see the document's button.
            if (app.Screen.Contains("# alert"))
                app.Run("answer OK");
            app.WaitFor("[invoice-502.pdf]");
            var store = StoreOf(app);
            // The upload is stored with the declaration as its owner, ccs:502, and the
            // declaration's missing-document flag is cleared.
            Assert.Contains(store.Documents, d => d.Owner == "ccs:502" && d.FileName == "invoice-502.pdf");
            Assert.False(store.Customs.Single(c => c.CCSId == 502).IsDocumentMissing);

            // Opened again, the declaration no longer asks for documents but for payment.
            app.Run("back");
            app.Run("tap PO-2026-0502");
            app.WaitFor("[Pay]");
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=3&orderId=502", app.Run("tap Pay"));

            // Cancelled on the payment page: the app says so, ends the attempt and goes back; the next Pay pays.
            app.Run("tap Cancel");
            Assert.Contains("Payment failed", app.WaitFor("# alert"));
            Assert.Contains("[Pay]", app.Run("answer OK"));
            // Cancel ends the attempt on the API side as well, which lets the second Pay start a
            // new attempt and then be paid.
            Assert.False(store.Payable(3, "502").Attempted);
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=3&orderId=502", app.Run("tap Pay"));
            await app.MarkPaid(3, "502");
            var confirmation = app.WaitFor("# CustomsPaymentConfirmationPage");
            Assert.Contains("PO-2026-0502", confirmation);
        }
    
        [Fact]
        public async Task MyOrdersOpensAPaidOrderWithItsReceipt()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            var reference = await PaidOrder(app, "anna@example.fo");
            // Its parcel is one that track & trace knows.
            StoreOf(app).SrOrders.Single(o => o.Order.OrderReference == reference).Order.Barcode = "123456789012";

            // The order was made through the API after login, so this list load is the first one
            // to show it.
            var orders = app.Run("tap My orders");
            Assert.Contains("# MyOrdersPage", orders);
            Assert.Contains(reference, orders);
            Assert.Contains("Nordic Books ApS", orders);
            // Clear filters goes back to the active orders, and its tab shows so.
            app.Run("tap Delivered");
            orders = app.Run("tap Clear filters");
            Assert.Contains("[Active] (selected)\n[Delivered]", orders);
            Assert.Contains(reference, orders);

            var detail = app.Run("tap View");
            Assert.Contains("# OrderDetailPage", detail);
            Assert.Contains(reference, detail);
            Assert.Contains("700 Klaksvík", detail);
            // A paid order shows its total, and the parcel's latest tracking event.
            Assert.Contains("Tilsamans: kr. 60.00", detail);
            Assert.Contains("Status: Delivered", detail);
            // The order's postage code shows on its card, with the parcel's size and the order's weight.
            var code = Assert.Single(StoreOf(app).SrOrders.Single(o => o.Order.OrderReference == reference).Codes).Code;
            Assert.Contains(code, detail);
            Assert.Contains("Max size\n30cm x 20cm x 10cm\nMax weight\n2kg", detail);
            // A small volume shows all its decimals.
            Assert.Contains("0.006m³", detail);

            var receipt = app.Run("tap Download receipt");
            Assert.Contains("# PDFViewerPage", receipt);
            // Receipts are saved in Download under the data folder as Receipt_ plus the reference,
            // and their text must begin as a PDF.
            var file = Path.Combine(app.DataFolder, "Download", "Receipt_" + reference + ".pdf");
            Assert.StartsWith("%PDF", File.ReadAllText(file));
            Assert.True(StoreOf(app).Payable(6, reference).IsPaid);
        }
    
        [Fact]
        public async Task AnOrdersMissingInvoiceIsUploadedFromItsDetail()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            var reference = await PaidOrder(app, "anna@example.fo", toDenmark: true);
            var order = StoreOf(app).SrOrders.Single(o => o.Order.OrderReference == reference).Order;
            var barcode = order.Barcode;
            // By sea freight (product type 2), with its shipment type filed: the customs part shows.
            (order.ProductTypeId, order.CustomsShipmentTypeId) = (2, 1);
            app.Run("tap My orders");
            Assert.Contains("Shipment type", app.Run("tap View"));

            var upload = app.Run("tap Upload missing documents");
            Assert.Contains("# UploadMissingDocumentsPage", upload);
            Assert.Contains(barcode, upload);
            var file = Path.Combine(app.DataFolder, "..", "invoice-" + reference + ".pdf");
            File.WriteAllText(file, "%PDF-1.4 invoice");
            app.Run("file " + file);
            // Add invoice takes the named file and lists its name on the page before the form is
            // sent.
            Assert.Contains("invoice-" + reference + ".pdf", app.Run("tap Add invoice"));
            app.Run("type Company name Grossist A/S");

            var done = app.Run("tap Proceed");
            Assert.Contains("Lorredex PO: " + barcode, done);
            Assert.DoesNotContain("[Proceed]", done);
            var store = StoreOf(app);
            // Exactly one stored upload key must end with the invoice's file name. That key is
            // then tried on the storage's plain address.
            var key = Assert.Single(store.FormUploads.Keys, k => k.EndsWith("invoice-" + reference + ".pdf"));
            // The invoice is stored private: the storage's address alone doesn't read it.
            using var http = new HttpClient();
            Assert.Equal(System.Net.HttpStatusCode.Forbidden, (await http.GetAsync(app.ApiUrl + "/forms-storage/" + key)).StatusCode);
            // One form submission holds both the order's barcode and the typed company name.
            var form = Assert.Single(store.FormSubmissions).ToString();
            Assert.Contains(barcode, form);
            Assert.Contains("Grossist A/S", form);
        }
    
        [Fact]
        public async Task AWaybillOpensWithItsDocument()
        {
            using var app = await StartLoggedIn("jonas@handil.fo", business: true);

            var list = app.Run("tap Waybills");
            Assert.Contains("# WaybillListPage", list);
            Assert.Contains("M-26-203", list);
            Assert.Contains("SF441010001FO", list);

            var detail = app.Run("tap View #2");
            Assert.Contains("# WaybillDetailPage", detail);
            Assert.Contains("Q-8812", detail);
            Assert.Contains("2.4m³", detail);

            Assert.Contains("# PDFViewerPage", app.Run("tap Waybill_44101.pdf"));
            var pdf = File.ReadAllText(Path.Combine(app.DataFolder, "Download", "Waybill_44101.pdf"));
            Assert.Contains("manifest M-26-118", pdf);
        }
    
        [Fact]
        public async Task PaymentsAndReceiptsFindsAPaidDeclarationAndOpensItsReceipt()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            // Declaration 501 is paid before the list loads, so the list shows it with its amount
            // and it opens a receipt.
            await app.MarkPaid(3, "501");
            var reference = await PaidOrder(app, "anna@example.fo");

            var list = app.Run("tap Payments & receipts");
            Assert.Contains("# PaymentsReceiptsPage", list);
            Assert.Contains("[PO-2026-0501 | Kr. 187.50 | 501 | 12/01/2026]", list);
            Assert.Contains("PO-2026-0502", list);

            // A paid send & receive order opens its receipt too.
            Assert.Contains("# PDFViewerPage", app.Run("tap " + reference));
            Assert.StartsWith("%PDF", File.ReadAllText(Path.Combine(app.DataFolder, "Download", "Receipt_" + reference + ".pdf")));
            app.Run("back");

            // The search text 0501 matches only the first declaration's PO number, so the second
            // drops out of the results.
            app.Run("type Invoice number or reference 0501");
            var found = app.Run("tap Leita");
            Assert.Contains("PO-2026-0501", found);
            Assert.DoesNotContain("PO-2026-0502", found);

            Assert.Contains("# PDFViewerPage", app.Run("tap PO-2026-0501"));
            var pdf = File.ReadAllText(Path.Combine(app.DataFolder, "Download", "Receipt_PO-2026-0501.pdf"));
            // The receipt text names its charge, and the payable stays paid after the receipt is
            // opened.
            Assert.Contains("Customs and VAT", pdf);
            Assert.True(StoreOf(app).Payable(3, "501").IsPaid);
        }

        [Fact]
        public async Task TheAccountStatementOfLastMonthOpensAsAPdf()
        {
            using var app = await StartLoggedIn("jonas@handil.fo", business: true);

            var page = app.Run("tap Account statement");
            Assert.Contains("# AccountStatementPage", page);
            // Gives the first day of last month. Going back (day - 1) days lands on the 1st, and
            // AddMonths(-1) then steps one month back. For example, from the 17th, 16 days back
            // gives the 1st, then the 1st of the previous month.
            var lastMonth = System.DateTime.Today.AddDays(1 - System.DateTime.Today.Day).AddMonths(-1);
            // Invariant culture keeps the slashes, which a local culture could replace with its
            // own date separator.
            Assert.Contains(lastMonth.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture), page);

            Assert.Contains("# PDFViewerPage", app.Run("tap Download"));
            // Saved under the account's name, less the "/" no file name can hold.
            var pdf = File.ReadAllText(Path.Combine(app.DataFolder, "Download", "Handil P_F.pdf"));
            Assert.Contains("Account K1001, Handil P/F", pdf);
            Assert.Contains("Period " + lastMonth.ToString("yyyy-MM-dd"), pdf);
        }
    
        [Fact]
        public async Task PayInvoiceStopsOnEmptyFieldsAnUnknownCodeAndAnInvoiceAlreadyPaid()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");
            app.Run("tap Gjalda");
            app.Run("tap Pay invoice");

            // Empty fields: nothing is asked and the step stays.
            var empty = app.Run("tap Continue");
            Assert.Contains("<Invoice number: >", empty);
            Assert.DoesNotContain("# alert", empty);

            app.Run("type Invoice number INV-70001");
            app.Run("type Payment code Q1W2E3");
            // INV-70001 with code Q1W2E3 fails, since that code pairs with INV-70002 in the first
            // test. OK then returns to the filled step.
            Assert.Contains("Invoice not found", app.Run("tap Continue"));
            Assert.Contains("<Invoice number: INV-70001>", app.Run("answer OK"));

            // Once INV-70001 is paid, the code X7Y8Z9 finds it, but with nothing outstanding.
            // After OK, no amount is shown.
            await app.MarkPaid(8, "INV-70001");
            app.Run("type Payment code X7Y8Z9");
            Assert.Contains("Nothing to pay", app.Run("tap Continue"));
            Assert.DoesNotContain("Outstanding", app.Run("answer OK"));
        }

        [Fact]
        public async Task ACustomsPaymentDeclinedOnThePaymentPageAlertsAndReturnsToTheDeclaration()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            app.Run("tap Payments & receipts");
            app.Run("tap PO-2026-0501");
            // This declaration needs no documents, so the ViewCCSPage's Pay goes straight to the
            // payment web view.
            Assert.Contains("# WebViewPage", app.Run("tap Pay"));

            app.Run("tap Pay by card");
            Assert.Contains("Payment failed", app.WaitFor("# alert"));
            var back = app.Run("answer OK");
            Assert.Contains("# ViewCCSPage", back);
            Assert.Contains("[Pay]", back);
            var payable = StoreOf(app).Payable(3, "501");
            Assert.False(payable.IsPaid);
            // The decline ends the attempt, so the declaration can be paid again from its Pay
            // button.
            Assert.False(payable.Attempted);
        }

        [Fact]
        public async Task AnAccountStatementWithoutAnAccountAsksForOne()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            app.Run("tap Account statement");
            // This private user has no account to choose, so Download stops with a prompt rather
            // than opening a PDF.
            Assert.Contains("Select an account", app.Run("tap Download"));
        }
    
        [Fact]
        public async Task AGuestUploadingMissingDocumentsMustGiveANameAndAddress()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");
            // A link into the app opens the upload page for a guest, who has no stored name or
            // address.
            Assert.Contains("# UploadMissingDocumentsPage", app.Run("link postaappin://urldata?feature=41"));

            // Without a number or an invoice, and then without a name and address, it stays.
            Assert.Contains("[Proceed]", app.Run("tap Proceed"));
            app.Run("type Lorredex PO RR123456789FO");
            var file = Path.Combine(app.DataFolder, "..", "guest-invoice.pdf");
            File.WriteAllText(file, "%PDF-1.4 invoice");
            app.Run("file " + file);
            app.Run("tap Add invoice");
            // Even with a number and an invoice, Proceed stays while the name and address are
            // empty, and no form reaches the API.
            Assert.Contains("[Proceed]", app.Run("tap Proceed"));
            Assert.Empty(StoreOf(app).FormSubmissions);

            app.Run("type Fornavn Sára");
            app.Run("type Eftirnavn Dam");
            app.Run("tap Faroe islands");
            app.Run("type Street and house number Heimavegur 2");
            // Picking postcode 100 fills its town, which the sent form then holds without it being
            // typed.
            app.Run("tap Postcode #2");
            app.Run("tap 100");
            var done = app.Run("tap Proceed");
            Assert.Contains("Lorredex PO: RR123456789FO", done);
            Assert.DoesNotContain("[Proceed]", done);
            var form = Assert.Single(StoreOf(app).FormSubmissions).ToString();
            Assert.Contains("Sára", form);
            Assert.Contains("Tórshavn", form);
        }
    
        [Fact]
        public async Task ABusinessUsersUnpaidOrderIsPaidFromItsDetail()
        {
            using var app = await StartLoggedIn("jonas@handil.fo", business: true);
            var reference = await UnpaidOrder(app, "jonas@handil.fo", true);
            // A parcel with postage codes (product type 10), as the app books one; the order holds its weight in kg.
            StoreOf(app).SrOrders.Single().Order.ProductTypeId = 10;
            app.Run("tap My orders");
            var detail = app.Run("tap View");
            // An unpaid order shows its total just above its Pay button.
            Assert.Contains("kr. 60.00\n[Pay]", detail);

            // The payment asks for the order's total.
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=6&orderId=" + reference + "&amount=60", app.Run("tap Pay"));
            await app.MarkPaid(6, reference);
            var confirmation = app.WaitFor("# SendReceivePaymentConfirmationPage");
            Assert.Contains("Lorredex ID: " + reference, confirmation);
            Assert.Contains("[Print label]", confirmation);
            // The confirmation shows the order's 2 kg weight with one decimal, filled in after the
            // page first shows.
            Assert.Contains("Max weight 2.0kg", app.WaitFor("Max weight"));
            Assert.True(StoreOf(app).Payable(6, reference).IsPaid);
        }

        [Fact]
        public async Task AnUnpaidPostageOrderOpensFromMyOrders()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            // Clear all empties a chosen destination and weight without a weight alert.
            foreach (var command in new[] { "tap Frímerki", "tap Norðurlond", "tap Documents", "tap Weight #2", "tap 51-100g" })
                app.Run(command);
            var cleared = app.Run("tap Clear all");
            Assert.DoesNotContain("Weight too high", cleared);
            Assert.DoesNotContain("51-100g", cleared);
            // The destination and weight are chosen again after the clear. The two Continues make
            // the postage order, and back leaves the flow.
            foreach (var command in new[] { "tap Føroyar", "tap Weight #2", "tap 51-100g", "tap M", "tap Continue", "tap Continue", "back" })
                app.Run(command);
            // Exactly one postage order exists after the flow, and its reference is what My orders
            // lists.
            var reference = Assert.Single(StoreOf(app).BpOrders).Order.OrderReference;
            app.Run("tap h_profile.svg");
            app.Run("tap My orders");

            var detail = app.Run("tap View");
            Assert.Contains("# OrderDetailPage", detail);
            Assert.Contains(reference, detail);
            Assert.Contains("kr. 24.00\n[Pay]", detail);
            // A postage order holds no weight, and with goods abroad no shipment type or origin: none shows.
            Assert.DoesNotContain("Vekt", detail);
            using var http = await LoggedIn(app, "anna@example.fo", false);
            // A second postage order is made through the API as the same user. It carries goods
            // abroad and has a shipment type filed.
            await http.PostAsync(app.ApiUrl + "/api/BuyPostage/m_upsert", Json(new { Input = new { IsGoodsInternational = true, FromCountryCode = "FO", ToCountryCode = "DE",
                CustomsShipmentTypeId = 1, OrderDetail = new[] { new { SizeCategoryText = "M", WeightText = "101-250g", Quantity = 1, UnitPrice = 75 } } } }));
            app.Run("back");
            // Leita reloads the list, so View now opens the order to Germany.
            app.Run("tap Leita");
            detail = app.Run("tap View");
            // The detail shows the destination country and its instructions button, but still no
            // weight or shipment type.
            Assert.Contains("Týskland\n[View instructions]", detail);
            Assert.DoesNotContain("Vekt", detail);
            Assert.DoesNotContain("Shipment type", detail);
        }
    }
}
