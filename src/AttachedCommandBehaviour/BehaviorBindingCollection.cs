using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{
    /// <summary> 
    /// Binding provider collection  
    /// </summary> 
    public class BehaviorBindingCollection : FreezableCollection<BehaviorBinding>
    {
        /// <summary>
        /// A DependencyObject that the behavior will be attached to
        /// </summary>
        public DependencyObject Owner
        {
            // Plain CLR property, so it cannot be bound, and a Freezable clone does not copy it.
            get;
            set;
        }                           
    }
}
