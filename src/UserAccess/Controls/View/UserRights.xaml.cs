/*
 * Hosts the user rights view and exposes an integer index for outside bindings through a
 * dependency property.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
	/// <summary>
	/// Interaction logic for UserRights.xaml
	/// </summary>
	public partial class UserRights : UserControl
	{
		public UserRights()
		{
			InitializeComponent();
		}
		
		public int SelectedIndexValue
		{
			// The cast holds because the property is registered with type int.
			get { return (int)GetValue(SelectedIndexValueProperty); }
			set { SetValue(SelectedIndexValueProperty, value); }
		}
		
		/// <summary>
		/// Registered without metadata, so its default is 0 and bindings are one-way unless they
		/// ask otherwise.
		/// </summary>
		public static DependencyProperty SelectedIndexValueProperty = DependencyProperty.Register("SelectedIndexValue", typeof(int), typeof(UserRights));
	}
}
