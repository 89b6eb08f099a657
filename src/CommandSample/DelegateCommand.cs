using System;

namespace CommandSample
{
    /// <summary>
    /// A command that runs an action without a parameter.
    /// </summary>
    public class DelegateCommand : RelayCommand
    {
        public DelegateCommand(Action execute, Func<object, bool> canExecute)
            : base(parameter => execute(), canExecute == null ? null : new Predicate<object>(canExecute))
        {
        }
    }
}
