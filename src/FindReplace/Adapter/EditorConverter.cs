/*
 * One-way converter that wraps an editor control in the adapter type matching it. The checks run
 * in order and return on the first match; any other value gives null.
 */
namespace Belvatia.MelriRio.Common.Presentation.FindReplace.Adapter
{
	#region Using Directives

	using System;
	using System.Globalization;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Forms.Integration;

	using ICSharpCode.AvalonEdit;

	#endregion

	/// <summary>
	/// Konvertiert ein Eingabefenster in ein passendes Adaptierbares Fenster.
	/// </summary>
	public class EditorConverter : IValueConverter
	{
		#region Interface Implementations

		#region IValueConverter

		object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
		{
			if (value is TextEditor)
			{
				return new TextEditorAdapter(value as TextEditor);
			}

			if (value is TextBox)
			{
				return new TextBoxAdapter(value as TextBox);
			}

			if (value is RichTextBox)
			{
				return new RichTextBoxAdapter(value as RichTextBox);
			}

			if (value is WindowsFormsHost)
			{
				// If the host's Child is not a TextBoxBase, the cast yields null and the adapter
				// receives null.
				return new WfTextBoxAdapter((value as WindowsFormsHost).Child as System.Windows.Forms.TextBoxBase);
			}

			return null;
		}

		/// <summary>
		/// Always throws, so bindings using this converter must be one-way.
		/// </summary>
		object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
		{
			throw new NotImplementedException();
		}

		#endregion

		#endregion
	}
}
