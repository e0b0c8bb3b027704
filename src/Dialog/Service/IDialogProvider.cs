using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.Dialog.Service
{
	/// <summary>
	/// Shows dialogs and message boxes owned by the window of a registered view.
	/// </summary>
	public interface IDialogProvider
	{
		void Register(FrameworkElement view);

		void Unregister(FrameworkElement view);

		bool? ShowDialog<T>(object ownerViewModel, object viewModel) where T : Window;

		MessageBoxResult ShowMessageBox(object ownerViewModel, string messageBoxText, string caption, MessageBoxButton button, MessageBoxImage icon);
	}
}
