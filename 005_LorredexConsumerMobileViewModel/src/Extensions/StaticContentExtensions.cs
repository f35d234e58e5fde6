/*
 * Extension methods that walk a static-content tree using URL-shaped keys: container, then locale
 * section, then private or business subsection, then category, then page or link module. Each
 * lookup finds a child by building the Url it expects from the parent's Url plus a fixed or given
 * segment and a trailing slash, so every level relies on the parent's Url already ending in "/".
 * GetPage chains GetSection and GetSubSection, then matches a category and a page. The other
 * finders start from a subsection and return a named category, and GetLinksForPage followed by
 * GetLink narrows a category to a module, first by title and then by technical name. Most finders
 * return null when their receiver or child list is null.
 */
using Lorredex.Consumer.Mobile.Model.StaticContent;
using System.Linq;

namespace Lorredex.Consumer.Mobile.ViewModel.Extensions
{
    public static class StaticContentExtensions
    {
        /// <summary>
        /// Resolves a slash-separated path of four segments after an optional leading slash. For
        /// example, "/app_en/private/foo/bar" splits to ["", "app_en", "private", "foo", "bar"].
        /// The empty first segment moves the index to 1, "app_en" selects the "en" section and
        /// "private" selects the private subsection. The category is then the one whose Url is the
        /// subsection Url plus "foo/", and the page is the one whose Url is that category Url plus
        /// "bar/".
        /// </summary>
        public static StaticContentPage GetPage(this StaticContentContainer staticContent, string path)
        {
            string[] pathSegs = path.Split('/');
            int currentIndex = 0;
            if (string.IsNullOrEmpty(pathSegs[0]))
            {
                currentIndex = 1;
            }

            StaticContentSection section = null;
            // Only an exact first segment of "app_en" picks the English section; any other value
            // falls back to the "fo" section.
            if (pathSegs[currentIndex] == "app_en")
            {
                section = staticContent.GetSection("en");
            }
            else
            {
                section = staticContent.GetSection("fo");
            }

            currentIndex++;

            // The argument is true for any segment other than "private", so an unrecognised
            // segment selects the business subsection.
            StaticContentSubSection subSecion = section.GetSubSection(pathSegs[currentIndex] != "private");

            currentIndex++;

            // The category Url must equal the subsection Url plus the segment and "/", e.g.
            // "/app_en/private/" + "foo" + "/".
            StaticContentCategory category = subSecion.Categories?.FirstOrDefault(c => c.Url == subSecion.Url + pathSegs[currentIndex] + "/");

            currentIndex++;

            return category.Pages.FirstOrDefault(p => p.Url == category.Url + pathSegs[currentIndex] + "/");
        }

        /// <summary>
        /// The locale is lowercased before the Url is built, so "EN" and "en" both match a section
        /// whose Url is "/app_en/". A null container yields null.
        /// </summary>
        public static StaticContentSection GetSection(this StaticContentContainer staticContent, string locale)
        {
            if (staticContent == null)
            {
                return null;
            }

            return staticContent.Sections.FirstOrDefault(s => s.Url == "/app_" + locale.ToLower() + "/");
        }

        /// <summary>
        /// Appends "business/" when the flag is true and "private/" otherwise to the section Url;
        /// e.g. section "/app_fo/" with false looks for "/app_fo/private/".
        /// </summary>
        public static StaticContentSubSection GetSubSection(this StaticContentSection staticContentSection, bool IsBusinessUser)
        {
            if (staticContentSection == null)
            {
                return null;
            }

            if (staticContentSection.SubSections == null)
            {
                return null;
            }

            return staticContentSection.SubSections.FirstOrDefault(s => s.Url == staticContentSection.Url + (IsBusinessUser ? "business" : "private") + "/");
        }

        /// <summary>
        /// Finds the category whose Url is the subsection Url plus "links-collection/"; a null
        /// subsection or a null category list yields null.
        /// </summary>
        public static StaticContentCategory GetLinksCollection(this StaticContentSubSection staticContentSubSection)
        {
            if (staticContentSubSection == null)
            {
                return null;
            }

            if (staticContentSubSection.Categories == null)
            {
                return null;
            }

            return staticContentSubSection.Categories.FirstOrDefault(c => c.Url == staticContentSubSection.Url + "links-collection/");
        }

