using System;
using System.Collections.Generic;
using Belvatia.MelriRio.Common.Contract.Ems.Item;

namespace Belvatia.MelriRio.Common.Contract.Ems
{
    /// <summary>
    /// The EMS service: the item tree, change subscriptions and writes.
    /// </summary>
    public interface IEmsService
    {
        /// <summary>
        /// The item tree with the items' current values and quality.
        /// </summary>
        IEmsData GetRoot();

        /// <summary>
        /// Subscribes the callback to the items with the given handles and calls it back at once with their current values.
        /// </summary>
        void Subscribe(EventHandler<EmsServiceEventArgs> callback, List<int> handles);

        void Unsubscribe(EventHandler<EmsServiceEventArgs> callback, List<int> handles);

        /// <summary>
        /// Writes the items' values; the subscribers of the written items are called back with them.
        /// </summary>
        void ClientWriteItems(Guid sessionId, List<EmsItemData> items);
    }
}
