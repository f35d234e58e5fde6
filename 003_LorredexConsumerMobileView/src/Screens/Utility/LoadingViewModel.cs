/*
 * Describes the loading screen to the screen framework: it identifies as the Loading screen, files
 * metrics under the Security feature, and has no screen requirements. Locale-change, resume and
 * start events go straight to base-class handlers with no added work.
 */
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    public class LoadingViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.Loading;
        public override MetricAppFeature AppFeature => MetricAppFeature.Security;
        /// <summary>
        /// No section is given, so metrics stay at the feature level only.
        /// </summary>
        public override MetricAppFeatureSection? AppFeatureSection => null;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        public override void HandleLocaleChange()
        {
            base.handleLocaleChange();
        }

        public override void OnResume()
        {
            base.onResume();
        }

        public override void OnStart()
        {
            base.onStart();
        }
    }
}
