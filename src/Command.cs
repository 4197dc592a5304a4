using System;
using System.Windows.Input;

namespace TelriNo
{
    /// <summary>
    /// simple utility class that is able to take a delegate function, passed as a lambda expression and bind it to the command interface
    /// https://stackoverflow.com/questions/14943586/c-sharp-simple-and-neat-implementation-for-icommand/14944404
    /// </summary>
    public class Command : ICommand
    {
        private readonly Func<object, bool> _canExecute;
        private readonly Action<object> _execute;

        public Command(Action<object> executeAction)
        {
            _execute = executeAction;
            _canExecute = null;
        }

        public Command(Action<object> executeAction, Func<object, bool> canExecuteFunc)
            : this(executeAction)
        {
            _canExecute = canExecuteFunc;
        }

        /// <summary>
        /// WPF command sources subscribe here and re-query CanExecute when RaiseCanExecute fires
        /// it.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        /// <summary>force an evaluation of the whole can execute process and rebind to the UI's button</summary>
        public void RaiseCanExecute()
        {
            // call the CanExecute changed event to ensure we are refreshing sender button (see ICommand.CanExecute below)
            CanExecuteChanged?.Invoke(this, null);
        }

        /// <summary>whether the command can be executed or if it is disabled on the UI</summary>
        bool ICommand.CanExecute(object parameter)
        {
            // Without a predicate the command always reports true, so the bound control stays
            // enabled.
            return _canExecute?.Invoke(parameter) ?? true;
        }

        void ICommand.Execute(object parameter)
        {
            try
            {
                _execute?.Invoke(parameter);
            }
            catch (Exception ex)
            {
                // Rethrows with the original exception kept as InnerException, so its stack trace
                // stays reachable.
                throw new Exception(ex.Message, ex);
            }
        }
    }
}
