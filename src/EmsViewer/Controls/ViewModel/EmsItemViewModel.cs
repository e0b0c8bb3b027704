/*
 * Extends the node view model to one readable and writable EMS item: it keeps the item's extended
 * data, its quality, its current value and the unit chosen for its type. Setting EmsItemExt binds
 * HasUserRight and HasUserEditRight to dynamic rights built from the item's full name with Show
 * and Edit suffixes, registered after the parent-based binding from the base constructor. Writes
 * go through SaveValueCommand into SetValue, which parses the value as a double and hands it to
 * the EMS container. Equality and hashing use only FullName.
 */
namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
    #region Using

    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;

    using Belvatia.MelriRio.Common.Contract.Ems;
    using Belvatia.MelriRio.Common.Contract.Ems.Item;
    using Belvatia.MelriRio.Common.Presentation.Unit;
    using Belvatia.MelriRio.Common.Presentation.UserAccess;
    using Belvatia.MelriRio.Common.Presentation.ViewModel;
    using Belvatia.MelriRio.Common.Security.Domains;
    using Belvatia.MelriRio.Common.Unit;

    using Microsoft.Practices.Prism.Commands;

    #endregion

    /// <summary>
    /// Dataviewmodel for Emsitem,
    /// Security bound HasUserRight based on EmsItemFullName + .Show or 
    /// Security bound HasUserEditRight based on EmsItemFullName + .Edit
    /// </summary>
    public class EmsItemViewModel : EmsDataViewModel, IEquatable<EmsItemViewModel>
    {
        #region Dependency Properties

        /// <summary>
        /// Default false, so edit rights are denied until a security binding supplies a value; as
        /// with HasUserRight, a non-bool stored value reads back as null.
        /// </summary>
        public static DependencyProperty HasUserEditRightProperty = DependencyProperty.Register(
                    "HasUserEditRight",
                    typeof(object),
                    typeof(EmsItemViewModel),
                    new PropertyMetadata(false));

        #endregion //Dependency Properties

        #region Constructors

        /// <summary>
        /// Initializes new instance of the EmsItemViewModel class
        /// </summary>
        /// <param name="emsItem">Store of Emsdata</param>
        /// <param name="emsData">Parrent Emsdata</param>
        public EmsItemViewModel(EmsItemDataExt emsItem, IEmsData emsData)
            : base(emsData)
        {
            // Assigning EmsItemExt here runs its setter, which registers the Show and Edit
            // security bindings.
            this.EmsItemExt = emsItem;

            // emsData must not be null here even though the base constructor accepts null, since
            // its Children are enumerated.
            var matchingEmsItems = emsData.Children.Where(child => child is EmsItem);
            EmsItem emsTreeItem = null;
            if (matchingEmsItems != null && matchingEmsItems.Count() > 0)
            {
                // First with a predicate throws when EMS items exist but none has the same full
                // name as emsItem, so the parent must contain the matching item whenever it has
                // any items.
                emsTreeItem = matchingEmsItems.First(child => child.FullName == emsItem.FullName) as EmsItem;
            }

            if (emsTreeItem != null)
            {
                // The unit follows the matching tree item's unit type in the current unit set.
                // It stays null when the parent has no EmsItem children.
                this.Unit = UnitSetSingleton.GetCurrentUnit(emsTreeItem.UnitType);
            }
        }
        
        #endregion //Constructors

        #region Properties

        /// <summary>
        /// True if user is logon and has Edit right
        /// </summary>
        public bool? HasUserEditRight
        {
            get
            {
                return this.GetValue(HasUserEditRightProperty) as bool?;
            }
            set
            {
                this.SetValue(HasUserEditRightProperty, value);
                this.OnPropertyChanged(() => this.HasUserEditRight);
            }
        }

        private EmsItemDataExt emsItemExt;

        /// <summary>
        /// Property Binding for dependency property
        /// </summary>
        protected EmsItemDataExt EmsItemExt
        {
            get
            {
                return emsItemExt;
            }
            set
            {
                emsItemExt = value;

                // Register Dynamic Rights - Show
                if (this.emsItemExt != null)
                {
                    GuiAuthenticationConnector.SetSecurityBinding(
                        this, HasUserRightProperty, DomainHelper.CreateEmsDynamicRightName(this.emsItemExt.FullName, "Show"));

                    GuiAuthenticationConnector.SetSecurityBinding(
                        this, HasUserEditRightProperty, DomainHelper.CreateEmsDynamicRightName(this.emsItemExt.FullName, "Edit"));
                }
            }
        }

        /// <summary>
        /// Name of Item
        /// </summary>
        public string Name
        {
            get
            {
                // seperate by '.'
                string[] namePart = this.EmsItemExt.FullName.Split('.');

                // last one is Name
                return namePart.Last();
            }
        }

        public string FullName
        {
            get
            {
                return this.EmsItemExt.FullName;
            }
        }

        public string DataType
        {
            get
            {
                return this.EmsItemExt.DataType.ToString();
            }
        }

        public delegate void UnitChangedHandler(IUnit newUnit);
        public event UnitChangedHandler OnUnitChanged;

        /// <summary>
        /// Matches the PropertyChangedCallback signature; it forwards the new value to subscribers,
        /// where a value that is not an IUnit arrives as null and dependency objects of other types
        /// are ignored.
        /// </summary>
        public static void UnitChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            IUnit unit = e.NewValue as IUnit;

            if (d is EmsItemViewModel)
            {
                EmsItemViewModel emsVm = d as EmsItemViewModel;
                if (emsVm.OnUnitChanged != null)
                {
                    emsVm.OnUnitChanged(unit);
                }
            }
        }

        private IUnit unit;
        public IUnit Unit
        {
            get
            {
                return this.unit;
            }
            set
            {
                // Interface references compare by reference here, so notification fires only when
                // a different unit instance is assigned.
                if (unit != value)
                {
                    this.unit = value;
                    this.OnPropertyChanged(() => this.Unit);
                }
            }
        }


        private EmsItemDataQualityType dataQuality;
        public EmsItemDataQualityType DataQuality
        {
            get
            {
                return this.dataQuality;
            }
            set
            {
                // Raises a change notification on every assignment, even when the quality is
                // unchanged.
                this.dataQuality = value;
                this.OnPropertyChanged(() => this.DataQuality);
            }
        }


        public Action ValueChangeAction;
        private object value;
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                this.value = value;
                this.OnPropertyChanged(() => this.Value);

                // The callback runs after the property change has been raised, so it sees the new
                // value.
                if (this.ValueChangeAction != null)
                {
                    this.ValueChangeAction();
                }
            }
        }

        public int Handle
        {
            get
            {
                if (this.EmsItemExt != null)
                {
                    return this.EmsItemExt.Handle;
                }

                // Returns -1 as the handle when no item data is attached.
                return -1;
            }
        }

        public virtual void SetValue(object targetValue)
        {
            if (this.EmsItemExt != null)
            {
                // double.Parse uses the current culture, so 12,5 parses as 12.5 under a
                // comma-decimal culture; a null targetValue or text that is not a number throws
                // before anything is saved.
                EmsContainer.Instance.SaveEmsValue(this.EmsItemExt, double.Parse(targetValue.ToString()));
            }
        }

        #endregion //Properties


        #region Methods


        public new bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as EmsItemViewModel;
            if (other == null)
            {
                return false;
            }

            // Two view models are equal when their item full names are equal, regardless of values
            // or units; both sides must have item data, since FullName dereferences it.
            return object.Equals(other.FullName, this.FullName);
        }

        public bool Equals(EmsItemViewModel other)
        {
            if ((object)other == null)
            {
                return false;
            }

            return (object.Equals(other.FullName, this.FullName));
        }

        public new int GetHashCode() 
        {
            // Consistent with Equals because it hashes the same FullName; throws when no item data
            // is attached.
            return this.FullName.GetHashCode(); 
        } 
        
        #endregion //Methods

        private ICommand saveValueCommand;
        public ICommand SaveValueCommand
        {
            get
            {
                if (this.saveValueCommand == null)
                {
                    // Created once on first access; the command parameter is passed straight to
                    // SetValue, and since SetValue is virtual a derived class's save logic runs.
                    this.saveValueCommand = new DelegateCommand<object>(this.SetValue);
                }
                return this.saveValueCommand;
            }
        }
    }
}
