using System;
using System.Collections.Generic;
using Belvatia.MelriRio.Common.Contract.Ems.Item;

namespace Belvatia.MelriRio.Common.Contract.Ems
{
    /// <summary>
    /// The items whose value or quality the EMS service reports.
    /// </summary>
    public class EmsServiceEventArgs : EventArgs
    {
        public EmsServiceEventArgs(IEnumerable<EmsItemData> dataItems)
        {
            DataItems = dataItems;
        }

        public IEnumerable<EmsItemData> DataItems { get; private set; }
    }
}
