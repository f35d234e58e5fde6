/*
 * Shows a page that hands an optional three-part size back to whoever opened it, by completing a
 * task the opener can await. The finish command is held in a two-way bindable property, so a
 * binding can replace it, and the page's button runs it with null.
 */
using System;
using System.Numerics;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.Utility
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AugmentedRealityPage : ContentPage
    {
        public static BindableProperty FinishCommandProperty =
            BindableProperty.Create("FinishCommand", typeof(Command<Vector3?>), typeof(AugmentedRealityPage), null, BindingMode.TwoWay);

        /// <summary>
        /// Leaves TaskCompletionSource and FinishCommand null unless a binding sets the command, so
        /// the button then does nothing.
        /// </summary>
        public AugmentedRealityPage()
        {
            InitializeComponent();
        }

        public AugmentedRealityPage(TaskCompletionSource<Vector3?> taskCompletionSource)
        {
            InitializeComponent();
            TaskCompletionSource = taskCompletionSource;
            // Completes the opener's task with the measured size. A second call is ignored, because
            // the task completes only once.
            FinishCommand = new Command<Vector3?>((dimensions) => { TaskCompletionSource.TrySetResult(dimensions); });
        }

        public TaskCompletionSource<Vector3?> TaskCompletionSource { get; }

        /// <summary>
        /// Reads the view model's static value on each access rather than storing it on the page.
        /// </summary>
        public string Locale => Lorredex.Consumer.Mobile.ViewModel.MainViewModel.Locale;

        public Command<Vector3?> FinishCommand
        {
            get => (Command<Vector3?>)GetValue(FinishCommandProperty);
            set => SetValue(FinishCommandProperty, value);
        }

        void Button_Clicked(object sender, EventArgs e)
        {
            // Passing null makes the awaited task end with no size; the null check stops a page
            // without a command from throwing.
            FinishCommand?.Execute(null);
        }
    }
}
