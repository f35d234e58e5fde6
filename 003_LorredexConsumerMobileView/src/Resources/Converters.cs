/*
 * Resource dictionary filled from its paired XAML, which is compiled at build time rather than
 * parsed at runtime.
 */
namespace Lorredex.Consumer.Mobile.View.Resources {
    [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
    public partial class Converters : global::Xamarin.Forms.ResourceDictionary {
        public Converters() {
            // Without this call, none of the entries declared in the XAML are added.
            this.InitializeComponent();
        }
    }
}
