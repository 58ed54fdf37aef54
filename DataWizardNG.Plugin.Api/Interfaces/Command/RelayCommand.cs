/*
 * Two ICommand types that run a delegate. The plain RelayCommand runs a parameterless action and
 * is enabled while its optional condition returns true. RelayCommand<T> casts the command
 * parameter to T, passes it to its action and is always enabled. Both hand CanExecuteChanged
 * subscribers to CommandManager.RequerySuggested, so WPF decides when CanExecute is asked again.
 */
using System;
using System.Windows.Input;

namespace DataWizardNG.Plugin.Api.Interfaces.Command
{
    /// <summary>
    /// A command that runs an action, enabled while its condition (if any) holds.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        public RelayCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no condition passed to the constructor, the command is always enabled.
            return canExecute == null || canExecute();
        }

        public void Execute(object parameter)
        {
            execute();
        }
    }

    /// <summary>
    /// A command that runs an action on its parameter.
    /// </summary>
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A parameter that is not a T throws InvalidCastException, and a null parameter throws
            // NullReferenceException when T is a value type.
            execute((T)parameter);
        }
    }
}
