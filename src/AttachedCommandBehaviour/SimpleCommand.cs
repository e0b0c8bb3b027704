/*
 * Implements ICommand by handing CanExecute and Execute to two settable delegates, and forwards
 * CanExecuteChanged to CommandManager.RequerySuggested so WPF decides when bound controls
 * re-query.
 */
using System;
using System.Windows.Input;

namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{
    public class SimpleCommand : ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            // With no predicate set, the command always counts as executable, and Execute does
            // nothing without an action.
            return CanExecuteDelegate == null || CanExecuteDelegate(parameter);
        }

        public void Execute(object parameter)
        {
            if (ExecuteDelegate != null)
                ExecuteDelegate(parameter);
        }

        public Predicate<object> CanExecuteDelegate { get; set; }
        public Action<object> ExecuteDelegate { get; set; }
    }
}
