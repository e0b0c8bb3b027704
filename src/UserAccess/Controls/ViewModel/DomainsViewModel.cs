/*
 * Wraps a domain as a node of a checkable tree whose three-valued check state is kept consistent
 * in both directions. Building a node builds its whole subtree. Each node's AllRights gathers its
 * own rights plus every descendant's, sharing the same right objects. Checking a node pushes a
 * definite value down to its children, and every change asks the parent to recompute, which climbs
 * to the root. UpdateRootCheckedState loads saved check marks by right id.
 */
using Belvatia.MelriRio.Common.Security.Domains;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System;

namespace Belvatia.MelriRio.Common.Presentation.UserAccess.Controls.ViewModel
{
    /// <summary>
    ///   Represents a checkable domain in the domain list.
    /// </summary>
    public class DomainsViewModel : BasePropertyChanged
    {
        #region Fields
        private readonly IDomain domain;

        private IList<RightViewModel> allRights;
        private IList<Guid> checkedRightsId;
        private ReadOnlyCollection<DomainsViewModel> children;

        /// <summary>
        /// Null means indeterminate: some children or rights are checked and others are not. It
        /// stays null until first set.
        /// </summary>
        private bool? isChecked;
        private bool isSelected;

        private DomainsViewModel parent;
       
        #endregion

        #region Constructors
        public DomainsViewModel(IDomain domain)
        {
            this.domain = domain;
            this.CreateChildren();
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// Holds only the rights defined directly on this domain, so RefreshRightList can tell them
        /// apart from rights taken from descendants.
        /// </summary>
        private IList<RightViewModel> LocalRights { get; set; }
        #region ReadOnlyCollection<DomainsViewModel> Children
        /// <summary>
        /// Gets list of children
        /// </summary>
        public ReadOnlyCollection<DomainsViewModel> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                this.children = value;
            }
        }
        #endregion
        #region DomainsViewModel Parent
        /// <summary>
        /// Gets parent Value
        /// </summary>
        public DomainsViewModel Parent
        {
            get
            {
                return this.parent;
            }
            set
            {
                this.parent = value;
            }
        }
        #endregion
       
        #region string Name
        /// <summary>
        /// Gets Name Value
        /// </summary>
        public string Name
        {
            get
            {
                return this.domain.GetName();
            }
        }
        #endregion

        #region string Path
        /// <summary>
        /// Gets Path Value
        /// </summary>
        public string Path
        {
            get
            {
                return this.domain.GetPath();
            }
        }
        #endregion

        #region bool? IsChecked
        public bool? IsChecked
        {
            get
            {
                return this.isChecked;
            }
            set
            {
                // Only a definite value reaches the rights. Because AllRights holds the whole
                // subtree's rights, every right below this node is set before the node's own state
                // changes.
                if (value.HasValue)
                {
                    this.UpdateChangedRightList(value);
                }

                this.SetIsChecked(value, true, true);
            }
        }
        #endregion

        #region AllRights
        /// <summary>
        /// Gets AllRights Value
        /// </summary>
        public IList<RightViewModel> AllRights
        {
            get
            {
                if (this.allRights == null)
                {
                    // Building this list reads each child's AllRights, so it builds the lists down
                    // the whole subtree.
                    this.RefreshRightList();
                }
                return this.allRights;
            }
            private set
            {
                this.allRights = value;
                this.OnPropertyChanged(() => this.AllRights);
            }
        }
        #endregion
        #region CheckedRightsId

        /// <summary>
        /// Gets and sets the checked rights
        /// </summary>
        public IList<Guid> CheckedRightsId
        {
            get
            {
                if (this.checkedRightsId == null)
                {
                    // Never returns null: an empty list on first read means UpdateRootCheckedState
                    // sees no checked rights.
                    this.checkedRightsId = new List<Guid>();
                }

                return this.checkedRightsId;
            }
            set
            {
                this.checkedRightsId = value;
                this.OnPropertyChanged(() => this.CheckedRightsId);
            }
        }
        #endregion
        #region bool IsSelected

