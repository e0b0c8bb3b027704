/*
 * Base class for view models that show dialogs through an IDialogProvider and need to know whether
 * they run inside a designer. The provider is fixed at construction, either created by the factory
 * or passed in, and cannot be replaced later. The design-mode check is computed once and shared by
 * all instances.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Belvatia.MelriRio.Common.FactoryDependency;
using Belvatia.MelriRio.Common.Microkernel;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.Dialog.Service;


namespace Belvatia.MelriRio.Common.Presentation.ViewModel
{
	[FactoryDependency(typeof(IDialogProvider))]
	public abstract class BaseDialogProvider : BasePropertyChanged
	{
        /// <summary>
        /// Dialog provider instance
        /// </summary>
        public IDialogProvider DialogProvider { get; private set; }

        /// <summary>
        /// Default Constructor. Creates the dialog provider through the factory.
        /// </summary>
        public BaseDialogProvider()
        {

            try
            {
                // A failure to create the provider is logged as fatal with the full exception
                // text. It is then rethrown with its original stack trace, so construction fails.
                DialogProvider = Factory<IDialogProvider>.CreateInstance();
            }
            catch (Exception e)
            {
                LoggerHost.Log.Fatal(e.ToString());
                throw;
            }

        }

        /// <summary>
        /// Constructor that uses the given dialog provider.
        /// </summary>
        public BaseDialogProvider(IDialogProvider dialogProvider)
        {            
            // Callers such as tests can supply the provider directly. No factory call or logging
            // takes place, and a null argument is stored as it is.
            DialogProvider = dialogProvider;          
        }

        public static bool IsInDesignModeStatic
        {
            get
            {
                if (!_isInDesignMode.HasValue)
                {
                    DependencyProperty prop = DesignerProperties.IsInDesignModeProperty;

                    // The default value registered for FrameworkElement is read, so no element
                    // instance is needed to answer.
                    _isInDesignMode
                        = (bool)DependencyPropertyDescriptor
                            .FromProperty(prop, typeof(FrameworkElement))
                                .Metadata.DefaultValue;
                    
                }
                return _isInDesignMode.Value;
            }
        }

        public bool IsInDesignMode
        {
            get { return IsInDesignModeStatic; }
        }

        static bool? _isInDesignMode;
    }
}
