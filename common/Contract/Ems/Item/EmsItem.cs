/*
 * An item is both its data and a tree node, so walks over the tree can pick items out by type.
 */
using System.Collections.Generic;

namespace Belvatia.MelriRio.Common.Contract.Ems.Item
{
    /// <summary>
    /// An item in the EMS item tree.
    /// </summary>
    public class EmsItem : EmsItemDataExt, IEmsData
    {
        private readonly IList<IEmsData> children = new List<IEmsData>();

        public IList<IEmsData> Children
        {
            get { return children; }
        }

        public bool HasChildren
        {
            // Derived from the list, so it follows any additions to Children.
            get { return children.Count > 0; }
        }
    }
}
