/*
 * A Freezable that carries no state of its own.
 */
using System.Windows;

namespace Belvatia.MelriRio.Common.Presentation.AttachedCommandBehaviour
{
    /// <summary>
    /// Element of a BehaviorBindingCollection
    /// </summary>
    public class BehaviorBinding : Freezable
    {
        /// <summary>
        /// Freezable calls this when it needs a new instance, for example when it makes a clone.
        /// </summary>
        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorBinding();
        }
    }
}
