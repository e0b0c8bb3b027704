// Stand-in for Infragistics' Ribbon ButtonTool (xmlns http://infragistics.com/Ribbon): a WPF button whose
// content is its caption and whose Click is the tool's click.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Ribbon", "Infragistics.Windows.Ribbon")]

namespace Infragistics.Windows.Ribbon
{
    public class ButtonTool : Button
    {
    }
}
