/*
 * Supplies the PDF viewer page's HTML and base URL from the app's bundled assets, through the
 * dependency service.
 */
using System.IO;
using System.Linq;
using Lorredex.Consumer.Mobile.View.Interface;

[assembly: Xamarin.Forms.Dependency(typeof(Lorredex.Consumer.Mobile.View.Droid.Implementations.BaseUrl))]

namespace Lorredex.Consumer.Mobile.View.Droid.Implementations
{
    public class BaseUrl : IBaseUrl
    {
        public string GetHTML()
        {
            var pdfLocation = @"pdfjs/web/horizontalviewer.html";

            // Bundled assets are not files: they are listed and read through the AssetManager.
            if (Android.App.Application.Context.Assets.List("pdfjs/web").Contains("horizontalviewer.html"))
            {
                // Returns the whole file as a string; null means the viewer page is not bundled.
                return new StreamReader(Android.App.Application.Context.Assets.Open(pdfLocation)).ReadToEnd();
            }

            return null;
        }

        public string GetUrl()
        {
            // This path points at the same assets folder, so relative references in the viewer
            // page resolve against pdfjs/web.
            return "file:///android_asset/pdfjs/web/";
        }
    }
}
