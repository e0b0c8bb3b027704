using System;
using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{	
	/// <summary>
	/// Executes an Action when Behavior.Invoke is called;
	/// </summary>
	public class ActionExecutionStrategy : IExecutionStrategy
	{
		/// <summary>
		/// Does nothing until Behavior is assigned; after that it passes the parameter to its
		/// Action.
		/// </summary>
		public void Execute(object parameter)
		{
			if (Behavior != null)
				Behavior.Action(parameter);
		}

		public CommandBehaviorBinding Behavior { get; set; }
	}
}
