/*
 * Gives the compiled brochure page a BindingContext that returns its binding context typed as
 * BaseViewModel.
 */
using Lorredex.Consumer.Mobile.Model;
using Lorredex.Consumer.Mobile.ViewModel.Velverel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Lorredex.Consumer.Mobile.View.Bases;

namespace Lorredex.Consumer.Mobile.View.Screens.Velverel
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ViewBrochurePage : ContentPage
    {
        /// <summary>
        /// The as cast yields null when no context is set or it isn't a BaseViewModel; code
        /// referencing the page as ContentPage still sees the untyped base property.
        /// </summary>
        public new BaseViewModel BindingContext => base.BindingContext as BaseViewModel;
    }
}
