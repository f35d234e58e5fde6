/*
 * Code-behind for a track-and-trace results page that fills the result group layout from a
 * template built in code, navigates back, and toggles the tracking code between a read-only label
 * and an editor.
 */
using Lorredex.Consumer.Mobile.View.Model.Controls;
using Lorredex.Consumer.Mobile.ViewModel;
using Lorredex.Consumer.Mobile.ViewModel.ViewModels.TrackTrace;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Lorredex.Consumer.Mobile.View.Screens.TrackTrace
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TrackTraceResultsPage : ContentPage
    {
        public TrackTraceResultsPage()
        {
            InitializeComponent();
            // The template is attached after InitializeComponent because ResultGroups exists only
            // once the XAML has loaded.
            BindableLayout.SetItemTemplate(ResultGroups, CreateResultGroupTemplate());
        }

        private async void NavigateBack_Tapped(object sender, EventArgs e)
            => await MainViewModel.Navigation.NavigateBack();

        private void EditTrackTrace(object sender, EventArgs e)
        {
            if (TrackTraceCodeDisplay.IsVisible)
            {
                TrackTraceCodeDisplay.IsVisible = false;
                TrackTraceCodeEdit.IsVisible = true;
                TrackTraceCodeEdit.Focus();

                // Selection is posted to run after the focus change, so the whole code ends up
                // selected; a null Text selects nothing.
                Dispatcher.BeginInvokeOnMainThread(() =>
                {
                    TrackTraceCodeEdit.CursorPosition = 0;
                    TrackTraceCodeEdit.SelectionLength = TrackTraceCodeEdit.Text?.Length ?? 0;
                });
            }
            else
            {
                // Leaving edit mode restores the display, then calls Initialise on the bound view
                // model.
                TrackTraceCodeDisplay.IsVisible = true;
                TrackTraceCodeEdit.IsVisible = false;

                (BindingContext as TrackTraceResultViewModel).Initialise();
            }

            // The arrow is shown only while the editor is.
            TrackTraceCodeArrow.IsVisible = TrackTraceCodeEdit.IsVisible;
        }
    }
}
