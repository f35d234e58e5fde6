// Stand-in for the Lorredex back end's track & trace: traces answer with the events of the
// parcels in data.json (and of paid orders), and every traced or registered code is kept on the
// caller's list (the user's when a token is sent, else the device's); a logged-in user's first trace
// of a code leaves a notification with nothing to pay.
using Lorredex.Consumer.Mobile.Model.TrackTrace;

namespace LorredexApi
{
    public static class TrackTraceEndpoints
    {
        public static void Map(WebApplication app)
        {
            app.On("POST", "/api/TrackTrace/m_trace", Auth.Optional, c =>
            {
                var code = c.Input<TrackTraceRegisterInput>()?.TrackTraceCode?.Trim().ToUpperInvariant();
                if (string.IsNullOrEmpty(code)) return Api.Bad();
                Register(c, code);
                return Events(c.Store, code);
            });

            app.On("POST", "/api/TrackTrace/multiregster", Auth.Optional, c =>
            {
                var codes = c.Input<TrackTraceRegisterMultipleInput>()?.TrackTraceCodeList;
                if (codes == null) return false;
                foreach (var code in codes.Where(x => !string.IsNullOrWhiteSpace(x)))
                    Register(c, code.Trim().ToUpperInvariant());
                return true;
            });

            app.On("POST", "/api/TrackTrace/remove", Auth.Optional, c =>
            {
                var code = c.Input<TrackTraceRemoveInput>()?.TrackTraceCode?.Trim();
                string owner = Store.Owner(c);
                return c.Store.TrackRegs.RemoveAll(r => r.Owner == owner && string.Equals(r.Code, code, StringComparison.OrdinalIgnoreCase)) > 0;
            });

            app.On("POST", "/api/TrackTrace/list", Auth.Optional, c =>
            {
                string owner = Store.Owner(c);
                return c.Store.TrackRegs.Where(r => r.Owner == owner).OrderByDescending(r => r.Added).Select(r =>
                {
                    var last = Events(c.Store, r.Code).LastOrDefault();
                    return new TrackTraceRegistration
                    {
                        TrackTraceCode = r.Code,
                        ToPostcode = c.Store.Data.Parcels.FirstOrDefault(p => p.TrackTraceCode == r.Code)?.ToPostcode
                            ?? c.Store.SrOrders.FirstOrDefault(o => o.Order.Barcode == r.Code)?.Order.ToPostcode,
                        EventCategoryTypeId = last?.EventCategoryTypeId ?? 0,
                        EventCategoryTypeName = last?.EventDescription,
                        EventTypeId = last?.EventTypeId ?? 0
                    };
                }).ToList();
            });
        }

        public static void Register(Call c, string code)
        {
            string owner = Store.Owner(c);
            if (c.Store.TrackRegs.Any(r => r.Owner == owner && r.Code == code)) return;
            c.Store.TrackRegs.Add(new TrackReg { Owner = owner, Code = code });
            var last = Events(c.Store, code).LastOrDefault();
            if (c.User != null && last != null)
                c.Store.Notify(c.User, new Notification { NotificationTypeId = 1, IsPaid = true, Title = last.EventDescription, TrackTraceCode = code, Reference = code, EventTypeId = last.EventTypeId, ToPostcode = c.Store.Data.Parcels.FirstOrDefault(p => p.TrackTraceCode == code)?.ToPostcode, NotificationDateTime = last.EventDateTime });
        }

        /// <summary>A parcel's events in time order; a paid order's barcode has its booking as an event.</summary>
        public static List<ItemTrace> Events(Store store, string code)
        {
            var parcel = store.Data.Parcels.FirstOrDefault(p => string.Equals(p.TrackTraceCode, code, StringComparison.OrdinalIgnoreCase));
            if (parcel != null) return parcel.Events.OrderBy(e => e.EventDateTime).ToList();
            var order = store.SrOrders.FirstOrDefault(o => string.Equals(o.Order.Barcode, code, StringComparison.OrdinalIgnoreCase));
            var paid = order == null ? null : store.Payable(6, order.Order.OrderReference);
            if (paid?.PaidAt == null) return new List<ItemTrace>();
            return new List<ItemTrace>
            {
                new ItemTrace { ParcelSequenceNo = 1, EventCategoryTypeId = 1, EventTypeId = 1, EventDescription = "Booked with Lorredex", EventDateTime = paid.PaidAt.Value, LocationName = "Tórshavn" }
            };
        }
    }
}
