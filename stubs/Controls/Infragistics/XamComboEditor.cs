// Stand-in for Infragistics' XamComboEditor (xmlns http://infragistics.com/Editors): a combo box whose items,
// selection and DisplayMemberPath are ComboBox's, with the Theme name it is given.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows.Editors
{
    public class XamComboEditor : ComboBox
    {
        public string Theme { get; set; }
    }
}
