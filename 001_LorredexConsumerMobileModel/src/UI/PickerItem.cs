using System.Collections.Generic;
using System.Linq;

namespace Lorredex.Consumer.Mobile.Model.UI
{
    /// <summary>
    /// Represents an item in a picker.
    /// </summary>
    public class PickerItem
    {
        /// <summary>
        /// Parameterless constructor leaves every property null, so Search would throw on a null
        /// Title until one is set.
        /// </summary>
        public PickerItem()
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PickerItem"/> class.
        /// </summary>
        /// <param name="title">The title.</param>
        /// <param name="id">The identifier.</param>
        /// <param name="subtitle">The subtitle.</param>
        /// <param name="searchKeys">The search keys.</param>
        public PickerItem(string title, object id, string subtitle = null, List<string> searchKeys = null)
        {
            this.Title = title;
            this.ID = id;
            this.Subtitle = subtitle;
            this.SearchKeys = searchKeys;
        }

        /// <summary>
        /// Determines whether this instance has matching search key specified by parameter key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public bool HasMatchingSearchKey(string key)
        {
            if (SearchKeys == null || SearchKeys.Count == 0)
                return false;
            // Both sides are lowered so the match ignores case; a null key throws here once the
            // list is non-empty.
            key = key.ToLower();
            // Substring match, so a key of "fa" matches a search key "Faroe"; a null entry in
            // SearchKeys throws.
            return SearchKeys.Any(k => k.ToLower().Contains(key));
        }

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>
        /// The title.
        /// </value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the subtitle.
        /// </summary>
        /// <value>
        /// The subtitle.
        /// </value>
        public string Subtitle { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has no subtitle.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance has no subtitle; otherwise, <c>false</c>.
        /// </value>
        public bool HasNoSubtitle
        {
            get
            {
                return string.IsNullOrEmpty(this.Subtitle);
            }
        }

        /// <summary>
        /// Gets or sets the search keys.
        /// </summary>
        /// <value>
        /// The search keys.
        /// </value>
        public List<string> SearchKeys { get; set; }

        /// <summary>
        /// Gets or sets the icon.
        /// </summary>
        /// <value>
        /// The icon.
        /// </value>
        public string Icon { get; set; }

        /// <summary>
        /// Gets or sets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        public object ID { get; set; }

        /// <summary>
        /// Searches the specified key.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public bool Search(string key)
        {
            // An empty or whitespace key matches every item, so a blank search shows the full
            // list.
            if (string.IsNullOrWhiteSpace(key))
                return true;

            key = key.ToLower();
            // Title is lowered without a null check, so an item must have a Title before it is
            // searched.
            if (this.Title.ToLower().Contains(key))
                return true;

            // Subtitle is optional and is skipped when blank; SearchKeys are not checked by this
            // method.
            if (!string.IsNullOrWhiteSpace(this.Subtitle) && this.Subtitle.ToLower().Contains(key))
                return true;

            return false;
        }
    }

}
