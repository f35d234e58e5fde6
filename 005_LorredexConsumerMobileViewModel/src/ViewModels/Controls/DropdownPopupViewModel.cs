/*
 * Drives a searchable picker popup and hands the choice back through a TaskCompletionSource. The
 * constructor prepends an empty-titled item to the caller's list, keeps that list as the
 * unfiltered source, and shows the items that Search accepts for the initial null text. Each
 * change to PickerSearchText refills PickerItems in place from the unfiltered list. Selecting
 * completes the task with the item and closing completes it with null, each after closing the
 * popup.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Lorredex.Consumer.Mobile.Model.UI;
using Lorredex.Consumer.Mobile.ViewModel.Base;

namespace Lorredex.Consumer.Mobile.ViewModel.ViewModels.Controls
{
    public class DropdownPopupViewModel : BasePopupViewModel
    {
        private ObservableCollection<PickerItem> unfilteredPickerItems;
        private string pickerSearchText;

        public ObservableCollection<PickerItem> PickerItems { get; set; }
        public string PickerTitle { get; set; }
        public Command<PickerItem> OnPickerSelectCommand { get; set; }
        public Command Test { get; set; }

        public string PickerSearchText
        {
            get => pickerSearchText;
            set
            {
                if (pickerSearchText == value)
                {
                    return;
                }
                pickerSearchText = value;

                filter();

                OnPropertyChanged(nameof(PickerItems));
            }
        }

        private void filter()
        {
            // The visible collection is refilled rather than replaced, so views bound to it see
            // the change. An item stays when Search matches the text or any of its search keys
            // matches.
            PickerItems.Clear();
            foreach (var item in unfilteredPickerItems)
            {
                if (item.Search(pickerSearchText))
                {
                    PickerItems.Add(item);
                }
                else if (item.HasMatchingSearchKey(pickerSearchText)) // We also want to show any items with matching search keys
                {
                    PickerItems.Add(item);
                }
            }
        }

        public DropdownPopupViewModel(ObservableCollection<PickerItem> pickerItems, string title, TaskCompletionSource<PickerItem> taskCompletionSource)
        {
            //Adding "None" option by default
            pickerItems.Insert(0, new PickerItem(string.Empty, -1));
            OnPickerSelectCommand = new Command<PickerItem>(item =>
            {
                closePopup();             

                // TrySetResult ignores a second completion, for example a close after a select,
                // instead of throwing.
                taskCompletionSource.TrySetResult(item);
            });
            ClosePopupCommand = new Command(() =>
            {
                closePopup();

                // Null means the popup was dismissed without a choice, which differs from the
                // inserted empty-titled item, since that one is returned as a real item.
                taskCompletionSource.TrySetResult(null);
            });

            unfilteredPickerItems = pickerItems;
            // The search text is still null at this point, so what appears first depends on how
            // PickerItem.Search treats null.
            PickerItems = new ObservableCollection<PickerItem>(unfilteredPickerItems.Where(item => item.Search(pickerSearchText)));
            PickerTitle = title;

            OnPropertyChanged(nameof(PickerItems));
            OnPropertyChanged(nameof(PickerTitle));
            OnPropertyChanged(nameof(OnPickerSelectCommand));
        }

    }
}
