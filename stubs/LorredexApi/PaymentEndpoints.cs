// Stand-in for the Lorredex back end's payments and customs declarations, and for the payment
// site (DibsUrl). It is a billing stand-in: the payment page takes no payment, so every payment
// stays unpaid; cancelling or trying to pay marks the attempt, which the app's polling reads as a
// failed payment. Only a test's own call to POST /test/payments/{serviceTypeId}/{reference}/paid
// marks a payment paid.
using Lorredex.Consumer.Mobile.Model.Customs;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Model.Platform;
using System.Globalization;
using System.Net;

namespace LorredexApi
{
    /// <summary>
    /// Registers payment, customs and payment-page routes over the shared Store. A payment is a
    /// Payable found by service type and reference: 3 for a customs submission keyed by its CCSId,
    /// 8 for a seeded invoice keyed by its number, and 5 and 6 for the order types. OwnCustoms
    /// gives a submission only when both its id and the caller's email match, the email compared
    /// case-insensitively. Its documents are StoredDoc entries whose Owner is "ccs:" plus that id,
    /// and m_DownloadDoc parses the id back out to check ownership. The payment flow runs from
    /// WebPay, which returns a page URL carrying service type and reference, to /payment/page,
    /// whose links lead to WebPaymentRedirected. That route sets Attempted on an unpaid Payable,
    /// which GetReceipt then reports as Failed. Handlers mapped directly with MapGet and MapPost
    /// lock the Store before using it, and only the test route calls MarkPaid.
    /// </summary>
    public static class PaymentEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/Payment/m_PaymentInfo", Auth.Optional, c =>
            {
                var r = c.Input<PaymentInfoRequest>();
                if (r == null) return Api.Bad();
                if (r.PaymentType == 7)
                {
                    var ccs = c.Store.Customs.FirstOrDefault(x => string.Equals(x.WisePONumber, r.InvoiceOrPONumber?.Trim(), StringComparison.OrdinalIgnoreCase) && x.ReferenceCode == r.ReferenceCode?.Trim());
                    if (ccs == null) return Api.NotFound();
                    var p = c.Store.Payable(3, ccs.CCSId.ToString());
                    return new PaymentInfo
                    {
                        CustomerName = ccs.ReceiverName,
                        InvoiceNumber = ccs.WisePONumber,
                        InvoiceDate = DateTime.Parse(ccs.CreateDateTime, CultureInfo.InvariantCulture),
                        TotalAmountIncVAT = p.Amount,
                        VATAmount = ccs.InvoiceLines.Sum(l => l.GrossAmount.GetValueOrDefault() - l.NetAmount.GetValueOrDefault()),
                        TotalAmountExcVAT = ccs.InvoiceLines.Sum(l => l.NetAmount.GetValueOrDefault()),
                        OutstandingAmount = p.IsPaid ? 0 : p.Amount
                    };
                }
                var inv = c.Store.Data.Invoices.FirstOrDefault(x => string.Equals(x.InvoiceNumber, r.InvoiceOrPONumber?.Trim(), StringComparison.OrdinalIgnoreCase) && x.ReferenceCode == r.ReferenceCode?.Trim());
                if (inv == null || r.PaymentType != 8) return Api.NotFound();
                var payable = c.Store.Payable(8, inv.InvoiceNumber);
                return new PaymentInfo
                {
                    CustomerNumber = inv.CustomerNumber,
                    CustomerName = inv.CustomerName,
                    InvoiceNumber = inv.InvoiceNumber,
                    InvoiceDate = inv.InvoiceDate,
                    TotalAmountExcVAT = inv.TotalAmountExcVAT,
                    VATAmount = inv.VATAmount,
                    TotalAmountIncVAT = inv.TotalAmountIncVAT,
                    OutstandingAmount = payable.IsPaid ? 0 : payable.Amount
                };
            });

            // Sent bare (no envelope): records whether a payment was attempted.
            app.On("PUT", "/api/Payment/", Auth.Optional, c =>
            {
                var u = c.Bare<DIBSPaymentStatusUpdate>();
                var p = u == null ? null : c.Store.Payable(u.ServiceTypeId, u.OrderReference);
                if (p == null) return Api.NotFound();
                if (!p.IsPaid) p.Attempted = u.IsAttemptedPayment;
                return Results.Ok();
            });

            app.On("GET", "/api/payment/{serviceTypeId:int}/{reference}/GetReceipt", Auth.Optional, c =>
            {
                int type = int.Parse(c.Route("serviceTypeId"));
                var p = c.Store.Payable(type, c.Route("reference"));
                if (p == null || p.UserId != null && p.UserId != c.User?.Id && type != 8) return Api.NotFound();
                return new PaymentRequest
                {
                    PaymentRequestHeader = new PaymentRequestHeader
                    {
                        IsPaid = p.IsPaid,
                        IsPaidButUpdateFailed = false,
                        AttemptedPaymentYN = p.Attempted,
                        Status = p.IsPaid ? "Paid" : p.Attempted ? "Failed" : "Pending",
                        Currency = "DKK",
                        OrderNo = p.Reference,
                        InvoiceNo = p.Reference,
                        InvoiceDate = p.Created.ToString("yyyy-MM-dd"),
                        TotalAmount = p.Amount,
                        VATAmount = p.VAT,
                        TrackingCode = c.Store.SrOrders.FirstOrDefault(o => o.Order.OrderReference == p.Reference)?.Order.Barcode,
                        Email = p.Email,
                        CustomerName = p.Title,
                        DisplayTitle = p.Title,
                        PaymentMethod = p.IsPaid ? "Card" : null
                    },
                    Payments = p.IsPaid ? new List<ConsumerPaymentReturn>
                    {
                        new ConsumerPaymentReturn { ConsumerPaymentId = 1, Provider = "DIBS", Currency = "DKK", PaymentStatusId = 2, Status = "Paid", Amount = p.Amount, TransactionRef = p.TransactionRef, RequestDateTimeUTC = p.PaidAt?.ToUniversalTime().ToString("o") }
                    } : new List<ConsumerPaymentReturn>(),
                    PLUCodes = new List<PLUCodes>(),
                    InvoiceLines = new List<SendReceiveInvoiceLine>
                    {
                        new SendReceiveInvoiceLine { SequenceNo = 1, Description = p.Title, Quantity = 1, UnitPrice = p.Amount - p.VAT, NetAmount = p.Amount - p.VAT, GrossAmount = p.Amount }
                    }
                };
            });

            app.On("POST", "/api/User/paymentsandreceipts", Auth.Required, c =>
            {
                var f = c.Input<PaymentsReceiptsInput>() ?? new PaymentsReceiptsInput();
                var mine = c.Store.Payables.Where(p => p.UserId == c.User.Id
                    || p.ServiceTypeId == 3 && c.Store.Customs.Any(x => x.CCSId.ToString() == p.Reference && string.Equals(x.ReceiverEmail, c.User.Person.Email, StringComparison.OrdinalIgnoreCase)));
                return mine.Where(p => (f.FromDate == null || p.Created.Date >= f.FromDate.Value.Date) && (f.ToDate == null || p.Created.Date <= f.ToDate.Value.Date)
                        && (string.IsNullOrWhiteSpace(f.SearchPhrase) || (p.Reference + " " + p.Title).Contains(f.SearchPhrase.Trim(), StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(p => p.Created)
                    .Select(p => new PaymentAndReceiptItem
                    {
                        // The app opens a send & receive receipt under the domestic consignment type.
                        ServiceTypeId = (Lorredex.Consumer.Mobile.Model.Enum.ServiceType)(p.ServiceTypeId == 6 ? 11 : p.ServiceTypeId),
                        LorredexId = p.Reference,
                        InvoiceNo = p.ServiceTypeId == 3 ? c.Store.Customs.First(x => x.CCSId.ToString() == p.Reference).WisePONumber : p.Reference,
                        InvoiceDate = p.Created.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture),
                        Amount = p.Amount,
                        IsPaid = p.IsPaid
                    }).ToList();
            });

            app.On("POST", "/api/Customs/m_detail", Auth.Required, c =>
            {
                var ccs = OwnCustoms(c, c.Input<GetCCSSubmissionInput>()?.CCSId);
                if (ccs == null) return Api.NotFound();
                var reply = OrderEndpoints.Copy<CCSSubmission>(ccs);
                reply.DocumentList = c.Store.Documents.Where(d => d.Owner == "ccs:" + ccs.CCSId).Select(d => Doc(ccs, d)).ToList();
                return reply;
            });

            app.On("POST", "/api/Customs/m_invoicedetail", Auth.Required, c =>
            {
                var ccs = OwnCustoms(c, c.Input<CCSInvoiceGet>()?.CCSId);
                if (ccs == null) return Api.NotFound();
                var p = c.Store.Payable(3, ccs.CCSId.ToString());
                return new CCSInvoice { IsPaidButUpdateFailed = false, TotalAmount = p.IsPaid ? 0 : (double)p.Amount, InvoiceLines = ccs.InvoiceLines };
            });

            app.On("POST", "/api/Customs/m_UploadDoc", Auth.Required, c =>
            {
                var u = c.Input<CCSUploadInput>();
                var ccs = u == null || !int.TryParse(u.OrderId, out var id) ? null : OwnCustoms(c, id);
                if (ccs == null || string.IsNullOrEmpty(u.DocumentData) || string.IsNullOrWhiteSpace(u.FileName)) return Api.Bad();
                try { Convert.FromBase64String(u.DocumentData); } catch (FormatException) { return Api.Bad(); }
                var doc = new StoredDoc { Id = c.Store.NextId(), Owner = "ccs:" + ccs.CCSId, FileName = u.FileName, Data = u.DocumentData };
                c.Store.Documents.Add(doc);
                ccs.IsDocumentMissing = false;
                return Doc(ccs, doc);
            });

            app.On("POST", "/api/Customs/m_DownloadDoc", Auth.Required, c =>
            {
                var id = c.Input<CCSDocumentDownload>()?.DocumentId;
                var doc = c.Store.Documents.FirstOrDefault(d => d.Id == id && d.Owner.StartsWith("ccs:"));
                if (doc == null || OwnCustoms(c, int.Parse(doc.Owner.Substring(4))) == null) return Api.NotFound();
                return doc.Data;
            });

            // Sent bare: documents for an order, stored with it.
            app.On("POST", "/api/customs/upload", Auth.Required, c =>
            {
                var u = c.Bare<Lorredex.Consumer.Mobile.Model.Order.UploadDocuments>();
                if (u == null || string.IsNullOrWhiteSpace(u.OrderReference) || u.DocumentList == null || u.DocumentList.Count == 0) return false;
                foreach (var d in u.DocumentList)
                    c.Store.Documents.Add(new StoredDoc { Id = c.Store.NextId(), Owner = "order:" + u.OrderReference.Trim(), FileName = d.Filename, Data = d.FileData });
                return true;
            });

            app.On("GET", "/api/Payment/{paymentType:int}/{reference}/{refCode}/{languageCode}/DownloadReceipt", Auth.Optional, c =>
            {
                var p = c.Store.Payable(int.Parse(c.Route("paymentType")), c.Route("reference"));
                if (p == null || !p.IsPaid) return Api.NotFound();
                return OrderEndpoints.Receipt(p, p.Title ?? p.Reference, "Customs and VAT");
            });

            app.On("POST", "/api/Payment/m_DownloadInvoice", Auth.Optional, c =>
            {
                var r = c.Input<DownloadInvoiceInput>();
                var ccs = r == null ? null : c.Store.Customs.FirstOrDefault(x => string.Equals(x.WisePONumber, r.InvoiceOrPONumber?.Trim(), StringComparison.OrdinalIgnoreCase));
                if (ccs == null || (c.User == null ? ccs.ReferenceCode != r.ReferenceCode?.Trim() : OwnCustoms(c, ccs.CCSId) == null)) return Api.NotFound();
                var lines = new List<string> { $"Receiver: {ccs.ReceiverName}, {ccs.ReceiverAddress}, {ccs.ReceiverPostcode}", $"Sender: {ccs.SenderName}, {ccs.SenderCountry}" };
                lines.AddRange(ccs.InvoiceLines.Select(l => $"{l.InvoiceLineNo}. {l.Description}  {l.GrossAmount?.ToString("0.00", CultureInfo.InvariantCulture)} DKK"));
                lines.Add($"Total: {ccs.CustomsAmount?.ToString("0.00", CultureInfo.InvariantCulture)} DKK");
                return new DownloadOutput { FileName = $"Invoice_{ccs.WisePONumber}.pdf", Content = Convert.ToBase64String(Pdf.Make("Customs invoice " + ccs.WisePONumber, lines)) };
            });

            // The payment site: answers the URL of its payment page for something still unpaid.
            app.On("GET", "/payment/WebPay", Auth.Optional, c =>
            {
                var p = c.Store.Payable(int.TryParse(c.Query("serviceType"), out var t) ? t : 0, c.Query("orderId"));
                if (p == null || p.IsPaid) return Api.NotFound();
                if (!string.IsNullOrWhiteSpace(c.Query("paidByEmail"))) p.Email = c.Query("paidByEmail").Trim();
                var req = c.Http.Request;
                return $"{req.Scheme}://{req.Host}/payment/page?serviceType={p.ServiceTypeId}&orderId={Uri.EscapeDataString(p.Reference)}&amount={c.Query("amount")}&locale={c.Query("locale")}";
            });

            app.MapGet("/payment/page", (HttpContext http) =>
            {
                var q = http.Request.Query;
                string back = $"/Payment/WebPaymentRedirected?serviceType={WebUtility.UrlEncode(q["serviceType"])}&orderId={WebUtility.UrlEncode(q["orderId"])}";
                return Results.Content($"<html><head><title>Lorredex payment</title></head><body><h1>Lorredex payment</h1>"
                    + $"<p>Order {WebUtility.HtmlEncode(q["orderId"])}: {WebUtility.HtmlEncode(q["amount"])} DKK</p>"
                    + $"<p><a href=\"{back}&responseCode=Declined\">Pay by card</a></p>"
                    + $"<p><a href=\"{back}&responseCode=Cancel\">Cancel</a></p></body></html>", "text/html");
            });

            // Where the payment page returns to: no payment was taken, so the attempt failed.
            app.MapGet("/Payment/WebPaymentRedirected", (HttpContext http, Store store) =>
            {
                var q = http.Request.Query;
                lock (store)
                {
                    var p = store.Payable(int.TryParse(q["serviceType"], out var t) ? t : 0, q["orderId"]);
                    if (p != null && !p.IsPaid) p.Attempted = true;
                }
                string outcome = q["responseCode"] == "Cancel" ? "Payment cancelled" : "Payment declined";
                return Results.Content($"<html><body><h1>{outcome}</h1><p>No payment was taken.</p></body></html>", "text/html");
            });

            app.MapPost("/test/payments/{serviceTypeId:int}/{reference}/paid", (int serviceTypeId, string reference, Store store) =>
            {
                lock (store)
                {
                    var p = store.Payable(serviceTypeId, reference);
                    if (p == null) return Results.NotFound();
                    if (!p.IsPaid) store.MarkPaid(p);
                    return Api.Json(true);
                }
            });
        }

        private static SeedCustoms OwnCustoms(Call c, int? id) =>
            c.Store.Customs.FirstOrDefault(x => x.CCSId == id && string.Equals(x.ReceiverEmail, c.User?.Person.Email, StringComparison.OrdinalIgnoreCase));

        private static CCSDocument Doc(CCSSubmission ccs, StoredDoc d) =>
            new CCSDocument { OrderId = ccs.CCSId.ToString(), UserId = ccs.UserId, DocumentId = d.Id, Filename = d.FileName, UploadDateTime = d.Uploaded.ToString("yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture) };
    }
}
