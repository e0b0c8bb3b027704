/*
 * Wraps one IEmsData node of a tree for display, holding child view models and a visibility flag
 * derived from them. Setting EmsData, which the constructor does, registers a security binding
 * that drives the HasUserRight dependency property from a dynamic right named after the node's
 * full name with an empty suffix. IsVisible recurses through Children, and Name takes the last
 * dot-separated segment of the full name.
 */
namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
    #region Using

    using System.Collections.Generic;
    using System.Linq;

    using Belvatia.MelriRio.Common.Contract.Ems;
    using Belvatia.MelriRio.Common.Presentation.UserAccess;
    using Belvatia.MelriRio.Common.Presentation.ViewModel;
    using Belvatia.MelriRio.Common.Security.Domains;

    using System.Windows;

    #endregion

    /// <summary>
    /// Dataviewmodel for all Emsdata,
    /// Security bound HasUserRight property depends on EmsName
    /// </summary>
    public class EmsDataViewModel : BasePropertyChanged
    {
        #region Dependency Properties

        /// <summary>
        /// Registered as object with default true, so until a security binding supplies a value the
        /// getter yields true; any non-bool value read back through HasUserRight becomes null.
        /// </summary>
        public static DependencyProperty HasUserRightProperty = DependencyProperty.Register(
                    "HasUserRight",
                    typeof(object),
                    typeof(EmsDataViewModel),
                    new PropertyMetadata(true));

        #endregion //Dependency Properties

        #region Constructors

        public EmsDataViewModel(IEmsData emsData)
        {
            this.EmsData = emsData;
        }

        #endregion //Constructors

        #region Properties

        /// <summary>
        /// based on Class which has emsitems as children 
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // returns true if Child has one true
                if (this.Children != null)
                {
                    // Recurses through the child view models; because children starts as an empty
                    // list, a node with no children reports false, while a node whose Children was
                    // set to null reports true.
                    return this.Children.Any(child => child.IsVisible);
                }
                return true;
            }
        }

        /// <summary>
        /// True if user is logon and has right to see data
        /// </summary>
        public bool? HasUserRight
        {
            get
            {
                return this.GetValue(HasUserRightProperty) as bool?;
            }
            set
            {
                this.SetValue(HasUserRightProperty, value);
                this.OnPropertyChanged(() => this.HasUserRight);
            }
        }

        /// <summary>
        /// List of Children
        /// </summary>
        private List<EmsDataViewModel> children = new List<EmsDataViewModel>();
        public List<EmsDataViewModel> Children
        {
            get
            {
                return this.children;
            }
            set
            {
                this.children = value;
                this.OnPropertyChanged(() => this.Children);
            }
        }

        /// <summary>
        /// IEmsData
        /// </summary>
        private IEmsData emsData;
        public IEmsData EmsData
        {
            get
            {
                return this.emsData;
            }
            set
            {
                this.emsData = value;
                this.OnPropertyChanged(() => this.EmsData);

                // Register Dynamic Rights
                if (this.emsData != null)
                {
                    // Runs on every assignment of a non-null value, so replacing EmsData registers
                    // a binding for the new full name; assigning null registers nothing.
                    GuiAuthenticationConnector.SetSecurityBinding(
                        this, HasUserRightProperty, DomainHelper.CreateEmsDynamicRightName(this.emsData.FullName, string.Empty));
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
                string name = string.Empty;
                if (this.EmsData != null)
                {
                    // seperate by '.'
                    string[] namePart = this.EmsData.FullName.Split('.');

                    // last one is Name
                    name = namePart.Last();
                }

                return name;
            }
        }

        #endregion //Properties
    }
}
