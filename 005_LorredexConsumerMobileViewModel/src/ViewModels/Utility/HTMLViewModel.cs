/*
 * Builds the title and HTML for a static content viewer screen. The first constructor takes a page
 * object, and the second looks the page up by URL in the shared static content. Either way only
 * the first module's HTML is used. SetHTML rewrites root-relative image sources to the CDN base.
 * When asked, it also wraps the fragment in a full document whose head loads the global scripts
 * and stylesheets, and then stores the result in HTML for binding.
 */
using System;
using System.Linq;
using Lorredex.Consumer.Mobile.Model.Enum;
using Lorredex.Consumer.Mobile.Model.Metrics;
using Lorredex.Consumer.Mobile.Model.StaticContent;
using Lorredex.Consumer.Mobile.ViewModel.Base;
using Lorredex.Consumer.Mobile.ViewModel.Enum;
using Lorredex.Consumer.Mobile.ViewModel.Extensions;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Utility
{
    public class HTMLViewModel : ScreenViewModel
    {
        public override ScreenType ScreenType => ScreenType.HtmlViewer;
        public override MetricAppFeature AppFeature => MetricAppFeature.Application;
        public override MetricAppFeatureSection? AppFeatureSection => MetricAppFeatureSection.StaticContentPage;
        public override ScreenRequirements ScreenRequirements => ScreenRequirements.NoRequirements;

        /// <summary>
        /// Lifecycle overrides only forward to the base class helpers.
        /// </summary>
        public override void HandleLocaleChange() => handleLocaleChange();
        public override void OnResume() => onResume();
        public override void OnStart() => onStart();


        private string _title;
        public string Title
        {
            get { return _title; }
            set
            {
                if (string.Equals(_title, value, StringComparison.Ordinal))
                    return;
                _title = value;
                OnPropertyChanged(nameof(Title));
            }
        }

        private string _html;
        public string HTML
        {
            get { return _html; }
            set
            {
                if (string.Equals(_html, value, StringComparison.Ordinal))
                    return;
                _html = value;
                OnPropertyChanged(nameof(HTML));
            }
        }


        /// <summary>
        /// Uses only the first module's HTML; a page with no modules yields null, which SetHTML
        /// treats as empty.
        /// </summary>
        public HTMLViewModel(StaticContentPage staticContentPage)
        {
            Title = staticContentPage.Title;
            SetHTML(staticContentPage.Modules?.FirstOrDefault()?.HTML, true);
        }

        /// <summary>
        /// Looks the page up in MainViewModel.Instance.StaticContent and dereferences both that
        /// object and the returned page without a null check.
        /// </summary>
        public HTMLViewModel(string staticContentUrl)
        {
            StaticContentPage staticContentPage = MainViewModel.Instance.StaticContent.GetPage(staticContentUrl);
            Title = staticContentPage.Title;
            SetHTML(staticContentPage.Modules?.FirstOrDefault()?.HTML, true);
        }

        /// <summary>
        /// Uses the loaded static content's CDN value, or a fixed base URL when no static content
        /// is available.
        /// </summary>
        string GetCDNPath()
        {
            if (MainViewModel.Instance.StaticContent != null)
                return MainViewModel.Instance.StaticContent.CDN;
            else
                return "https://static-content.example";
        }

        void SetHTML(string htmlPageString, bool includeStaticContentWrapper = false)
        {
            // The CDN base is inserted just before the path, so it needs no trailing slash.
            var cdn = GetCDNPath();

            // Turns root-relative image paths into absolute CDN paths, e.g. img src=&quot;/a.png
            // becomes img src=&quot;{cdn}/a.png.
            htmlPageString = (htmlPageString ?? string.Empty).Replace("img src=&quot;/", "img src=&quot;" + cdn + "/");

            if (includeStaticContentWrapper)
            {
                var head = "&lt;html&gt;&lt;head&gt;&lt;meta charset=\"UTF-8\"&gt;";
                // GlobalJs is split on ';' and each entry becomes a script tag, e.g. "a.js;b.js"
                // gives two tags. With no static content the ?? falls back to an empty array, so
                // no tags are added.
                foreach (var js in MainViewModel.Instance.StaticContent?.GlobalJs.Split(';') ?? Array.Empty<string>())
                {
                    head += "&lt;script src=&quot;" + js + "&quot; type=&quot;text/javascript&quot;&gt;&lt;/script&gt;";
                }

                // The same splitting is done for GlobalCss, producing stylesheet link tags after
                // all the script tags, in list order.
                foreach (var css in MainViewModel.Instance.StaticContent?.GlobalCss.Split(';') ?? Array.Empty<string>())
                {
                    head += "&lt;link rel=&quot;stylesheet&quot; type=&quot;text/css&quot; href=&quot;" + css + "&quot;&gt;";
                }

                head += "&lt;/head&gt;&lt;body&gt;";

                string endOfBodyTag = "&lt;/body&gt;&lt;/html&gt;";

                // The wrapped result is head, then the page fragment as the body, then the closing
                // body and html tags.
                htmlPageString = head +
                htmlPageString + endOfBodyTag;
            }



            // Assigned once at the end, so bindings see only the finished markup.
            HTML = htmlPageString;
        }
    }
}
