/*
 * Wraps a required execute delegate and an optional predicate as an ICommand. CanExecuteChanged
 * forwards to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own schedule
 * rather than on an explicit raise.
 */
using System;
using System.Windows.Input;

namespace BIT.Core.UI.Commands
{
    /// <summary>
    /// A command that runs the given delegates.
    /// </summary>
    public class LambdaCommand : ICommand
    {
        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        public LambdaCommand(Action<object> execute, Func<object, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        /// <summary>
        /// With no predicate the command is always enabled.
        /// </summary>
        public bool CanExecute(object parameter) => _canExecute?.Invoke(parameter) ?? true;

        public void Execute(object parameter) => _execute(parameter);
    }
}
