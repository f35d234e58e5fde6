using System;
namespace Lorredex.Consumer.Mobile.ViewModel.Models
{
    using Lorredex.Consumer.Mobile.ViewModel.Base;
    using System.Windows.Input;
    /// <summary>
    /// A single menu entry with a title, an optional description, a command and three icon
    /// variants.
    /// </summary>
    public class MenuItem : BaseViewModel
    {
        /// <summary>
        /// Defines the title
        /// </summary>
        private string title;

        /// <summary>
        /// Defines the description
        /// </summary>
        private string description;

        /// <summary>
        /// Defines the command
        /// </summary>
        private ICommand command;

        /// <summary>
        /// Defines the icon
        /// </summary>
        private string icon;

        /// <summary>
        /// Defines the iconTransparent
        /// </summary>
        private string iconTransparent;

        /// <summary>
        /// Defines the iconHighlighted
        /// </summary>
        private string iconHighlighted;

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItem"/> class.
        /// </summary>
        public MenuItem()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MenuItem"/> class.
        /// </summary>
        /// <param name="title">The <see cref="string"/></param>
        /// <param name="command">The <see cref="ICommand"/></param>
        public MenuItem(string title, ICommand command)
        {
            // Assigned through the setters, so each raises PropertyChanged.
            this.Title = title;
            this.Command = command;
        }

        /// <summary>
        /// Only Title and Description are re-raised, and their stored strings are not changed. Any
        /// new-language text must come from how the view resolves them. Icons and Command are not
        /// re-raised.
        /// </summary>
        public void HandleLocaleChange()
        {
            this.OnPropertyChanged(nameof(this.Title));
            this.OnPropertyChanged(nameof(this.Description));
        }

        /// <summary>
        /// Gets or sets the Title
        /// </summary>
        public string Title
        {
            get => this.title;
            set
            {
                // The comparison is ordinal, so a change only in letter case still counts as a
                // change. An equal value raises no event.
                if (string.Equals(this.title, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.title = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        public string Description
        {
            get => this.description;
            set
            {
                if (string.Equals(this.description, value, StringComparison.Ordinal))
                {
                    return;
                }
                this.description = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Command
        /// </summary>
        public ICommand Command
        {
            get => this.command;
            set
            {
                // object.Equals falls back to reference equality unless the command type overrides
                // Equals. A new command instance with the same behaviour still raises the event.
                if (object.Equals(this.command, value))
                {
                    return;
                }
                this.command = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the Icon
        /// </summary>
        public string Icon
        {
            get => this.icon;
            set
            {
                if (string.Equals(this.icon, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.icon = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the IconTransparent
        /// </summary>
        public string IconTransparent
        {
            get => this.iconTransparent;
            set
            {
                if (string.Equals(this.iconTransparent, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.iconTransparent = value;
                this.OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets or sets the IconHighlighted
        /// </summary>
        public string IconHighlighted
        {
            get => this.iconHighlighted;
            set
            {
                if (string.Equals(this.iconHighlighted, value, StringComparison.Ordinal))
                {
                    return;
                }

                this.iconHighlighted = value;
                this.OnPropertyChanged();
            }
        }

    }
}
