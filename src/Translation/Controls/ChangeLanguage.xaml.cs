using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Security.Permissions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Infragistics.Windows.Editors;
using Belvatia.MelriRio.Common.Presentation.Command;

namespace Belvatia.MelriRio.Common.Presentation.Translation.Controls
{
    [GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
    public partial class ChangeLanguage
    {
        /// <summary>
        ///   Identifies the Theme "Dependency Property"
        /// </summary>
        public static readonly DependencyProperty ThemeProperty =
            DependencyProperty.Register(
                "Theme",
                typeof(object),
                typeof(ChangeLanguage),
                new FrameworkPropertyMetadata
                    {
                        BindsTwoWayByDefault = true,
                        DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged,
                        PropertyChangedCallback = ThemeChangedCallBack
                    });

        private readonly ChangeLanguageViewModel vm;

        public ChangeLanguage()
        {
            InitializeComponent();
            vm = new ChangeLanguageViewModel();
            DataContext = vm;
        }

        [Bindable(true), EditorBrowsable(EditorBrowsableState.Always)]
        public string DisplayMemberPath
        {
            get
            {
                return xamComboEditorAvailableCultures.DisplayMemberPath;
            }
            set
            {
                xamComboEditorAvailableCultures.DisplayMemberPath = value;
            }
        }

        private static void ThemeChangedCallBack(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var view = sender as ChangeLanguage;
            if (view != null)
            {
                view.Theme = args.NewValue;
            }
        }

        public object Theme
        {
            get
            {
                return GetValue(ThemeProperty);
            }
            set
            {
                xamComboEditorAvailableCultures.Theme = value != null ? value.ToString() : null;
                SetValue(ThemeProperty, value);
            }
        }

        private void XamComboEditorAvailableCulturesGotFocus(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource.GetType() == typeof(ComboBoxItem))
            {
                return;
            }

            vm.ForceReloadAvailableCultures();
        }
    }
}
