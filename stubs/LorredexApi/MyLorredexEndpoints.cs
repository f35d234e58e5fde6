// Stand-in for the Lorredex back end's "My Lorredex": address book, my activity, my orders,
// waybills and their documents, customer accounts and statements, all built from what the user
// did here (and the waybills in data.json); notifications, topics and device settings; metrics
// and tickets, stored.
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.MyActivity;
using Lorredex.Consumer.Mobile.Model.MyLorredex.AccountStatement;
using Lorredex.Consumer.Mobile.Model.MyLorredex.Addresses;
using Lorredex.Consumer.Mobile.Model.Order;
using Lorredex.Consumer.Mobile.Model.Order.Waybill;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Globalization;

namespace LorredexApi
{
    /// <summary>
    /// Maps the address book, activity, order, waybill, account, notification, device, metrics and
    /// ticket routes through Api.On, so their handlers run under the store's lock. Orders and
    /// Activity rebuild their lists on every request from the user's send-and-receive and
    /// buy-postage orders, the customs records and data.json waybills whose receiver email matches
    /// the user's, and the payables looked up by service type 6, 5 or 3 plus reference. Device
    /// records are keyed by the header's device id, and a missing id falls back to one shared
    /// "unknown" key. Statements and waybill documents are returned through Pdf.Base64.
    /// </summary>
    public static class MyLorredexEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/AddressBook/m_add", Auth.Required, c =>
            {
                var a = c.Input<Address>();
                if (a == null || string.IsNullOrWhiteSpace(a.AddressLine1) || string.IsNullOrWhiteSpace(a.CountryCode)) return null;
                a.AddressId = c.Store.NextId();
                c.User.Addresses.Add(a);
                return a.AddressId;
            });

            app.On("PUT", "/api/AddressBook/m_update", Auth.Required, c =>
            {
                var a = c.Input<Address>();
                int i = a == null ? -1 : c.User.Addresses.FindIndex(x => x.AddressId == a.AddressId);
                if (i < 0) return false;
                c.User.Addresses[i] = a;
                return true;
            });

            app.On("PUT", "/api/AddressBook/m_favourite", Auth.Required, c =>
            {
                var f = c.Input<FavouriteAddressInput>();
                var a = f == null ? null : c.User.Addresses.FirstOrDefault(x => x.AddressId == f.AddressId);
                if (a == null) return false;
                a.IsFavourite = f.IsFavourite;
                return true;
            });

            app.On("POST", "/api/AddressBook/m_GetAll", Auth.Required, c => c.User.Addresses);

            app.On("POST", "/api/user/myactivity", Auth.Required, c =>
            {
                var f = c.Input<MyActivityFilter>() ?? new MyActivityFilter();
                return Activity(c).Where(x => (f.FromDate == null || x.when.Date >= f.FromDate.Value.Date) && (f.ToDate == null || x.when.Date <= f.ToDate.Value.Date))
                    .OrderByDescending(x => x.when).Select(x => x.card).ToList();
            });

            app.On("POST", "/api/user/m_Orders", Auth.Required, c =>
            {
                var f = c.Input<UserOrdersInput>() ?? new UserOrdersInput();
                var s = f.SearchString?.Trim();
                var list = Orders(c).Where(o => (f.Status == null || f.Status == OrderStatus.All || (f.Status == OrderStatus.Completed) == o.IsCompleted)
                        && (f.FromDate == null || o.CreatedDateTime?.Date >= f.FromDate.Value.Date) && (f.ToDate == null || o.CreatedDateTime?.Date <= f.ToDate.Value.Date)
                        && (string.IsNullOrEmpty(s) || $"{o.OrderReference} {o.TrackingCode} {o.ToName} {o.FromName} {o.CustomerReference}".Contains(s, StringComparison.OrdinalIgnoreCase)))
                    .OrderByDescending(o => o.CreatedDateTime).Skip(f.SkipCount ?? 0);
                return (f.TakeCount is int take && take > 0 ? list.Take(take) : list).ToList();
            });

            app.On("POST", "/api/waybill/m_shipments", Auth.Required, c =>
            {
                var f = c.Input<GetWaybillsInput>() ?? new GetWaybillsInput();
                return Waybills(c).Where(w => (f.FromDate == null || w.ShipmentDate?.Date >= f.FromDate.Value.Date) && (f.ToDate == null || w.ShipmentDate?.Date <= f.ToDate.Value.Date))
                    .OrderByDescending(w => w.ShipmentDate).Select(w => OrderEndpoints.Copy<Waybill>(w)).ToList();
            });

            app.On("POST", "/api/waybill/m_shipmentdetail", Auth.Required, c =>
            {
                var i = c.Input<GetWaybillDetailInput>();
                var w = i == null ? null : Waybills(c).FirstOrDefault(x => x.WaybillNo == i.WaybillNo && x.ManifestNo == i.ManifestNo && (i.ShipmentType == null || x.ShipmentType == i.ShipmentType));
                return w?.Detail ?? (object)Api.NotFound();
            });

            app.On("POST", "/api/waybill/m_shipmentdocument", Auth.Required, c =>
            {
                int link = c.Input<int>();
                var w = Waybills(c).FirstOrDefault(x => x.Detail?.ShipmentDocuments?.Any(d => d.LinkId == link) == true);
                if (w == null) return Api.NotFound();
                var doc = w.Detail.ShipmentDocuments.First(d => d.LinkId == link);
                return Pdf.Base64(doc.FileName, $"Waybill {w.WaybillNo}, manifest {w.ManifestNo}", $"Shipment date: {w.ShipmentDate:yyyy-MM-dd}", $"Tracking number: {w.TrackingNo}", $"Receiver: {w.Name}");
            });

            app.On("POST", "/api/device/language", Auth.Optional, c =>
            {
                var device = Device(c);
                device["AppLanguage"] = c.Language;
                if (c.User != null)
                {
                    c.User.Person.LanguageCode = c.Language;
                    c.User.Topics.RemoveAll(t => t.StartsWith("lang_"));
                    c.User.Topics.Add("lang_" + c.Language);
                }
                return (int)device["Id"];
            });

            app.On("POST", "/api/Device", Auth.Optional, c =>
            {
                var device = Device(c);
                device["MessagingToken"] = c.Header?.MessagingToken;
                return (int)device["Id"];
            });

            app.On("POST", "/api/CustomerAccount/m", Auth.Required, c =>
                c.User.Company?.AccountNumber == null ? new List<CustomerAccount>() : new List<CustomerAccount> { new CustomerAccount { AccountNo = c.User.Company.AccountNumber, Name = c.User.Company.CompanyName } });

            // A statement of what the account's users ordered and paid in the period.
            app.On("POST", "/api/CustomerAccount/m_statement", Auth.Required, c =>
            {
                var i = c.Input<AccountStatementInput>();
                var company = c.User.Company;
                if (i == null || company?.AccountNumber == null || !string.Equals(i.CustomerAccountNo, company.AccountNumber, StringComparison.OrdinalIgnoreCase)) return Api.NotFound();
                var users = c.Store.Users.Where(u => u.Company?.AccountNumber == company.AccountNumber).Select(u => (Guid?)u.Id).ToList();
                var items = c.Store.Payables.Where(p => users.Contains(p.UserId) && p.Created.Date >= i.FromDate.Date && p.Created.Date <= i.ToDate.Date).OrderBy(p => p.Created).ToList();
                var lines = new List<string> { $"Account {company.AccountNumber}, {company.CompanyName}", $"Period {i.FromDate:yyyy-MM-dd} - {i.ToDate:yyyy-MM-dd}" };
                lines.AddRange(items.Select(p => $"{p.Created:yyyy-MM-dd}  {p.Reference}  {p.Title}  {p.Amount.ToString("0.00", CultureInfo.InvariantCulture)} DKK  {(p.IsPaid ? "paid" : "unpaid")}"));
                lines.Add($"Outstanding: {items.Where(p => !p.IsPaid).Sum(p => p.Amount).ToString("0.00", CultureInfo.InvariantCulture)} DKK");
                return Pdf.Base64("Account statement", lines.ToArray());
            });

            app.On("POST", "/api/Notification/topics", Auth.Required, c => c.User.Topics);

            app.On("POST", "/api/Notification/list", Auth.Required, c =>
                c.Store.Notifications.Where(n => n.UserId == c.User.Id && !n.IsDeleted).OrderByDescending(n => n.NotificationDateTime).Select(n => JObject.FromObject(new
                {
                    // The names a push notification's payload uses, and the list's own flags.
                    n.NotificationLogId, NotificationType = n.NotificationTypeId, n.Title, Description = n.Body, n.EventTypeId, EventDescription = n.Title,
                    n.TrackTraceCode, n.CCSId, ReasonType = n.ReasonTypeId, n.ReasonTypeId, n.ServiceTypeId, OrderReference = n.Reference, n.Reference,
                    CreatedDate = n.NotificationDateTime, IsLiveOrder = !n.IsPaid, ProductType = n.ProductTypeId, n.ToPostcode, n.IsPaid, n.IsRead,
                    IsTrackTrace = n.NotificationTypeId == 1, IsCustoms = n.NotificationTypeId == 2, IsViewOrder = n.NotificationTypeId == 3, n.NotificationDateTime
                })).ToList());

            app.On("POST", "/api/Notification/read", Auth.Required, c => Mark(c, n => n.IsRead = true));
            app.On("POST", "/api/Notification/delete", Auth.Required, c => Mark(c, n => n.IsDeleted = true));

            app.On("POST", "/api/Metrics", Auth.Optional, c =>
            {
                var m = c.Input<InsertMetric>();
                if (m == null) return false;
                c.Store.Metrics.Add(m);
                return true;
            });

            // Sent bare: feedback and error reports.
            app.On("POST", "/api/Ticket", Auth.Optional, c =>
            {
                var t = c.Bare<Ticket>();
                if (t == null || string.IsNullOrWhiteSpace(t.Content)) return false;
                c.Store.Tickets.Add(t);
                return true;
            });
        }

        private static JObject Device(Call c)
        {
            string key = "device:" + (c.DeviceId ?? "unknown");
            if (!c.Store.Devices.TryGetValue(key, out var d))
                c.Store.Devices[key] = d = new JObject { ["Id"] = c.Store.NextId(), ["DeviceId"] = c.DeviceId };
            if (c.User != null) d["UserId"] = c.User.Id.ToString();
            return d;
        }

        private static bool Mark(Call c, Action<Notification> action)
        {
            var ids = c.Input<NotificationIdContainer>()?.NotificationLogIds;
            var found = c.Store.Notifications.Where(n => n.UserId == c.User.Id && ids != null && ids.Contains(n.NotificationLogId)).ToList();
            found.ForEach(action);
            return found.Count > 0;
        }

        private static IEnumerable<SeedWaybill> Waybills(Call c) =>
            c.Store.Data.Waybills.Where(w => string.Equals(w.ReceiverEmail, c.User.Person.Email, StringComparison.OrdinalIgnoreCase));

        private static IEnumerable<SeedCustoms> Customs(Call c) =>
            c.Store.Customs.Where(x => string.Equals(x.ReceiverEmail, c.User.Person.Email, StringComparison.OrdinalIgnoreCase));

        /// <summary>The user's orders: send &amp; receive, buy postage and customs declarations.</summary>
        public static IEnumerable<UserOrder> Orders(Call c)
        {
            foreach (var sr in c.Store.SrOrders.Where(o => o.UserId == c.User.Id))
            {
                var o = sr.Order;
                var p = c.Store.Payable(6, o.OrderReference);
                var last = o.Barcode == null ? null : TrackTraceEndpoints.Events(c.Store, o.Barcode).LastOrDefault();
                yield return new UserOrder
                {
                    ItemId = int.Parse(o.OrderReference.Substring(2)), OrderReference = o.OrderReference, CustomerReference = o.CustomerReference, TrackingCode = o.Barcode,
                    FromName = $"{o.FromFirstName} {o.FromLastName}".Trim(), ToName = $"{o.ToFirstName} {o.ToLastName}".Trim(),
                    ServiceTypeId = 6, ProductTypeId = o.ProductTypeId, IsPaid = p.IsPaid, IsCompleted = o.OrderStateId >= 5,
                    EventTypeId = last?.EventTypeId, CreatedDateTime = sr.Created, EstimatedDeliveryDate = o.EstimatedDeliveryDate
                };
            }
            foreach (var bp in c.Store.BpOrders.Where(o => o.UserId == c.User.Id))
            {
                var o = bp.Order;
                var p = c.Store.Payable(5, o.OrderReference);
                yield return new UserOrder
                {
                    ItemId = int.Parse(o.OrderReference.Substring(2)), OrderReference = o.OrderReference, CustomerReference = o.OrderDetail.FirstOrDefault()?.CustomerReference,
                    TrackingCode = o.Barcode, FromName = $"{o.FromFirstName} {o.FromLastName}".Trim(), ToName = $"{o.ToFirstName} {o.ToLastName}".Trim(),
                    ServiceTypeId = 5, IsPaid = p.IsPaid, IsCompleted = p.IsPaid, CreatedDateTime = o.CreatedDateTime, ExpiryDate = o.ExpiryDate
                };
            }
            foreach (var ccs in Customs(c))
            {
                var p = c.Store.Payable(3, ccs.CCSId.ToString());
                yield return new UserOrder
                {
                    ItemId = ccs.CCSId, OrderReference = ccs.CCSId.ToString(), CustomerReference = ccs.WisePONumber, FromName = ccs.SenderName, ToName = ccs.ReceiverName,
                    ServiceTypeId = 3, IsPaid = p.IsPaid, IsCompleted = p.IsPaid && ccs.IsDocumentMissing != true, CreatedDateTime = p.Created
                };
            }
        }

        private static IEnumerable<(DateTime when, MyActivityCard card)> Activity(Call c)
        {
            var owner = "user:" + c.User.Id;
            foreach (var reg in c.Store.TrackRegs.Where(r => r.Owner == owner))
            {
                var last = TrackTraceEndpoints.Events(c.Store, reg.Code).LastOrDefault();
                var a = new TrackTraceActivity { TrackTraceNo = reg.Code, EventType = (Lorredex.Consumer.Mobile.Model.Enum.TrackTrace.TrackTraceEventType)(sbyte)(last?.EventCategoryTypeId ?? 0xFE), EventDateTime = last?.EventDateTime ?? reg.Added };
                yield return (a.EventDateTime, Card(ServiceType.TrackTrace, reg.Code, last?.EventDescription, last?.LocationName, a));
            }
            foreach (var sr in c.Store.SrOrders.Where(o => o.UserId == c.User.Id))
            {
                var p = c.Store.Payable(6, sr.Order.OrderReference);
                var a = new SendReceiveActivity { OrderReference = sr.Order.OrderReference, BarCode = sr.Order.Barcode, RequestDate = sr.Created, RecipientName = p.Title, AmountOutstanding = p.IsPaid ? 0 : p.Amount, IsPaidButUpdateFailed = p.IsPaid ? false : null };
                yield return (sr.Created, Card(ServiceType.SendAndReceive, sr.Order.OrderReference, p.Title, sr.Order.Barcode, a));
            }
            foreach (var bp in c.Store.BpOrders.Where(o => o.UserId == c.User.Id))
            {
                var p = c.Store.Payable(5, bp.Order.OrderReference);
                var a = new BuyPostageActivity { StampsOrderId = int.Parse(bp.Order.OrderReference.Substring(2)), StampsOrderReference = bp.Order.OrderReference, CreatedDateTime = bp.Order.CreatedDateTime, OrderItemCount = bp.Order.OrderDetail.Count, TotalPrice = p.Amount, IsPaid = p.IsPaid };
                yield return (a.CreatedDateTime, Card(ServiceType.BuyPostage, bp.Order.OrderReference, p.Title, null, a));
            }
            foreach (var ccs in Customs(c))
            {
                var p = c.Store.Payable(3, ccs.CCSId.ToString());
                var a = new CustomsActivity { CCSId = ccs.CCSId, WisePONumber = ccs.WisePONumber, SenderName = ccs.SenderName, CreateDateTime = p.Created, CustomsAmount = (double)p.Amount, IsPaidButUpdateFailed = p.IsPaid ? false : null, IsDocumentMissing = ccs.IsDocumentMissing };
                yield return (p.Created, Card(ServiceType.Customs, ccs.WisePONumber, ccs.SenderName, ccs.SenderCountry, a));
            }
            foreach (var w in Waybills(c))
            {
                var a = new WaybillActivity { ShipmentType = w.ShipmentType, ManifestNo = w.ManifestNo, WaybillNo = w.WaybillNo, ShipmentDate = w.ShipmentDate, TrackingNo = w.TrackingNo, ImportExportServiceTypeCombine = w.ImportExportServiceTypeCombine };
                yield return (w.ShipmentDate ?? DateTime.MinValue, Card(ServiceType.Waybill, w.WaybillNo.ToString(), w.Name, w.ServiceType, a));
            }
        }

        private static MyActivityCard Card(ServiceType service, string title, string subtitle, string subtitle2, object content) =>
            new MyActivityCard { Service = service, Title = title, Subtitle = subtitle, Subtitle2 = subtitle2, ContentJson = JsonConvert.SerializeObject(content) };
    }
}