        /// <summary>
        /// Gets and sets IsSelected Value
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return this.isSelected;
            }
            set
            {
                if (value != this.isSelected)
                {
                    this.isSelected = value;
                    this.RefreshRightList();
                    this.OnPropertyChanged(() => this.IsSelected);
                }
            }
        }
        #endregion
        #endregion
        #region Private Methods
        private void SetIsChecked(bool? value, bool updateChildren, bool updateParent)
        {
            // An equal value stops here, which also ends the spread up and down once a node is
            // already in that state.
            if (value == this.isChecked)
            {
                return;
            }
            this.isChecked = value;

            if (this.isChecked.HasValue)
            {
                // Children get updateParent false, so they do not re-verify this node while it is
                // being set.
                if (updateChildren)
                {
                    foreach (var child in this.children)
                    {
                        child.SetIsChecked(this.isChecked, true, false);
                    }
                }
            }
            if (updateParent)
            {
                if (this.parent != null)
                {
                    // The parent recomputes its state and, through its own SetIsChecked with
                    // updateParent true, passes the change on toward the root.
                    this.parent.VerifyCheckState();
                }
            }
            this.OnPropertyChanged(() => this.IsChecked);
        }

        /// <summary>
        /// Check if all children and all rights are checked
        /// </summary>
        public void VerifyCheckState()
        {
            // Children is still null while the constructor builds them. Each new child's IsChecked
            // = false calls this on its unfinished parent, which returns here.
            if (this.Children == null)
            {
                return;
            }
            bool? state = null;
            bool? currentValue;
            for (int i = 0; i < this.Children.Count; i++)
            {
                currentValue = this.Children[i].IsChecked;
                // The first child seeds the state. Any later child that differs makes it null and
                // ends the scan.
                if (i == 0)
                {
                    state = currentValue;
                    continue;
                }

                if (state != currentValue)
                {
                    state = null;
                    break;
                }
            }
            for (int i = 0; i < this.AllRights.Count; i++)
            {
                currentValue = this.AllRights[i].IsChecked;
                // Rights seed the state only when there are no children. Otherwise each right must
                // match the children's common state. Example: children all true and rights true,
                // false give null.
                if (i == 0 && this.children.Count == 0)
                {
                    state = currentValue;
                }

                if (state != currentValue)
                {
                    state = null;
                    break;
                }
            }
            // A leaf domain with neither children nor rights is unchecked.
            if (state == null && this.allRights.Count == 0 && this.children.Count == 0)
            {
                state = false;
            }

            // With updateChildren false, a recomputed state never overwrites the children it was
            // derived from. Only ancestors are updated.
            this.SetIsChecked(state, false, true);
        }

        private void UpdateChangedRightList(bool? isRightChecked)
        {
            if (isRightChecked.HasValue && this.AllRights != null)
            {
                // Only rights whose value actually changes have their difference flag toggled, so
                // checking and then unchecking leaves a right not different again.
                foreach (var right in this.AllRights.Where(right => right.IsChecked != isRightChecked.Value))
                {
                    right.IsChecked = isRightChecked.Value;
                    right.IsDifferentFromOriginal = !right.IsDifferentFromOriginal;
                }
            }
        }

        private void CreateChildren()
        {
            if (this.domain == null)
            {
                return;
            }
            var childDomains = this.domain.GetChildren();
            // Parent is set before IsChecked so the setter can reach it. Setting IsChecked also
            // builds that child's rights.
            var children =
                childDomains.Select(
                    child => new DomainsViewModel(child) { Parent = this, IsChecked = false }).ToList();

            this.Children = new ReadOnlyCollection<DomainsViewModel>(children);
        }

        private void RefreshRightList()
        {
            //AllRights can be null because initialization must be done when IsSelected is first set to true
            if (this.allRights == null)
            {
                this.allRights = new List<RightViewModel>();
                this.LocalRights = new List<RightViewModel>();
                var localRights = this.domain.GetLocalRights();
                foreach (var right in localRights)
                {
                    var rightVM = new RightViewModel(right)
                                      {
                                          IsLocalRight = true,
                                          Parent = this
                                      };
                    this.allRights.Add(rightVM);
                    this.LocalRights.Add(rightVM);
                }
                foreach (var child in this.Children)
                {
                    foreach (var right in child.AllRights)
                    {
                        // The right objects are shared with the child, so this flag reflects
                        // whichever domain last built or refreshed its list.
                        right.IsLocalRight = false;
                        this.allRights.Add(right);
                    }
                }

                this.AllRights = this.allRights;
                return;
            }

            foreach (var right in this.AllRights)
            {
                // Re-marks the shared rights from this domain's viewpoint: its own rights are
                // local and descendants' rights are not.
                right.IsLocalRight = this.LocalRights.Contains(right);
            }
        }

        /// <summary>
        /// Update checked state for all rights in this domain and in its children
        /// </summary>
        public void UpdateRootCheckedState()
        {
            foreach (var right in this.AllRights)
            {
                // Example: with CheckedRightsId holding one right's id, that right becomes checked
                // and every other right in the subtree unchecked. All difference flags are
                // cleared.
                right.IsChecked = this.CheckedRightsId.Contains(right.Id);
                right.IsDifferentFromOriginal = false;
            }

            // Rights changed here without going through IsChecked, so the node states are
            // recomputed afterwards.
            this.UpdateChildCheckState();            
        }

        private void UpdateChildCheckState()
        {
            foreach (var child in this.Children)
            {
                // A child is verified before its own children. When a deeper node changes later,
                // its upward verify corrects the ancestors, and the root's state changes only
                // through that propagation.
                child.VerifyCheckState();
                child.UpdateChildCheckState();
            }
        }
        #endregion
    }
}
