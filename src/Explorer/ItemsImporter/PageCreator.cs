using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.Explorer.ItemsImporter
{
	/// <summary>
	///   Holds the page a menu entry shows.
	/// </summary>
	public class PageCreator
	{
		/// <summary>
		///   Gets or sets the Page
		/// </summary>
		public Page Page { get; set; }
	}
}
