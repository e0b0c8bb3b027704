namespace Belvatia.MelriRio.Common.Presentation.Command
{
	#region Using Directives

	using System;
	using System.Windows.Input;

	#endregion

	/// <summary>
	/// Stellt ein vereinfachtes Command bereit.
	/// </summary>
	public class GenericCommand : ICommand
	{
		#region Fields

		/// <summary>
		/// Rahmenbedingung für das ausführen.
		/// </summary>
		private readonly Func<object, bool> canExecute;

		/// <summary>
		/// Einzelne ausführende Description.
		/// </summary>
		private readonly Action<object> execute;

		#endregion

		#region Event

		/// <summary>
		/// Wird ausgelöst, wenn sich die Ausführbarkeit geändert haben kann.
		/// </summary>
		public event EventHandler CanExecuteChanged
		{
			// No own raise method. Re-evaluation happens only when WPF requeries commands.
			add { CommandManager.RequerySuggested += value; }
			remove { CommandManager.RequerySuggested -= value; }
		}

		#endregion

		#region Constructors and Destructors

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="GenericCommand" /> Klasse.
		/// </summary>
		/// <param name="execute">Einzelne ausführende Description.</param>
		/// <param name="canExecute">Rahmenbedingung für das ausführen.</param>
		public GenericCommand(Action execute, Func<object, bool> canExecute)
		{
			// The command parameter is ignored for parameterless actions.
			this.execute = o => execute();
			this.canExecute = canExecute;
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="GenericCommand" /> Klasse.
		/// </summary>
		/// <param name="execute">Einzelne ausführende Description.</param>
		/// <param name="canExecute">Rahmenbedingung für das ausführen.</param>
		public GenericCommand(Action execute, Func<bool> canExecute)
		{
			this.execute = o => execute();
			this.canExecute = x => canExecute();
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="GenericCommand" /> Klasse. 
		/// </summary>
		/// <param name="execute">Einzelne ausführende Description.</param>
		/// <param name="canExecute">Rahmenbedingung für das ausführen.</param>
		public GenericCommand(Action<object> execute, Predicate<object> canExecute)
		{
			this.execute = execute;
			// A null predicate fails here. Only the Func<object, bool> overload lets null mean
			// always executable.
			this.canExecute = canExecute.Invoke;
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="GenericCommand" /> Klasse.
		/// </summary>
		/// <param name="execute">Einzelne ausführende Description.</param>
		public GenericCommand(Action execute)
			: this(execute, canExecute => true)
		{
		}

		/// <summary>
		/// Initialisiert eine neue Instanz der <see cref="GenericCommand" /> Klasse.
		/// </summary>
		/// <param name="execute">Einzelne ausführende Description.</param>
		public GenericCommand(Action<object> execute)
			: this(execute, canExecute => true)
		{
		}

		#endregion

		#region Interface Implementations

		#region ICommand

		/// <summary>
		/// Prüft ob das Ausführen eines Icommands möglich ist.
		/// </summary>
		/// <param name="param">Der zu prüfende Parameter.</param>
		/// <returns>
		/// Ausführbar.
		/// </returns>
		[System.Diagnostics.DebuggerStepThrough]
		public bool CanExecute(object param)
		{
			// A null condition means the command can always execute.
			return canExecute == null || canExecute(param);
		}

		/// <summary>
		/// Ausführen eines Commands.
		/// </summary>
		/// <param name="parameter">Der zu übergebende Parameter.</param>
		public void Execute(object parameter)
		{
		    // A null action makes Execute do nothing.
		    if (execute != null) execute(parameter);
		}

		#endregion

		#endregion
	}
}
