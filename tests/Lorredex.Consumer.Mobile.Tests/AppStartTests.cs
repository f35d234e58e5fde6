using System.Threading.Tasks;
using Xunit;

namespace Lorredex.Consumer.Mobile.Tests
{
    /// <summary>
    /// The app started through the phone host against the API replacement.
    /// </summary>
    public class AppStartTests
    {
        [Fact]
        public async Task TheAppReachesHomeWithItsMenuAndAFooterButtonOpensItsScreen()
        {
            using var app = await AppFixture.StartAsync();

            // A new phone: the loading page, and over it the app asks whether it may log usage.
            Assert.Contains("# LoadingPage", app.Phone.StartText);
            Assert.Contains("[Agree] [Disagree]", app.Screen);

            var home = app.Run("answer Agree");
            Assert.Contains("# HomePage", home);
            foreach (var footer in new[] { "[Spora]", "[Senda]", "[Frímerki]", "[Gjalda]", "[Tilboð]" })
                Assert.Contains(footer, home);

            var offers = app.Run("tap Tilboð");
            Assert.Contains("# BrochuresListPage", offers);
            Assert.Contains("Elektron", offers);
        }
    }
}
