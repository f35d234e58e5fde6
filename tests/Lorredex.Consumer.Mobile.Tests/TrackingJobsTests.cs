using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.Enum.Customs;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.SendReceive.Specification;
using LorredexApi;
using Microsoft.Extensions.DependencyInjection;
using Xamarin.Forms;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// Track a parcel, the tracked list, the barcode scanner, notifications and my activity, and the
    /// document viewer, done through the phone host against the API replacement.
    /// </summary>
    public class TrackingJobsTests
    {
        private static async Task<AppFixture> StartAsync(bool loggedIn = false)
        {
            var app = await AppFixture.StartAsync();
            app.Run("answer " + T("app_usage.agree"));
            if (loggedIn)
            {
                app.Run("tap " + T("homepage.log_in"));
                app.Run("type " + T("login.email") + " anna@example.fo");
                app.Run("type " + T("login.password") + " Test1234!");
                var home = app.Run("tap " + T("login.submit"));
                if (home.Contains("does not take taps"))
                    home = app.Run("tap " + T("login.submit") + " #2");
                Assert.Contains("# HomePage", home);
            }
            return app;
        }

        // What the screen shows for a translation key (the dictionaries are not this test's).
        private static string T(string key) => MainViewModel.TranslationManager.GetTranslation(key);

        private static string Track(AppFixture app, string code) => app.Run("type " + T("homepage.enter_tracking_number") + " " + code);

        private static Store Store(AppFixture app) => app.Api.Services.GetRequiredService<Store>();

        private static string Owner(AppFixture app, string email) => "user:" + Store(app).Users.Single(u => u.Person.Email == email).Id;

        // The first parcel's events show, the second parcel's open when tapped; the code is kept on the device's list.
        [Fact]
        public async Task TrackingACodeShowsEachParcelsEventsAndKeepsTheCode()
        {
            using var app = await StartAsync();

            var result = Track(app, "LX555666777FO");
            Assert.Contains("# TrackTraceResultsPage", result);
            Assert.Contains("In transit (Runavík)", result);
            Assert.DoesNotContain("Delivery attempted, nobody at home", result);
            Assert.Contains("Delivery attempted, nobody at home (Runavík)", app.Run("tap " + T("track_trace.item") + " 2"));

            var registration = Assert.Single(Store(app).TrackRegs);
            Assert.Equal("LX555666777FO", registration.Code);
            Assert.StartsWith("device:", registration.Owner);
        }

        // Mistakes: a blank code is refused before any call, an unknown code has no results.
        [Fact]
        public async Task ABlankCodeIsRefusedAndAnUnknownCodeHasNoResults()
        {
            using var app = await StartAsync();

            var alert = app.Run("tap search_arrow.svg");
            Assert.Contains("# alert", alert);
            Assert.Contains(T("track_trace.no_code_given_error"), alert);
            Assert.Contains("# HomePage", app.Run("answer " + T("alert.ok")));
            Assert.Empty(Store(app).TrackRegs);

            var unknown = Track(app, "NOPE123");
            Assert.Contains("# TrackTraceResultsPage", unknown);
            Assert.Contains(T("track_trace.id_not_found_error"), unknown);
            Assert.DoesNotContain("[" + T("track_trace.item") + " 1]", unknown);
        }

        // The user's tracked codes list with their latest status; Delete removes one here and in the API.
        [Fact]
        public async Task TheTrackedListShowsTheUsersCodesAndDeleteRemovesOne()
        {
            using var app = await StartAsync(loggedIn: true);
            Track(app, "RR123456785FO");
            app.Run("back");
            Track(app, "LX555666777FO");
            app.Run("back");

            var list = app.Run("tap " + T("menu.track"));
            Assert.Contains("# TrackTraceListPage", list);
            Assert.Contains("LX555666777FO", list);
            Assert.Contains(T("track_trace.status") + ": " + T("track_trace.ready_to_collect"), list);

            // Newest first: the first Delete is LX555666777FO's.
            var after = app.Run("tap " + T("track_trace.delete") + " #1");
            Assert.DoesNotContain("LX555666777FO", after);
            Assert.Contains("RR123456785FO", after);
            var owner = Owner(app, "anna@example.fo");
            Assert.Equal(new[] { "RR123456785FO" }, Store(app).TrackRegs.Where(r => r.Owner == owner).Select(r => r.Code));

            // The row's arrow (the first arrow is the search box's) opens the code's trace.
            Assert.Contains("Ready to collect at post office (Klaksvík)", app.Run("tap menu_arrow_blue.svg #2"));

            // With the service out of reach, Delete keeps the row and leaves the list usable.
            app.Run("back");
            await app.Api.StopAsync();
            var offline = app.Run("tap " + T("track_trace.delete") + " #1");
            Assert.DoesNotContain("crash", offline);
            Assert.DoesNotContain("(busy)", offline);
            Assert.Contains("RR123456785FO", offline);
        }

        // An empty reading leaves the scanner open; the first code read is tracked.
        [Fact]
        public async Task AScannedBarcodeIsTracked()
        {
            using var app = await StartAsync();

            Assert.Contains("(scanner)", app.Run("tap m_track_b.svg"));
            Assert.Contains("# ScanPage", app.Run("scan "));

            var result = app.Run("scan CP987654321DK");
            Assert.Contains("# TrackTraceResultsPage", result);
            Assert.Contains("Arrived in the Faroe Islands (Tórshavn)", result);
            Assert.Equal("CP987654321DK", Assert.Single(Store(app).TrackRegs).Code);
        }

        // The notifications list; Mark all read marks them in the API; a track notification opens the trace; Delete all empties it.
        [Fact]
        public async Task NotificationsAreReadOpenedAndDeleted()
        {
            using var app = await StartAsync(loggedIn: true);
            Track(app, "RR123456785FO");
            app.Run("back");
            app.Run("tap h_profile.svg");

            var list = app.Run("tap " + T("homepage.notifications") + " (0)");
            Assert.Contains("# MyActivityPage", list);
            Assert.Contains(T("track_trace.ready_to_collect"), list);
            Assert.Contains("PO-2026-0501", list);
            var anna = Store(app).Users.Single(u => u.Person.Email == "anna@example.fo").Id;
            var notifications = Store(app).Notifications.Where(n => n.UserId == anna).ToList();
            Assert.Equal(3, notifications.Count);

            app.Run("tap " + T("my_activity.notifications.mark_all_read"));
            Assert.All(notifications, n => Assert.True(n.IsRead));

            Assert.Contains("# TrackTraceResultsPage", app.Run("tap menu_arrow_blue.svg"));
            app.Run("back");
            var empty = app.Run("tap " + T("my_activity.notifications.delete_all"));
            Assert.DoesNotContain("RR123456785FO", empty);
            Assert.All(notifications, n => Assert.True(n.IsDeleted));
        }

        // My activity shows the user's cards, filtered by type and by date.
        [Fact]
        public async Task MyActivityFiltersItsCardsByTypeAndDate()
        {
            using var app = await StartAsync(loggedIn: true);
            Track(app, "RR123456785FO");
            app.Run("back");
            app.Run("tap h_profile.svg");

            var all = app.Run("tap " + T("homepage.my_activity"));
            Assert.Contains("RR123456785FO", all);
            Assert.Contains("PO-2026-0501", all);
            Assert.Contains("PO-2026-0502", all);

            var customs = app.Run("tap ic_tracking_customs.svg");
            Assert.DoesNotContain("RR123456785FO", customs);
            Assert.Contains("PO-2026-0502", customs);

            app.Run("tap ic_tracking_all.svg");
            app.Run("tap ic_tracking_filter_primary.svg");
            var fromDate = app.Run("pick FromDatePicker 2026-12-02");
            Assert.Contains("(o) Specific dates (below)", fromDate);
            Assert.DoesNotContain("PO-2026-0501", fromDate);
            Assert.Contains("RR123456785FO", fromDate);
        }

        // A tapped push notification and an app link each open their screen.
        [Fact]
        public async Task APushNotificationTapAndAnAppLinkOpenTheirScreens()
        {
            using var app = await StartAsync();

            Device.BeginInvokeOnMainThread(async () => await MainViewModel.OpenTrackTraceNotification("RR123456785FO"));
            var trace = app.Run("show");
            Assert.Contains("# TrackTraceResultsPage", trace);
            Assert.Contains("Ready to collect at post office (Klaksvík)", trace);

            Assert.Contains("# TrackTraceListPage", app.Run("link postaappin://urldata?feature=6"));
            // A feature that is no number is ignored.
            Assert.Contains("# TrackTraceListPage", app.Run("link postaappin://urldata?feature=track"));
        }

        // With no measurement from the platform, Finish hands back nothing: the parcel keeps its sizes and a cancel is recorded.
        [Fact]
        public async Task AnArMeasurementWithoutAReadingLeavesTheParcelsSizes()
        {
            using var app = await StartAsync();
            var parcel = new SendRecieveItem(1, () => { }) { Length = 30, Width = 20, Height = 10 };

            Device.BeginInvokeOnMainThread(() => parcel.ARMeasurementCommand.Execute(null));
            Assert.Contains("# AugmentedRealityPage", app.Run("show"));

            Assert.Contains("# HomePage", app.Run("tap " + T("ar.finish")));
            Assert.Equal((30, 20, 10), (parcel.Length, parcel.Width, parcel.Height));
            Assert.Equal("Cancelled AR Measurement", MainViewModel.UserActivity.Last().UserActions.Last().Label);
        }

        // A paid customs declaration's receipt opens in the PDF viewer, and Share hands the downloaded file to the phone.
        [Fact]
        public async Task ADownloadedReceiptOpensInThePdfViewerAndIsShared()
        {
            using var app = await StartAsync(loggedIn: true);
            await app.MarkPaid(3, "501");

            Device.BeginInvokeOnMainThread(async () => await MainViewModel.OpenCustomsNotification(501, CustomsNotificationReason.PaymentRequired));
            Assert.Contains("[" + T("view_ccs_submission.view_receipt") + "]", app.Run("show"));

            var viewer = app.Run("tap " + T("view_ccs_submission.view_receipt"));
            Assert.Contains("# PDFViewerPage", viewer);
            Assert.Contains("PO-2026-0501", viewer);
            var shared = app.Run("tap " + T("view_pdf.share"));
            var line = shared.Split('\n').Single(l => l.StartsWith("share "));
            var file = line.Substring("share ".Length);
            Assert.EndsWith("Receipt_PO-2026-0501.pdf", file);
            Assert.StartsWith("%PDF", File.ReadAllText(file));
        }
    }
}
