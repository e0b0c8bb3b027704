/*
 * Abstract base for a navigable main page view model: it holds a list of navigable views and the
 * one currently shown, and raises a property-change notification whenever either is replaced.
 * Derived classes build the list in CreateGroups, which both constructors call first.
 */
using System.Collections.Generic;
using System;
using Belvatia.MelriRio.Common.Security.Domains;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Presentation.Command;
using Belvatia.MelriRio.Common.Presentation.Explorer.Interface;

namespace Belvatia.MelriRio.Common.Presentation.Explorer.Base
{
    public abstract class MainPageViewModelBase : BasePropertyChanged, INavigationAbleViewModel
    {
        protected Type GroupToSelect;

        private INavigationAbleView currentView;

        private IList<INavigationAbleView> groups;

        #region INavigationAbleViewModel Members

        /// <summary>
        /// Runs inside the base constructor, before the derived constructor body.
        /// </summary>
        protected abstract void CreateGroups();


        public IList<INavigationAbleView> Groups
        {
            get { return groups; }
            set
            {
                groups = value;
                OnPropertyChanged(() => Groups);
            }
        }

        public INavigationAbleView CurrentView
        {
            get
            {
                return currentView;
            }
            set
            {
                currentView = value;
                OnPropertyChanged(() => CurrentView);
            }
        }
        #endregion

        protected MainPageViewModelBase()
        {
            CreateGroups();
        }

        /// <summary>
        /// GroupToSelect is assigned after CreateGroups returns, so an override that reads it there
        /// still sees null.
        /// </summary>
        protected MainPageViewModelBase(Type viewToLoad)
        {
            CreateGroups();
            GroupToSelect = viewToLoad;
        }
    }
}
