using System.Collections.Generic;

namespace Belvatia.MelriRio.Common.Presentation.Explorer.Interface
{
    /// <summary>
    /// A main page view model: the navigable groups and the current one.
    /// </summary>
    public interface INavigationAbleViewModel
    {
        IList<INavigationAbleView> Groups { get; set; }

        INavigationAbleView CurrentView { get; set; }
    }
}
