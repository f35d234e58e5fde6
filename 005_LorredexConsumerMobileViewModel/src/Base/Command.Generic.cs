using System;
using System.Globalization;
using System.Windows.Input;

namespace Lorredex.Consumer.Mobile.ViewModel.Base;

/// <summary>
/// Command whose action takes a typed parameter. Text is converted to a simple type, so XAML's
/// CommandParameter="True" reaches a Command&lt;bool&gt; as true; any other parameter of another
/// type is passed on as the type's default value.
/// </summary>
public class Command<T> : ICommand
{
    private readonly Func<T, bool> canExecute;

    public Action<T> Action { get; set; }

    /// <summary>
    /// Never raised: whether the command can run does not change after it is made.
    /// </summary>
    public event EventHandler CanExecuteChanged { add { } remove { } }

    public Command(Action<T> execute, Func<T, bool> canExecute = null)
    {
        Action = execute;
        this.canExecute = canExecute;
    }

    /// <summary>
    /// For the parameterless Command, which replaces Action with one that ignores the argument.
    /// </summary>
    public Command(Action action)
    {
        Action = _ => action();
    }

    public bool CanExecute(object parameter)
        => canExecute == null || canExecute(toParameter(parameter));

    public void Execute(object parameter)
        => Action?.Invoke(toParameter(parameter));

    private static T toParameter(object parameter)
    {
        if (parameter is T value)
            return value;
        if (parameter is string text && typeof(T).IsPrimitive)
            return (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
        return default;
    }
}
