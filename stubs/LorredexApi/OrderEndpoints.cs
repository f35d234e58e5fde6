// Stand-in for the Lorredex back end's send & receive and buy postage orders: orders are created,
// updated and read back with their payment state, priced from the price data; once paid they get
// barcodes, payment and postage codes, receipts, labels and CN22 forms (small generated PDFs).
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Platform;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Newtonsoft.Json;
using System.Globalization;

namespace LorredexApi
{
    /// <summary>
    /// Registers the order routes through On. Each handler reads a typed input, looks up the
    /// caller's order in the shared Store, and answers with the order, a flag, a not-found or bad
    /// result, or a PDF download. Send &amp; receive orders sit in Store.SrOrders and buy postage
    /// orders in Store.BpOrders, each paired with a Payable keyed by service type 6 or 5 and the
    /// order reference. The create and upsert routes add both records, and the read, receipt and
    /// confirmation routes take paid state from that Payable, not from the order. OwnSr and OwnBp
    /// trim the reference and compare it case-insensitively, then keep only the caller's orders, or
    /// for a guest postage order the one with the creating guid. Price sets the payable's amount
    /// and VAT and writes that amount back as the order's TotalCost. Copy round-trips a value
    /// through JSON to get a new object of another type.
    /// </summary>
    public static class OrderEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/SendReceiveOrder/m_createorder", Auth.Required, c =>
            {
                var input = c.Input<SendReceiveOrder>();
                if (input == null || string.IsNullOrWhiteSpace(input.ToCountryCode) && !input.IsToLorredexDepot) return Api.Bad();
                var order = Copy<ExistingSendReceiveOrder>(input);
                order.OrderStateId = 2;
                order.PaymentCodes = new List<KeyValuePair<string, DateTime?>>();
                var payable = new Payable { ServiceTypeId = 6, UserId = c.User.Id, Title = $"{order.ToFirstName} {order.ToLastName}".Trim() };
                Price(c.Store, order, payable, c.User);
                // A reference starts with the two-digit product type, as the app reads it.
                order.OrderReference = payable.Reference = order.ProductTypeId.ToString("D2") + c.Store.NextId().ToString("D6");
                c.Store.SrOrders.Add(new SrOrder { UserId = c.User.Id, Order = order });
                c.Store.Payables.Add(payable);
                return order.OrderReference;
            });

            app.On("PUT", "/api/SendReceiveOrder/m_updateorder", Auth.Required, c =>
            {
                var input = c.Input<SendReceiveOrderUpdate>();
                var sr = input == null ? null : OwnSr(c, input.OrderReference);
                var payable = sr == null ? null : c.Store.Payable(6, sr.Order.OrderReference);
                if (payable == null || payable.IsPaid) return false;
                var order = Copy<ExistingSendReceiveOrder>(input);
                order.OrderReference = sr.Order.OrderReference;
                order.OrderStateId = 2;
                order.PaymentCodes = new List<KeyValuePair<string, DateTime?>>();
                order.ProductTypeId = sr.Order.ProductTypeId;
                sr.Order = order;
                payable.Title = $"{order.ToFirstName} {order.ToLastName}".Trim();
                Price(c.Store, order, payable, c.User);
                return true;
            });

            // My orders looks every unpaid order up here: a postage order answers as one booked direct.
            app.On("POST", "/api/SendReceiveOrder/m_getorder", Auth.Required, c =>
            {
                var reference = c.Input<OrderGetInput>()?.OrderReference;
                var sr = OwnSr(c, reference);
                if (sr == null && OwnBp(c, new BuyPostageGetInput(reference)) is BpOrder bp)
                {
                    var paid = c.Store.Payable(5, bp.Order.OrderReference);
                    return new ExistingSendReceiveOrder { OrderReference = bp.Order.OrderReference, ServiceTypeId = 5, IsDirectBooking = true, IsPaid = paid.IsPaid, AttemptedPaymentYN = paid.Attempted, TotalCost = paid.Amount, Barcode = bp.Order.Barcode };
                }
                if (sr == null) return Api.NotFound();
                var p = c.Store.Payable(6, sr.Order.OrderReference);
                sr.Order.IsPaid = p.IsPaid;
                sr.Order.AttemptedPaymentYN = p.Attempted;
                return sr.Order;
            });

            app.On("POST", "/api/SendReceiveOrder/m_PaymentCodes", Auth.Required, c => OwnSr(c, c.Input<string>())?.Codes ?? (object)Api.NotFound());

            app.On("PUT", "/api/SendReceiveOrder/m_AddRemoveInvoice", Auth.Required, c =>
            {
                var inv = c.Input<InvoiceAddRemove>();
                var sr = inv == null ? null : OwnSr(c, inv.OrderReference);
                if (sr == null || string.IsNullOrEmpty(inv.Filename)) return false;
                sr.Order.Invoices ??= new List<SendReceiveOrderInvoice>();
                sr.Order.Invoices.RemoveAll(i => i.FileName == inv.Filename);
                if (!inv.IsRemove)
                {
                    if (string.IsNullOrEmpty(inv.FileData)) return false;
                    sr.Order.Invoices.Add(new SendReceiveOrderInvoice { ApplicationId = inv.ApplicationId, OrderReference = sr.Order.OrderReference, FileName = inv.Filename, FileData = inv.FileData, CompanyName = inv.CompanyName });
                }
                return true;
            });

            app.On("POST", "/api/SendReceiveOrder/m_DownloadReceipt", Auth.Required, c =>
            {
                var sr = OwnSr(c, c.Input<DownloadReceiptInput>()?.OrderReference);
                var p = sr == null ? null : c.Store.Payable(6, sr.Order.OrderReference);
                if (p == null || !p.IsPaid) return Api.NotFound();
                return Receipt(p, sr.Order.OrderReference, $"To: {sr.Order.ToFirstName} {sr.Order.ToLastName}, {sr.Order.ToPostcode} {sr.Order.ToTownCity} {sr.Order.ToCountryCode}", $"Barcode: {sr.Order.Barcode}");
            });

            app.On("POST", "/api/SendReceiveOrder/m_DownloadPrintLabel", Auth.Required, c =>
            {
                var sr = OwnSr(c, c.Input<string>());
                if (sr?.Order.Barcode == null) return Api.NotFound();
                var o = sr.Order;
                return new DownloadOutput
                {
                    FileName = $"Label_{o.OrderReference}.pdf",
                    Content = Pdf.Base64("Lorredex shipping label", $"Barcode: {o.Barcode}",
                        $"From: {o.FromFirstName} {o.FromLastName} {o.FromCompanyName}, {o.FromAddressLine1}, {o.FromPostcode} {o.FromTownCity} {o.FromCountryCode}",
                        $"To: {o.ToFirstName} {o.ToLastName} {o.ToCompanyName}, {o.ToAddressLine1}, {o.ToPostcode} {o.ToTownCity} {o.ToCountryCode}",
                        $"Weight: {o.Weight.ToString(CultureInfo.InvariantCulture)} kg", $"Order: {o.OrderReference}")
                };
            });

            // CN22 customs form of a paid order, asked for by its barcode (or reference), send &
            // receive or buy postage alike.
            app.On("POST", "/api/SendReceiveOrder/m_CDSPrint", Auth.Optional, c =>
            {
                var key = c.Input<string>()?.Trim();
                var sr = c.User == null ? null : c.Store.SrOrders.FirstOrDefault(o => o.UserId == c.User.Id && o.Order.Barcode != null && (o.Order.Barcode == key || o.Order.OrderReference == key));
                var bp = c.Store.BpOrders.FirstOrDefault(o => o.Order.Barcode != null && (o.Order.Barcode == key || o.Order.OrderReference == key) && (o.UserId == null || o.UserId == c.User?.Id));
                var items = sr?.Order.CustomsItemTypes ?? bp?.Order.CustomsItemTypes;
                if (sr == null && bp == null || items == null || items.Count == 0) return Api.NotFound();
                string barcode = sr?.Order.Barcode ?? bp.Order.Barcode;
                var lines = new List<string> { $"Barcode: {barcode}", sr != null ? $"Sender: {sr.Order.FromFirstName} {sr.Order.FromLastName}, {sr.Order.FromCountryCode}" : $"Sender: {bp.Order.FromFirstName} {bp.Order.FromLastName}, {bp.Order.FromCountryCode}" };
                lines.AddRange(items.Select(i => $"{i.Quantity} x {i.Description}  {i.NetWeight.ToString(CultureInfo.InvariantCulture)} kg  value {i.Value.ToString(CultureInfo.InvariantCulture)}  HS {i.HsTariffNo}  origin {i.CountryOfOrigin}"));
                return new DownloadOutput { FileName = $"CN22_{barcode}.pdf", Content = Convert.ToBase64String(Pdf.Make("CN22 Customs declaration", lines)) };
            });

            app.On("POST", "/api/BuyPostage/m_upsert", Auth.Optional, c =>
            {
                var input = c.Input<BuyPostageOrder>();
                if (input?.OrderDetail == null || input.OrderDetail.Count == 0 || c.User == null && input.AnanymousUserGuid == null) return Api.Bad();
                var order = Copy<ExistingBuyPostageOrder>(input);
                var weights = c.Store.Data.Prices.BuyPostageWeights;
                foreach (var item in order.OrderDetail)
                {
                    decimal? weight = item.WeightId is int w && w >= 0 && w < weights.Count ? weights[w] : null;
                    var price = weight == null || item.SizeCategoryId == null || item.ZoneId == null ? null : Prices.PostagePrice(c.Store, item.SizeCategoryId.Value, item.ZoneId.Value, weight.Value);
                    if (price != null) item.UnitPrice = price.Value;
                    if (item.Quantity < 1) return Api.Bad();
                    item.NetAmount = item.GrossAmount = item.UnitPrice * item.Quantity;
                }
                order.OrderReference = "ST" + c.Store.NextId().ToString("D6");
                order.CreatedDateTime = DateTime.Now;
                order.UserProfileId = c.User?.ProfileId;
                order.CustomerNo = c.User?.Company?.AccountNumber;
                order.IsCDSFiled = order.IsGoodsInternational && order.CustomsItemTypes?.Count > 0;
                c.Store.BpOrders.Add(new BpOrder { UserId = c.User?.Id, Order = order });
                c.Store.Payables.Add(new Payable { ServiceTypeId = 5, Reference = order.OrderReference, UserId = c.User?.Id, Amount = order.OrderDetail.Sum(i => i.GrossAmount), Title = order.OrderDetail.FirstOrDefault()?.ZoneText });
                return order.OrderReference;
            });

            app.On("POST", "/api/BuyPostage/m_getorder", Auth.Optional, c =>
            {
                var bp = OwnBp(c, c.Input<BuyPostageGetInput>());
                if (bp == null) return Api.NotFound();
                var p = c.Store.Payable(5, bp.Order.OrderReference);
                bp.Order.IsPaid = p.IsPaid;
                bp.Order.AttemptedPaymentYN = p.Attempted;
                return bp.Order;
            });

            app.On("POST", "/api/BuyPostage/m_OrderConfirmation", Auth.Optional, c =>
            {
                var bp = OwnBp(c, c.Input<BuyPostageGetInput>());
                var p = bp == null ? null : c.Store.Payable(5, bp.Order.OrderReference);
                if (p == null || !p.IsPaid) return Api.NotFound();
                return new BuyPostageConfirmation
                {
                    OrderReference = bp.Order.OrderReference,
                    TransactionReference = p.TransactionRef,
                    CreatedDateTime = bp.Order.CreatedDateTime,
                    ExpiryDate = bp.Order.ExpiryDate ?? DateTime.Today.AddMonths(6),
                    AnonymousUserGuid = bp.Order.AnanymousUserGuid,
                    PostageItems = bp.Order.OrderDetail.Select(i => new BuyPostageItemBase { CustomerReference = i.CustomerReference, PostageCode = i.PostageCode }).ToList()
                };
            });

            app.On("POST", "/api/BuyPostage/m_DownloadReceipt", Auth.Optional, c =>
            {
                var input = c.Input<BuyPostageDownloadReceiptInput>();
                var bp = input == null ? null : OwnBp(c, new BuyPostageGetInput(input.OrderReference, input.CreatorGuid ?? Guid.Empty));
                var p = bp == null ? null : c.Store.Payable(5, bp.Order.OrderReference);
                if (p == null || !p.IsPaid) return Api.NotFound();
                var lines = bp.Order.OrderDetail.Select(i => $"{i.SizeCategoryText} {i.WeightText} {i.ZoneText}: {i.PostageCode}  {i.GrossAmount.ToString("0.00", CultureInfo.InvariantCulture)} DKK").ToArray();
                return Receipt(p, bp.Order.OrderReference, lines);
            });
        }

        public static DownloadOutput Receipt(Payable p, string reference, params string[] lines) => new DownloadOutput
        {
            FileName = $"Receipt_{reference}.pdf",
            Content = Convert.ToBase64String(Pdf.Make("Lorredex receipt " + reference,
                new[] { $"Paid: {p.PaidAt:yyyy-MM-dd HH:mm}", $"Transaction: {p.TransactionRef}", $"Amount: {p.Amount.ToString("0.00", CultureInfo.InvariantCulture)} DKK (VAT {p.VAT.ToString("0.00", CultureInfo.InvariantCulture)})" }.Concat(lines)))
        };

        private static SrOrder OwnSr(Call c, string reference) =>
            c.Store.SrOrders.FirstOrDefault(o => o.UserId == c.User?.Id && string.Equals(o.Order.OrderReference, reference?.Trim(), StringComparison.OrdinalIgnoreCase));

        /// <summary>A user's own order, or a guest's by the guid that created it.</summary>
        private static BpOrder OwnBp(Call c, BuyPostageGetInput input) =>
            input == null ? null : c.Store.BpOrders.FirstOrDefault(o => string.Equals(o.Order.OrderReference, input.OrderReference?.Trim(), StringComparison.OrdinalIgnoreCase)
                && (o.UserId != null ? o.UserId == c.User?.Id : o.Order.AnanymousUserGuid == input.CreatorGuid));

        /// <summary>
        /// Prices the order from its chosen service: the option the price matrix gives for its
        /// countries, weight and volume, plus the option's managed customs clearance where the order's
        /// total (its only sign of that choice) is the price with it; an order for no known service keeps
        /// the total it was sent with.
        /// </summary>
        private static void Price(Store store, ExistingSendReceiveOrder o, Payable p, UserRec user)
        {
            var details = new FindServiceOptionDetails { FromCountry = o.FromCountryCode ?? Prices.Home, ToCountry = o.ToCountryCode ?? Prices.Home, Weight = o.Weight, Volume = o.Volume ?? 0, Value = o.ValueOfGoods };
            var option = o.Service == null ? null : Prices.ServiceOptions(store, details, user).FirstOrDefault(t => t.Key == o.Service.TransportTypeId);
            if (option != null)
            {
                var (cost, vat) = Prices.Cost(option, details.Weight, details.Volume);
                var (fee, feeVat) = Prices.ManagedCustoms(option);
                if (fee > 0 && o.TotalCost == cost + fee) { cost += fee; vat += feeVat; }
                o.ProductTypeId = (int)option.ProductTypeId;
                o.BarcodePrefix ??= option.BarcodePrefix;
                p.Amount = cost;
                p.VAT = vat;
            }
            else
                p.Amount = o.TotalCost ?? 0;
            o.TotalCost = p.Amount;
        }

        public static T Copy<T>(object value) => JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(value));
    }
}
