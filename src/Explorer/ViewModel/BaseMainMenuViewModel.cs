/*
 * Abstract base for main-menu view models that raises property changes through
 * BasePropertyChanged, holds a navigation parent, and exposes the unit set from
 * UnitSetSingleton.Instance together with an ActiveTabChange callback that the constructor wires
 * to ChangeActiveTab.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Explorer.Interface;
using Belvatia.MelriRio.Common.Presentation.Unit;
using Belvatia.MelriRio.Common.Presentation.ViewModel;


namespace Belvatia.MelriRio.Common.Presentation.Explorer.ViewModel
{
    public abstract class BaseMainMenuViewModel : BasePropertyChanged
    {
         public BaseMainMenuViewModel()
        {
            ActiveTabChange = (x =>
            {
                ChangeActiveTab(x);
            });
        }

        public Action<object> ActiveTabChange{ get; private set; }

        private void ChangeActiveTab(object sender)
        {
        }

        /// <summary>
        /// Reads UnitSetSingleton.Instance on every access instead of keeping its own reference.
        /// </summary>
        public UnitSet Units
        {
            get
            {
                return Belvatia.MelriRio.Common.Presentation.Unit.UnitSetSingleton.Instance;
            }
        }

        public INavigationAbleView Parent { get; set; }

    }
}
