/*
 * Loads the page's XAML at runtime, then binds the PageRoot field to the element named "PageRoot".
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlFilePath("Screens\\Velverel\\ProductsListPage.xaml")]
    public partial class ProductsListPage : ContentPage
    {
        private void __InitComponentRuntime()
        {
            Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ProductsListPage));
            // This lookup must follow the XAML load, because named elements exist only after it.
            PageRoot = this.FindByName<ContentPage>("PageRoot");
        }
    }
}
