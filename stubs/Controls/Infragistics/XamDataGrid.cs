// Stand-in for Infragistics' XamDataGrid and its base DataPresenterBase: a plain WPF DataGrid,
// which shows the rows of its ItemsSource.
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/DataPresenter", "Infragistics.Windows.DataPresenter")]

namespace Infragistics.Windows.DataPresenter
{
    public class DataPresenterBase : DataGrid
    {
    }

    public class XamDataGrid : DataPresenterBase
    {
    }
}
