using System.Collections.Generic;

namespace Belvatia.MelriRio.Common.Contract.Ems
{
    /// <summary>
    /// A node of the EMS item tree: a plain node or an item.
    /// </summary>
    public interface IEmsData
    {
        /// <summary>
        /// The dotted name from the root, e.g. "Plant.Line1.Temperature".
        /// </summary>
        string FullName { get; }

        bool HasChildren { get; }

        IList<IEmsData> Children { get; }
    }
}
