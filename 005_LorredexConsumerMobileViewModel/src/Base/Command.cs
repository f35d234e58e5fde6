/*
 * Adapts a parameterless action into a command whose Action ignores its argument.
 */
using System;

namespace Lorredex.Consumer.Mobile.ViewModel.Base;

public class Command : Command<object>
{
    public Command(Action action) : base(action)
    {
        Action = _ =>
        {
            action();
        };
    }
}
