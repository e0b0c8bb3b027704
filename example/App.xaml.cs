using System.Windows;

namespace Belvatia.MelriRio.Example
{
    public partial class App : Application
    {
    }
}
