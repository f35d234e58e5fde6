using System.IO;
using Lorredex.Consumer.Mobile.View.Interface;

namespace Lorredex.Consumer.Mobile.View.Droid.Implementations
{
    public class BaseUrl : IBaseUrl
    {
        public string GetHTML()
        {
            var pdfLocation = @"file:///android_asset/pdfjs/web/horizontalviewer.html";

            if (File.Exists(pdfLocation))
            {
                return File.ReadAllText(pdfLocation);
            }

            return null;
        }

        public string GetUrl()
        {
            // Base folder of the bundled pdf.js viewer, used to resolve relative links in loaded
            // pages.
            return "file:///android_asset/pdfjs/web/";
        }
    }
}
