// Stand-in for the Lorredex back end's database: everything the API holds, in memory, seeded
// from data.json (an embedded resource) when the program starts.
using Lorredex.Consumer.Mobile.Model.Addresses;
using Lorredex.Consumer.Mobile.Model.BuyPostage;
using Lorredex.Consumer.Mobile.Model.Customs;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.Order.Waybill;
using Lorredex.Consumer.Mobile.Model.Payment;
using Lorredex.Consumer.Mobile.Model.PriceMatrix;
using Lorredex.Consumer.Mobile.Model.Security.Register;
using Lorredex.Consumer.Mobile.Model.SendReceive;
using Lorredex.Consumer.Mobile.Model.TrackTrace;
using Lorredex.Consumer.Mobile.Model.Velverel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace LorredexApi
{
    /// <summary>The shape of data.json.</summary>
    public class SeedData
    {
        public List<Country> Countries { get; set; }
        public List<PostcodeCity> Postcodes { get; set; }
        public List<CustomsShipmentType> CustomsShipmentTypes { get; set; }
        public PriceData Prices { get; set; }
        public List<SeedUser> Users { get; set; }
        public List<SeedParcel> Parcels { get; set; }
        public List<SeedCustoms> Customs { get; set; }
        public List<SeedInvoice> Invoices { get; set; }
        public List<SeedWaybill> Waybills { get; set; }
        public List<BrochureCategory> BrochureCategories { get; set; }
        public List<PublisherGet> Publishers { get; set; }
        public List<BrochureSummary> Brochures { get; set; }
        public List<ProductSummary> Products { get; set; }
        public Dictionary<string, JObject> Translations { get; set; }
        public JObject StaticContent { get; set; }
    }

    public class PriceData
    {
        public decimal VATPercentage { get; set; }
        public List<CountryGroup> CountryGroups { get; set; }
        public List<TransportType> TransportTypes { get; set; }
        public List<TransportType> LetterSizes { get; set; }
        public List<TransportType> BuyPostageSizes { get; set; }
        public List<decimal> FindPricesWeights { get; set; }
        public List<decimal> BuyPostageWeights { get; set; }
        public List<DefaultWeightInterval> DefaultWeightIntervals { get; set; }
        public List<IncoTermsResponse> IncoTerms { get; set; }
    }

    public class SeedUser : RegisterIndividualUser
    {
        public bool IsBusiness { get; set; }
        public string JobTitle { get; set; }
        public bool IsApproved { get; set; } = true;
        public Company Company { get; set; }
    }

    public class SeedParcel
    {
        public string TrackTraceCode { get; set; }
        public string ToPostcode { get; set; }
        public List<ItemTrace> Events { get; set; }
    }

    /// <summary>A customs declaration the customs office filed for a receiver, with its payment code.</summary>
    public class SeedCustoms : CCSSubmission
    {
        public string ReceiverEmail { get; set; }
        public string ReferenceCode { get; set; }
    }

    public class SeedInvoice : PaymentInfo
    {
        public string ReferenceCode { get; set; }
    }

    public class SeedWaybill : Waybill
    {
        public string ReceiverEmail { get; set; }
        public WaybillDetail Detail { get; set; }
    }

    public class UserRec
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public int ProfileId { get; set; }
        public bool IsBusiness { get; set; }
        public string Password { get; set; }
        public bool IsVerified { get; set; } = true;
        public bool IsApproved { get; set; } = true;
        public string ResetCode { get; set; }
        public IndividualUser Person { get; set; } = new IndividualUser();
        public string JobTitle { get; set; }
        public Company Company { get; set; }
        public List<Address> Addresses { get; } = new List<Address>();
        public List<string> Topics { get; } = new List<string>();
        public string Name => $"{Person.FirstName} {Person.LastName}".Trim();
    }

    /// <summary>Something to be paid, by service type and reference; IsPaid is set only by a test.</summary>
    public class Payable
    {
        public int ServiceTypeId { get; set; }
        public string Reference { get; set; }
        public decimal Amount { get; set; }
        public decimal VAT { get; set; }
        public bool IsPaid { get; set; }
        public bool Attempted { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public DateTime? PaidAt { get; set; }
        public string TransactionRef { get; set; }
        public Guid? UserId { get; set; }
        public string Email { get; set; }
        public string Title { get; set; }
    }

    public class SrOrder
    {
        public Guid UserId { get; set; }
        public ExistingSendReceiveOrder Order { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public List<PaymentCode> Codes { get; } = new List<PaymentCode>();
    }

    public class BpOrder
    {
        public Guid? UserId { get; set; }
        public ExistingBuyPostageOrder Order { get; set; }
    }

    public class TrackReg
    {
        public string Owner { get; set; }
        public string Code { get; set; }
        public DateTime Added { get; set; } = DateTime.Now;
    }

    public class StoredDoc
    {
        public int Id { get; set; }
        public string Owner { get; set; }
        public string FileName { get; set; }
        public string Data { get; set; }
        public DateTime Uploaded { get; set; } = DateTime.Now;
    }

    public class Notification
    {
        public long NotificationLogId { get; set; }
        public Guid UserId { get; set; }
        public int NotificationTypeId { get; set; }
        public string Title { get; set; }
        public string Body { get; set; }
        public string Reference { get; set; }
        public string TrackTraceCode { get; set; }
        public string ToPostcode { get; set; }
        public int? EventTypeId { get; set; }
        public int? ReasonTypeId { get; set; }
        public int? ServiceTypeId { get; set; }
        public int? ProductTypeId { get; set; }
        public int? CCSId { get; set; }
        public bool IsPaid { get; set; }
        public bool IsRead { get; set; }
        public bool IsDeleted { get; set; }
        public DateTime NotificationDateTime { get; set; } = DateTime.Now;
    }

    public class ShoppingList
    {
        public int Id { get; set; }
        public Guid UserId { get; set; }
        public string Name { get; set; }
        public DateTime CreatedOn { get; set; } = DateTime.Now;
        public DateTime? LastActive { get; set; }
        public bool IsActive { get; set; }
        public Guid? ShareGuid { get; set; }
        public List<ShoppingListProductsList> Items { get; } = new List<ShoppingListProductsList>();
    }

    public class Store
    {
        public SeedData Data { get; private set; }
        public List<UserRec> Users { get; } = new List<UserRec>();
        public Dictionary<string, Guid> Sessions { get; } = new Dictionary<string, Guid>();
        public Dictionary<string, string> SessionDevices { get; } = new Dictionary<string, string>();
        public List<TrackReg> TrackRegs { get; } = new List<TrackReg>();
        public List<SrOrder> SrOrders { get; } = new List<SrOrder>();
        public List<BpOrder> BpOrders { get; } = new List<BpOrder>();
        public List<Payable> Payables { get; } = new List<Payable>();
        public List<SeedCustoms> Customs { get; } = new List<SeedCustoms>();
        public List<StoredDoc> Documents { get; } = new List<StoredDoc>();
        public List<Notification> Notifications { get; } = new List<Notification>();
        public List<ShoppingList> ShoppingLists { get; } = new List<ShoppingList>();
        public List<InsertMetric> Metrics { get; } = new List<InsertMetric>();
        public List<Ticket> Tickets { get; } = new List<Ticket>();
        public Dictionary<string, JObject> Devices { get; } = new Dictionary<string, JObject>();
        public List<JObject> FormSubmissions { get; } = new List<JObject>();
        public Dictionary<string, string> FormUploads { get; } = new Dictionary<string, string>();
        public HashSet<string> PublicUploads { get; } = new HashSet<string>();
        private int nextId = 1000;

        public int NextId() => ++nextId;

        public static Store Load()
        {
            using var stream = typeof(Store).Assembly.GetManifestResourceStream("LorredexApi.data.json");
            using var reader = new StreamReader(stream);
            var store = new Store { Data = JsonConvert.DeserializeObject<SeedData>(reader.ReadToEnd()) };
            foreach (var u in store.Data.Users)
                store.AddUser(u, u.IsBusiness, u.Company, u.JobTitle).IsApproved = u.IsApproved;
            foreach (var c in store.Data.Customs)
            {
                store.Customs.Add(c);
                store.Payables.Add(new Payable { ServiceTypeId = 3, Reference = c.CCSId.ToString(), Amount = (decimal)c.CustomsAmount.GetValueOrDefault(), VAT = c.InvoiceLines.Sum(l => l.GrossAmount.GetValueOrDefault() - l.NetAmount.GetValueOrDefault()), Title = c.WisePONumber, Created = DateTime.Parse(c.CreateDateTime, System.Globalization.CultureInfo.InvariantCulture) });
                var receiver = store.FindUser(c.ReceiverEmail, false);
                if (receiver != null)
                    store.Notify(receiver, new Notification { NotificationTypeId = 2, Title = c.SenderName, Reference = c.WisePONumber, CCSId = c.CCSId, ReasonTypeId = c.IsDocumentMissing == true ? 2 : 1, ServiceTypeId = 3 });
            }
            foreach (var i in store.Data.Invoices)
                store.Payables.Add(new Payable { ServiceTypeId = 8, Reference = i.InvoiceNumber, Amount = i.OutstandingAmount, VAT = i.VATAmount, Title = i.CustomerName, Created = i.InvoiceDate });
            return store;
        }

        public UserRec AddUser(BaseRegisterUser u, bool business, Company company, string jobTitle)
        {
            var rec = new UserRec
            {
                ProfileId = NextId(),
                IsBusiness = business,
                Password = u.Password,
                JobTitle = jobTitle,
                Company = company,
                Person = JObject.FromObject(u).ToObject<IndividualUser>()
            };
            rec.Person.CountryCode ??= "FO";
            rec.Person.LanguageCode ??= "fo";
            rec.Topics.AddRange(new[] { "all", business ? "business" : "private", "lang_" + rec.Person.LanguageCode });
            Users.Add(rec);
            return rec;
        }

        public UserRec FindUser(string email, bool business) =>
            Users.FirstOrDefault(u => u.IsBusiness == business && string.Equals(u.Person.Email?.Trim(), email?.Trim(), StringComparison.OrdinalIgnoreCase));

        public UserRec UserForToken(string token) =>
            Sessions.TryGetValue(token, out var id) ? Users.FirstOrDefault(u => u.Id == id) : null;

        public string NewSession(UserRec user)
        {
            var token = Guid.NewGuid().ToString("N") + Guid.NewGuid().ToString("N");
            Sessions[token] = user.Id;
            return token;
        }

        public void Notify(UserRec user, Notification n)
        {
            n.NotificationLogId = NextId();
            n.UserId = user.Id;
            Notifications.Add(n);
        }

        /// <summary>The owner of device-or-user lists: the user when logged in, else the device.</summary>
        public static string Owner(Call c) => c.User != null ? "user:" + c.User.Id : "device:" + (c.DeviceId ?? "unknown");

        public Payable Payable(int serviceTypeId, string reference)
        {
            // Pay customs (7) pays the same declaration the customs office filed (3), by its PO number.
            if (serviceTypeId == 7)
            {
                var ccs = Customs.FirstOrDefault(c => string.Equals(c.WisePONumber, reference?.Trim(), StringComparison.OrdinalIgnoreCase));
                return ccs == null ? null : Payable(3, ccs.CCSId.ToString());
            }
            return Payables.FirstOrDefault(p => p.ServiceTypeId == serviceTypeId && string.Equals(p.Reference, reference?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// What follows a payment: the order gets its barcode, tracking code and postage codes,
        /// and the owner a notification.
        /// </summary>
        public void MarkPaid(Payable p)
        {
            p.IsPaid = true;
            p.Attempted = false;
            p.PaidAt = DateTime.Now;
            p.TransactionRef = "T" + NextId();
            var user = Users.FirstOrDefault(u => u.Id == p.UserId);
            if (p.ServiceTypeId == 6 && SrOrders.FirstOrDefault(o => o.Order.OrderReference == p.Reference) is SrOrder sr)
            {
                var o = sr.Order;
                o.OrderStateId = 3;
                o.Barcode = (o.BarcodePrefix ?? "RR") + NextId().ToString("D9") + "FO";
                o.TrackingCode = o.Barcode;
                bool domestic = string.Equals(o.FromCountryCode ?? "FO", o.ToCountryCode ?? "FO", StringComparison.OrdinalIgnoreCase);
                o.OrderReferenceOther = domestic ? "DL" + NextId().ToString("D8") : null;
                o.IsCDSFiled = !domestic && o.CustomsItemTypes?.Count > 0;
                o.PaymentCodes = new List<KeyValuePair<string, DateTime?>>();
                int count = Math.Max(1, o.Parcels?.Count ?? 1);
                for (int i = 0; i < count; i++)
                {
                    var code = "PC" + NextId().ToString("D8");
                    o.PaymentCodes.Add(new KeyValuePair<string, DateTime?>(code, DateTime.Today.AddMonths(3)));
                    sr.Codes.Add(new PaymentCode { Code = code, ExpiryDate = DateTime.Today.AddMonths(3) });
                }
                if (o.IsCreateTrackTraceRegistration)
                    TrackRegs.Add(new TrackReg { Owner = "user:" + sr.UserId, Code = o.Barcode });
            }
            if (p.ServiceTypeId == 5 && BpOrders.FirstOrDefault(o => o.Order.OrderReference == p.Reference) is BpOrder bp)
            {
                var o = bp.Order;
                o.Barcode = (o.BarcodePrefix ?? "LX") + NextId().ToString("D9") + "FO";
                o.ExpiryDate = DateTime.Today.AddMonths(6);
                foreach (var item in o.OrderDetail)
                {
                    item.PostageCode = "P" + NextId().ToString("D9");
                    item.StampsOrderDetailId = NextId();
                }
            }
            if (p.ServiceTypeId == 3 && Customs.FirstOrDefault(c => c.CCSId.ToString() == p.Reference) is SeedCustoms ccs)
            {
                // A paid declaration's notice is a customs notice, which opens the declaration.
                user ??= FindUser(ccs.ReceiverEmail, false) ?? FindUser(ccs.ReceiverEmail, true);
                if (user != null)
                    Notify(user, new Notification { NotificationTypeId = 2, Title = ccs.SenderName, Reference = ccs.WisePONumber, CCSId = ccs.CCSId, ServiceTypeId = 3, IsPaid = true });
            }
            else if (user != null)
                Notify(user, new Notification { NotificationTypeId = 3, Title = p.Title, Reference = p.Reference, ServiceTypeId = p.ServiceTypeId, IsPaid = true });
        }

        public Country Country(string code) => Data.Countries.FirstOrDefault(c => string.Equals(c.CountryCode, code, StringComparison.OrdinalIgnoreCase));
    }
}
