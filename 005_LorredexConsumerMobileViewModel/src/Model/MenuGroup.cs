/*
 * Holds one named group of menu entries for binding; each setter raises a change notice only when
 * the value really changes, and a locale switch re-announces the texts of the group and its
 * entries.
 */
using System;
namespace Lorredex.Consumer.Mobile.ViewModel.Models
{
    using Lorredex.Consumer.Mobile.ViewModel.Base;
    using System.Collections.ObjectModel;
    public class MenuGroup : BaseViewModel
    {
        private string groupName;

        public string GroupName
        {
            get => groupName;
            set
            {
                if (string.Equals(groupName, value, StringComparison.Ordinal))
                {
                    return;
                }

                groupName = value;
                OnPropertyChanged();
            }
        }
        private ObservableCollection<MenuItem> items;

        public ObservableCollection<MenuItem> MenuItems
        {
            get => items;
            set
            {
                if (object.Equals(items, value))
                {
                    return;
                }

                items = value;
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Prompts bindings to read GroupName and every item's Title and Description again;
        /// MenuItems must be set first, as a null collection throws in the loop.
        /// </summary>
        public void HandleLocaleChange()
        {
            OnPropertyChanged(nameof(GroupName));
            foreach (var item in MenuItems)
            {
                item.HandleLocaleChange();
            }
        }


    }
}
