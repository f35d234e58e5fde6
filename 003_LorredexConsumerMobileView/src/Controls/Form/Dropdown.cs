/*
 * Builds a framed row with the current text on the left and an arrow icon on the right, and the
 * tap handler on the frame drives the whole control. Open reads Items, or else awaits ItemsAsync,
 * and sends the list to the navigation popup. A non-null pick is written to SelectedItem, which
 * calls Refresh to update the label. Refresh also runs when Title or Placeholder changes and once
 * at the end of the constructor, so the label never waits for a binding to show text.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel;
using Xamarin.Forms;

namespace Lorredex.Consumer.Mobile.View.Controls.Form
{
    /// <summary>
    /// Shows the selected item's title (or the placeholder, else the dropdown's title); a tap opens the app's dropdown popup
    /// with Items, or with the list ItemsAsync loads, and the chosen item becomes SelectedItem.
    /// </summary>
    public class Dropdown : ContentView
    {
        /// <summary>
        /// Title and Placeholder both feed the label's fallback text, so a change to either one
        /// refreshes it.
        /// </summary>
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Dropdown), null, propertyChanged: (b, o, n) => ((Dropdown)b).Refresh());
        public static readonly BindableProperty PlaceholderProperty = BindableProperty.Create(nameof(Placeholder), typeof(string), typeof(Dropdown), null, propertyChanged: (b, o, n) => ((Dropdown)b).Refresh());
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(IEnumerable<PickerItem>), typeof(Dropdown), null);
        /// <summary>
        /// Open awaits this task each time the popup opens; once the task has completed, awaiting
        /// it again returns the same list without loading it again.
        /// </summary>
        public static readonly BindableProperty ItemsAsyncProperty = BindableProperty.Create(nameof(ItemsAsync), typeof(Task<ObservableCollection<PickerItem>>), typeof(Dropdown), null);
        /// <summary>
        /// TwoWay sends a pick made in the popup back to the bound view model, and propertyChanged
        /// updates the label.
        /// </summary>
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(PickerItem), typeof(Dropdown), null, BindingMode.TwoWay, propertyChanged: (b, o, n) => ((Dropdown)b).Refresh());

        private readonly Label text;

        public Dropdown()
        {
            text = new Label { VerticalOptions = LayoutOptions.Center };
            // A dynamic resource, so the label takes its style from the app resources and follows
            // any later change to them.
            text.SetDynamicResource(StyleProperty, "H3Charcoal");

            var arrow = new FFImageLoading.Svg.Forms.SvgCachedImage
            {
                Source = (ImageSource)new FFImageLoading.Forms.ImageSourceConverter().ConvertFromInvariantString("resource://Lorredex.Consumer.Mobile.View.assets.icons.form.dropdown_arrow.svg"),
                WidthRequest = 20,
                HorizontalOptions = LayoutOptions.End,
            };

            var grid = new Grid { HeightRequest = 40 };
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            // Fixed at 20 to match the arrow's WidthRequest; the star column gives the label the
            // rest of the width.
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = 20 });
            grid.Children.Add(text, 0, 0);
            grid.Children.Add(arrow, 1, 0);

            var frame = new Frame { Padding = new Thickness(10, 0), CornerRadius = 0, HasShadow = false, Content = grid };
            frame.SetDynamicResource(Frame.BorderColorProperty, "LightGrey1");
            var tap = new TapGestureRecognizer();
            tap.Tapped += async (s, e) => await Open();
            frame.GestureRecognizers.Add(tap);

            Content = frame;
            // The defaults do not raise propertyChanged, so this call sets the first text and the
            // dimmed look.
            Refresh();
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public string Placeholder { get => (string)GetValue(PlaceholderProperty); set => SetValue(PlaceholderProperty, value); }
        public IEnumerable<PickerItem> Items { get => (IEnumerable<PickerItem>)GetValue(ItemsProperty); set => SetValue(ItemsProperty, value); }
        public Task<ObservableCollection<PickerItem>> ItemsAsync { get => (Task<ObservableCollection<PickerItem>>)GetValue(ItemsAsyncProperty); set => SetValue(ItemsAsyncProperty, value); }
        public PickerItem SelectedItem { get => (PickerItem)GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }

        /// <summary>
        /// Closing the popup without a choice keeps the current selection.
        /// </summary>
        public async Task Open()
        {
            IEnumerable<PickerItem> items = Items;
            // Items takes precedence; ItemsAsync is awaited only when Items is null.
            if (items == null && ItemsAsync != null)
            {
                items = await ItemsAsync;
            }

            // With neither list set, the popup still opens, with an empty list, under the
            // dropdown's Title.
            PickerItem picked = await MainViewModel.Navigation.OpenDropdownAsync(items ?? new List<PickerItem>(), Title);
            if (picked != null)
            {
                SelectedItem = picked;
            }
        }

        private void Refresh()
        {
            // Example: with no selection, Placeholder "Choose" and Title "Country", the label
            // shows "Choose"; with no placeholder either, it shows "Country".
            text.Text = SelectedItem?.Title ?? Placeholder ?? Title;
            // Placeholder or title text is shown at half opacity, and only a real selection is
            // shown at full strength.
            text.Opacity = SelectedItem == null ? 0.5 : 1;
        }
    }
}
