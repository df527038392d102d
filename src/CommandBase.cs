using System;
using System.Windows.Input;

namespace LFAOIRecipe
{
    /// <summary>
    /// This class allows delegating the commanding logic to methods passed as parameters,
    /// and enables a View to bind commands to objects that are not part of the element tree.
    /// </summary>
    public class CommandBase :
        ICommand
    {
        #region Fields

        readonly Action<object> _executeCommand;
        readonly Func<object, bool> _canExecuteCommand;

        #endregion // Fields

        #region Constructors

        public CommandBase(Action<object> executeMethod)
            : this(executeMethod, null)
        {
        }

        /// <summary>
        /// The parameterless action is wrapped to ignore the command parameter; a null action here
        /// is only rejected once the wrapper is invoked, not at construction.
        /// </summary>
        public CommandBase(Action executeMethod) : this(param => executeMethod())
        {
        }

        /// <summary>
        /// Creates a new command.
        /// </summary>
        /// <param name="executeCommand">The execution logic.</param>
        /// <param name="canExecuteCommand">The execution status logic.</param>
        public CommandBase(Action<object> executeCommand, Func<object, bool> canExecuteCommand)
        {
            // The exception names "executeMethod", not this parameter's name.
            if (executeCommand == null)
                throw new ArgumentNullException("executeMethod");

            this._executeCommand = executeCommand;
            this._canExecuteCommand = canExecuteCommand;
        }

        /// <summary>
        /// A command whose errors are shown to the user instead of ending the program.
        /// </summary>
        public static CommandBase Guarded(Action executeMethod)
        {
            return new CommandBase(() =>
            {
                try
                {
                    executeMethod();
                }
                catch (Exception ex)
                {
                    System.Windows.MessageBox.Show(ex.ToString());
                }
            });
        }
        #endregion // Constructors

        #region ICommand Members

        /// <summary>
        /// CanExecuteChanged is forwarded to CommandManager.RequerySuggested, so bound controls
        /// re-check CanExecute whenever WPF suggests a requery; there is no way to raise it for
        /// this command alone.
        /// </summary>
        event EventHandler ICommand.CanExecuteChanged
        {
            add => CommandManager.RequerySuggested += value;
            remove => CommandManager.RequerySuggested -= value;
        }

        [System.Diagnostics.DebuggerStepThrough]
        public bool CanExecute(object parameter)
        {
            // With no predicate the command is always enabled.
            if (_canExecuteCommand != null)
                return _canExecuteCommand(parameter);

            return true;
        }

        public void Execute(object parameter)
        {
            // Never null after construction, since the constructor throws on null.
            if (_executeCommand != null)
                _executeCommand(parameter);
        }

        #endregion // ICommand Members
    }
}