        /// <summary>
        /// Maps the link type to a fixed module title and returns the content of the first module
        /// whose title, trimmed and lowercased, equals that name. The match is case-insensitive, so
        /// a title of "view order" matches ViewOrder. For a link type the switch does not list, the
        /// name stays empty, so only a module whose title is blank after trimming would match.
        /// </summary>
        public static StaticContentModuleContent GetLinksForPage(this StaticContentCategory staticContentCategory, StaticContentLinkType linkType)
        {
            if (staticContentCategory == null)
            {
                return null;
            }

            string moduleName = "";
            switch (linkType)
            {
                case StaticContentLinkType.ViewOrder:
                    moduleName = "View Order";
                    break;
                case StaticContentLinkType.UploadMissingDocuments:
                    moduleName = "Upload Missing Documents";
                    break;
                case StaticContentLinkType.Customs:
                    moduleName = "Customs";
                    break;
                case StaticContentLinkType.SendReceive:
                    moduleName = "Send & Receive";
                    break;
                case StaticContentLinkType.FindPrices:
                    moduleName = "Find Prices";
                    break;
                case StaticContentLinkType.BuyPostage:
                    moduleName = "Buy Postage";
                    break;
                case StaticContentLinkType.Homepage:
                    moduleName = "Homepage";
                    break;
                case StaticContentLinkType.Velverel:
                    moduleName = "Promotions";
                    break;
                case StaticContentLinkType.Addresses:
                    moduleName = "Address Book";
                    break;
            }

            // A null Modules list gives null here, which the check below turns into a null result.
            var link = staticContentCategory.Modules?.FirstOrDefault(mod => mod.Content.Title.Trim().ToLower() == moduleName.ToLower());

            if (link == null)
            {
                return null;
            }

            return link.Content;
        }

        /// <summary>
        /// Returns the first sub-module whose trimmed TechnicalName equals the key
        /// case-insensitively. The key itself is not trimmed, so surrounding spaces in it prevent a
        /// match.
        /// </summary>
        public static StaticContentModule GetLink(this StaticContentModuleContent staticContentModuleContent, string key)
        {
            if (staticContentModuleContent == null)
            {
                return null;
            }

            if (staticContentModuleContent.Modules == null)
            {
                return null;
            }

            return staticContentModuleContent.Modules.FirstOrDefault(mod => mod.Content.TechnicalName.Trim().ToLower() == key.ToLower());
        }

        /// <summary>
        /// Each of these properties returns its own name, which keeps these fixed key strings in
        /// one place.
        /// </summary>
        public static string Item1Link => "Item1Link";
        public static string Item2Link => "Item2Link";
        public static string Item3Link => "Item3Link";
        public static string Item4Link => "Item4Link";
        public static string Item5Link => "Item5Link";
        public static string Item6Link => "Item6Link";
        public static string Item7Link => "Item7Link";
        public static string FAQ1Link => "FAQ1Link";
        public static string FAQ2Link => "FAQ2Link";
        public static string FAQ3Link => "FAQ3Link";
        public static string FAQ4Link => "FAQ4Link";

        /// <summary>
        /// The homepage category sits at the subsection Url plus "homepage/"; a null subsection or
        /// a null category list yields null.
        /// </summary>
        public static StaticContentCategory GetHomepage(this StaticContentSubSection staticContentSubSection)
        {
            if (staticContentSubSection == null)
            {
                return null;
            }

            if (staticContentSubSection.Categories == null)
            {
                return null;
            }

            return staticContentSubSection.Categories.FirstOrDefault(c => c.Url == staticContentSubSection.Url + "homepage/");
        }

        /// <summary>
        /// The main menu is the category at "first-section/" under the subsection, not one named
        /// after the menu.
        /// </summary>
        public static StaticContentCategory GetMainMenu(this StaticContentSubSection staticContentSubSection)
        {
            if (staticContentSubSection == null)
            {
                return null;
            }

            if (staticContentSubSection.Categories == null)
            {
                return null;
            }

            return staticContentSubSection.Categories.FirstOrDefault(c => c.Url == staticContentSubSection.Url + "first-section/");
        }

        /// <summary>
        /// The payments menu is the category at the subsection Url plus "payments/".
        /// </summary>
        public static StaticContentCategory GetPaymentsMenu(this StaticContentSubSection staticContentSubSection)
        {
            if (staticContentSubSection == null)
            {
                return null;
            }

            if (staticContentSubSection.Categories == null)
            {
                return null;
            }

            return staticContentSubSection.Categories.FirstOrDefault(c => c.Url == staticContentSubSection.Url + "payments/");
        }

        /// <summary>
        /// The help menu is the category at the subsection Url plus "help/".
        /// </summary>
        public static StaticContentCategory GetHelpMenu(this StaticContentSubSection staticContentSubSection)
        {
            if (staticContentSubSection == null)
            {
                return null;
            }

            if (staticContentSubSection.Categories == null)
            {
                return null;
            }

            return staticContentSubSection.Categories.FirstOrDefault(c => c.Url == staticContentSubSection.Url + "help/");
        }
    }
}
