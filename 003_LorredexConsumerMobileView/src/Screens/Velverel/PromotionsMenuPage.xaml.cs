    using Xamarin.Forms.Xaml;
    
    namespace Lorredex.Consumer.Mobile.View.Screens.Velverel {
        
        /// <summary>
        /// Class containing logic for the XAML file at Screens\Velverel\PromotionsMenuPage.xaml.
        /// </summary>
        [global::Xamarin.Forms.Xaml.XamlCompilationAttribute(global::Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
        public partial class PromotionsMenuPage : global::Xamarin.Forms.ContentPage {
            /// <summary>
            /// This page sets no BindingContext; its Locale, command and menu-visibility bindings
            /// stay empty until one is assigned.
            /// </summary>
            public PromotionsMenuPage() {
                InitializeComponent();
            }
        }
    }
