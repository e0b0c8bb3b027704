using System;
using System.Windows.Input;

namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{
    /// <summary>
    /// What an event is bound to: an action, or a command with its parameter
    /// </summary>
    public class CommandBehaviorBinding
    {
        public Action<object> Action { get; set; }

        public ICommand Command { get; set; }

        public object CommandParameter { get; set; }
    }
}
