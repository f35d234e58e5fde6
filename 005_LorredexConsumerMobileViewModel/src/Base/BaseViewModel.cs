using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Lorredex.Consumer.Mobile.ViewModel.Base;

/// <summary>
/// Base of every bindable view model: raises PropertyChanged and exposes the app locale, which
/// the views bind to so translated texts refresh when the language changes.
/// </summary>
public abstract class BaseViewModel : INotifyPropertyChanged
{
    public event PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Read from MainViewModel each time, so every view model reports the current language.
    /// </summary>
    public string Locale => MainViewModel.Locale;

    /// <summary>
    /// Public, so a screen can raise a change on a child view model it owns.
    /// </summary>
    public void OnPropertyChanged([CallerMemberName] string propertyName = null)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }
}
