using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belvatia.MelriRio.Common.Contract.Authentication;
using Belvatia.MelriRio.Common.Contract.Ems.Item;
using Belvatia.MelriRio.Common.Contract.Monitoring;
using Belvatia.MelriRio.Common.Microkernel;

namespace Belvatia.MelriRio.Common.Contract.Ems
{
    /// <summary>
    /// The client of the EMS service: the item tree, subscriptions to item changes and writes.
    /// </summary>
    public class EmsConnector
    {
        private readonly Func<LoggedUserData> loggedUserData;
        private readonly SynchronizationContext context = SynchronizationContext.Current;
        private readonly HashSet<int> subscribedHandles = new HashSet<int>();
        private IEmsService service;
        private EventHandler<EmsServiceEventArgs> dataChanged;

        /// <param name="loggedUserData">Gives the signed-in user whose session writes are made in.</param>
        /// <param name="connect">True to connect to the service at once.</param>
        public EmsConnector(Func<LoggedUserData> loggedUserData, bool connect)
        {
            this.loggedUserData = loggedUserData;
            if (connect)
                service = Factory<IEmsService>.CreateInstance();
        }

        /// <summary>
        /// A handler added while the connector is connected is told Connected, on the thread that
        /// created the connector. The connection does not change after construction.
        /// </summary>
        public event EventHandler<ConnectionChangedEventArgs> ConnectionChangedEvent
        {
            add
            {
                if (service == null)
                    return;

                var args = new ConnectionChangedEventArgs(ConnectionChangedEventArgs.PossibleStates.Connected);
                if (context != null)
                    context.Post(state => value(this, args), null);
                else
                    value(this, args);
            }
            remove { }
        }

        public IEmsData GetRoot()
        {
            return service.GetRoot();
        }

        /// <summary>
        /// Gets the node that holds the named item, or null.
        /// </summary>
        public IEmsData GetNode(string fullName)
        {
            var root = service.GetRoot();
            return new[] { root }.Concat(Descendants(root)).FirstOrDefault(node => node.Children.Any(child => child.FullName == fullName));
        }

        public void SubscribeItemList(List<EmsItemData> items)
        {
            var handles = items.Select(item => item.Handle).ToList();
            subscribedHandles.UnionWith(handles);
            service.Subscribe(OnDataChanged, handles);
        }

        public void UnsubscribeDisconnectItemList(List<EmsItemData> items)
        {
            var handles = items.Select(item => item.Handle).ToList();
            subscribedHandles.ExceptWith(handles);
            service.Unsubscribe(OnDataChanged, handles);
        }

        /// <summary>
        /// Subscribes the named items and gives them.
        /// </summary>
        public IEnumerable<EmsItemData> ConnectSubscribeItemList(List<string> fullNames)
        {
            var items = Descendants(service.GetRoot()).OfType<EmsItem>().Where(item => fullNames.Contains(item.FullName)).ToList<EmsItemData>();
            SubscribeItemList(items);
            return items;
        }

        /// <summary>
        /// Sets the handler that the subscribed items' changes go to; the service sends it their current
        /// values at once. This connector reads and cancels nothing asynchronously and confirms no write,
        /// so the other handlers are not called.
        /// </summary>
        public void SetCallbackHandler(EventHandler<EmsServiceEventArgs> readCompleted, EventHandler<EmsServiceEventArgs> writeCompleted,
            EventHandler<EmsServiceEventArgs> dataChanged, EventHandler<EmsServiceEventArgs> cancelCompleted)
        {
            this.dataChanged = dataChanged;
            service.Subscribe(OnDataChanged, subscribedHandles.ToList());
        }

        /// <summary>
        /// Drops the subscriptions and the change handler; the caller subscribes again.
        /// </summary>
        public void Restart()
        {
            service.Unsubscribe(OnDataChanged, subscribedHandles.ToList());
            subscribedHandles.Clear();
            dataChanged = null;
        }

        /// <summary>
        /// Writes the items' values in the session of the signed-in user, on a pool thread.
        /// </summary>
        public Task ClientWriteItemsAsync(List<EmsItemData> items)
        {
            var user = loggedUserData();
            var sessionId = user != null ? user.SessionId : Guid.Empty;
            return Task.Run(() => service.ClientWriteItems(sessionId, items));
        }

        private void OnDataChanged(object sender, EmsServiceEventArgs e)
        {
            var handler = dataChanged;
            if (handler != null)
                handler(this, e);
        }

        private static IEnumerable<IEmsData> Descendants(IEmsData node)
        {
            return node.Children.SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }
    }
}
