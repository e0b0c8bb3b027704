/*
 * Wraps an IRight as a list entry; Name and Id are read from the right on each access. IsChecked
 * and IsDifferentFromOriginal raise change notifications. The click command asks the parent to
 * verify its check state and then toggles the difference flag.
 */
#region Using Directives

using System;
using System.Windows.Input;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Security.Domains;

#endregion

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
	public class RightViewModel : BasePropertyChanged
	{
		#region Fields

		private readonly IRight right;
		private bool isChecked;
		private bool isDifferentFromOriginal;
		private GenericCommand rightClicked;

		#endregion

		#region Constructors and Destructors

		public RightViewModel(IRight right)
		{
			this.right = right;
		}

		#endregion

		#region Public Properties

		public string Name
		{
			get { return right.GetDetailedName(); }
		}

		public bool IsChecked
		{
			get { return isChecked; }
			set
			{
				isChecked = value;
				OnPropertyChanged(() => IsChecked);
			}
		}

		public Guid Id
		{
			get { return right.GetId(); }
		}

		public bool IsDifferentFromOriginal
		{
			get { return isDifferentFromOriginal; }
			set
			{
				isDifferentFromOriginal = value;
				OnPropertyChanged(() => IsDifferentFromOriginal);
			}
		}

		public bool IsLocalRight { get; set; }

		public DomainsViewModel Parent { get; set; }

		#endregion

		#region Public Methods

		public ICommand RightClickedCommand
		{
			get
			{
				if (rightClicked == null)
				{
					// Created on first access and then reused; it has no condition, so it can
					// always execute.
					rightClicked = new GenericCommand(RightClicked);
				}
				return rightClicked;
			}
		}

		#endregion

		#region Methods

		public void RightClicked()
		{
			// Parent must be set before the command runs, or this line throws a
			// NullReferenceException.
			Parent.VerifyCheckState();
			// Each click toggles the flag, so a second click sets it back to false, marking the
			// entry as matching the original again.
			IsDifferentFromOriginal = !IsDifferentFromOriginal;
		}

		#endregion
	}
}
