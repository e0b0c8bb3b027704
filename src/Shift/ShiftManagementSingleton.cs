/*
 * Holds a single ShiftManagement, created when the type is initialized and exposed through
 * Instance; the private constructor stops anyone from creating the holder class.
 */
namespace Belvatia.MelriRio.Common.Presentation.Shift
{
	#region Using Directives

	using System;
	using System.Linq;

	#endregion

	public sealed class ShiftManagementSingleton
	{
		#region Constructors and Destructors

		private ShiftManagementSingleton()
		{
		}

		#endregion

		#region Static fields

		private static readonly ShiftManagement instance = new ShiftManagement();

		#endregion

		#region Public Properties

		public static ShiftManagement Instance
		{
			get { return instance; }
		}

		#endregion

		#region Public Methods

		public static ViewModel.WorkerViewModel GetManagerById(Guid id)
		{
			// Returns the first manager whose WorkerId matches, or null when none does.
			return Instance.ShiftManagers.Where(m => m.WorkerId == id).FirstOrDefault();
		}

		#endregion
	}
}
