/*
 * Runs the bound behavior's command when an event fires, using the behavior's own
 * CommandParameter; the Execute argument is ignored.
 */
using System;

namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{
    /// <summary>
    /// Strategy that calls the command associated with the event
    /// </summary>
    public class CommandExecutionStrategy : IExecutionStrategy
    {
        public CommandBehaviorBinding Behavior { get; set; }

        public void Execute(object parameter)
        {
            if (this.Behavior == null)
            {
                throw new InvalidOperationException("Behavior property cannot be null when executing a strategy");
            }
            // CanExecute gates the call, so a command that cannot run is skipped with no error.
            if (this.Behavior.Command.CanExecute(this.Behavior.CommandParameter))
            {
                this.Behavior.Command.Execute(this.Behavior.CommandParameter);
            }
        }
    }
}
