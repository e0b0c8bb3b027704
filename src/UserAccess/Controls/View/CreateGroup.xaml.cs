/*
 * Copies the value carried by a selection-change event into the SelectedItem dependency property,
 * so that bindings outside the control can read whichever item was last chosen in the control's
 * list.
 */
using System.Windows;
using System.Windows.Controls;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.View
{
	/// <summary>
	/// Interaction logic for CreateGroup.xaml
	/// </summary>
	public partial class CreateGroup : UserControl
	{
		public CreateGroup()
		{
			InitializeComponent();
		}

		/// <summary>
		/// By default this is a one-way binding target that pushes every change to its source at
		/// once, and a new value triggers a re-render and a parent re-measure.
		/// </summary>
		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(object), typeof(CreateGroup), new FrameworkPropertyMetadata
			{
				BindsTwoWayByDefault = false,
				AffectsRender = true,
				AffectsParentMeasure = true,
				DefaultUpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged
			});

		[System.ComponentModel.Bindable(true)]
		[System.ComponentModel.Browsable(true)]
		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		private void DomainListSelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
		{
			// The property is set on every change event, so it always tracks the latest selection.
			SelectedItem = e.NewValue;
		}
	}
}
