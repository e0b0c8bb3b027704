namespace Belvatia.MelriRio.Common.Presentation.Dialog.Service
{
	/// <summary>
	/// Thrown by the dialog provider on a wrong call.
	/// </summary>
	public class DialogProviderException : System.Exception
	{
		public DialogProviderException(string message) : base(message)
		{
		}
	}
}
