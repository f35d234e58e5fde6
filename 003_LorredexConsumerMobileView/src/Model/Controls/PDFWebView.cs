using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Model.Controls
{
    /// <summary>
    /// Web view for a document address. A PDF is shown through the platform's bundled pdf.js
    /// viewer (IBaseUrl) when one is registered, else the address is loaded as it is. IsHorizontal
    /// and PageIndex are read by that viewer (pages side by side, page shown).
    /// </summary>
    public class PDFWebView : WebView
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(string), typeof(PDFWebView), null, propertyChanged: OnSourceChanged);
        public static readonly BindableProperty IsPdfProperty = BindableProperty.Create(nameof(IsPdf), typeof(bool), typeof(PDFWebView), false, propertyChanged: OnSourceChanged);
        public static readonly BindableProperty IsHorizontalProperty = BindableProperty.Create(nameof(IsHorizontal), typeof(bool), typeof(PDFWebView), false, propertyChanged: OnSourceChanged);
        public static readonly BindableProperty PageIndexProperty = BindableProperty.Create(nameof(PageIndex), typeof(int), typeof(PDFWebView), 0, BindingMode.TwoWay);

        public string Uri { get => (string)GetValue(UriProperty); set => SetValue(UriProperty, value); }
        public bool IsPdf { get => (bool)GetValue(IsPdfProperty); set => SetValue(IsPdfProperty, value); }
        public bool IsHorizontal { get => (bool)GetValue(IsHorizontalProperty); set => SetValue(IsHorizontalProperty, value); }
        public int PageIndex { get => (int)GetValue(PageIndexProperty); set => SetValue(PageIndexProperty, value); }

        private static void OnSourceChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var view = (PDFWebView)bindable;
            if (string.IsNullOrEmpty(view.Uri))
            {
                return;
            }

            Interface.IBaseUrl baseUrl = view.IsPdf ? DependencyService.Get<Interface.IBaseUrl>() : null;
            if (baseUrl != null)
            {
                string viewer = view.IsHorizontal ? "horizontalviewer.html" : "viewer.html";
                view.Source = new UrlWebViewSource { Url = $"{baseUrl.GetUrl()}{viewer}?file={System.Uri.EscapeDataString(view.Uri)}" };
            }
            else
            {
                view.Source = new UrlWebViewSource { Url = view.Uri };
            }
        }
    }
}
