using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using LorredexApi;
using Microsoft.Extensions.DependencyInjection;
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
        private static Store StoreOf(AppFixture app) => app.Api.Services.GetRequiredService<Store>();

        private static async Task MarkPaid(AppFixture app, int serviceTypeId, string reference)
        {
            using var http = new HttpClient();
            var reply = await http.PostAsync($"{app.ApiUrl}/test/payments/{serviceTypeId}/{reference}/paid", null);
            reply.EnsureSuccessStatusCode();
        }

        /// <summary>
        /// The web view goes to a page of the payment site: the host shows it, the site serves it.
        /// </summary>
        private static async Task Browse(AppFixture app, string path)
        {
            app.Run("web " + app.ApiUrl + path);
            using var http = new HttpClient();
            (await http.GetAsync(app.ApiUrl + path)).EnsureSuccessStatusCode();
        }

        private static async Task<AppFixture> StartLoggedIn(string email)
        {
            var app = await AppFixture.StartAsync();
            app.Run("answer Agree");
            app.Run("tap Rita inn");
            app.Run("type Teldupostur " + email);
            app.Run("type Loyniorð Test1234!");
            Assert.Contains("# HomePage", app.Run("tap Rita inn #2"));
            app.Run("tap h_profile.svg");
            return app;
        }

        private static string OpenPayScreen(AppFixture app, string which, string number, string code)
        {
            app.Run("tap Gjalda");
            app.Run("tap " + which);
            app.Run("type Invoice number " + number);
            app.Run("type Payment code " + code);
            return app.Run("tap Continue");
        }

        [Fact]
        public async Task J15_PayInvoiceShowsTheOutstandingAmountAndCompletesOncePaid()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");

            var details = OpenPayScreen(app, "Pay invoice", "INV-70002", "Q1W2E3");
            Assert.Contains("Anna Joensen", details);
            Assert.Contains("Outstanding: kr. 100.00", details);

            app.Run("type Teldupostur anna@example.fo");
            var payment = app.Run("tap Continue");
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=8&orderId=INV-70002", payment);
            var payable = StoreOf(app).Payable(8, "INV-70002");
            Assert.Equal("anna@example.fo", payable.Email);
            Assert.False(payable.IsPaid);

            await MarkPaid(app, 8, "INV-70002");
            app.WaitFor("Payment complete");
            Assert.DoesNotContain("web ", app.Screen);
        }

        [Fact]
        public async Task J16_PayCustomsDeclinedOnThePaymentPageAlertsAndLeavesItUnpaid()
        {
            using var app = await AppFixture.StartAsync();
            app.Run("answer Agree");

            var details = OpenPayScreen(app, "Pay customs", "PO-2026-0501", "AB12CD");
            Assert.Contains("Pay customs", details);
            Assert.Contains("Outstanding: kr. 187.50", details);
            app.Run("type Teldupostur anna@example.fo");
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=3&orderId=501", app.Run("tap Continue"));

            await Browse(app, "/Payment/WebPaymentRedirected?serviceType=3&orderId=501&responseCode=Declined");
            var alert = app.WaitFor("# alert");
            Assert.Contains("PO-2026-0501", alert);
            Assert.Contains("# HomePage", app.Run("answer OK"));

            var payable = StoreOf(app).Payable(3, "501");
            Assert.False(payable.IsPaid);
            Assert.False(payable.Attempted);
        }
    
        [Fact]
        public async Task J17_ACustomsDeclarationTakesItsMissingDocumentThenIsPaid()
        {
            using var app = await StartLoggedIn("anna@example.fo");
            app.Run("tap Payments & receipts");
            Assert.Contains("# ViewCCSPage", app.Run("tap PO-2026-0502"));
            Assert.Contains("[Upload documents]", app.Run("tap Documents"));

            var file = System.IO.Path.Combine(app.DataFolder, "..", "invoice-502.pdf");
            System.IO.File.WriteAllText(file, "%PDF-1.4 invoice");
            app.Run("file " + file);
            app.Run("tap Upload documents");
            if (app.Screen.Contains("# alert"))
                app.Run("answer OK");
            app.WaitFor("[invoice-502.pdf]");
            var store = StoreOf(app);
            Assert.Contains(store.Documents, d => d.Owner == "ccs:502" && d.FileName == "invoice-502.pdf");
            Assert.False(store.Customs.Single(c => c.CCSId == 502).IsDocumentMissing);

            // Opened again, the declaration no longer asks for documents but for payment.
            app.Run("back");
            app.Run("tap PO-2026-0502");
            app.WaitFor("[Pay]");
            Assert.Contains("web " + app.ApiUrl + "/payment/page?serviceType=3&orderId=502", app.Run("tap Pay"));
            await MarkPaid(app, 3, "502");
            var confirmation = app.WaitFor("# CustomsPaymentConfirmationPage");
            Assert.Contains("PO-2026-0502", confirmation);
        }
    }
}
