/*
 * Drives EmsConnector and EmsContainer against the EMS server, covering the item tree, the
 * connected notification, subscriptions and writes. QueuedContext acts as a UI thread's context by
 * storing posted callbacks instead of running them, so a test can see what was posted and run it
 * when it chooses. The subscription tests register items first and then the callback handler.
 * Setting the handler delivers the subscribed items' current values, and later writes come back
 * through the same handler.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;
using Belvatia.MelriRio.Common.Contract.Monitoring;
using Belvatia.MelriRio.Common.Presentation.EmsViewer;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class EmsTests
    {
        private class QueuedContext : SynchronizationContext
        {
            /// <summary>
            /// Filled in the order Post is called; only the test runs them.
            /// </summary>
            public readonly List<Action> Posted = new List<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Posted.Add(() => d(state));
            }
        }

        private static EmsItem Find(EmsConnector connector, string fullName)
        {
            // GetNode gives the node holding the item, so the item is picked out among its
            // children by full name.
            return (EmsItem)connector.GetNode(fullName).Children.Single(child => child.FullName == fullName);
        }

        [Fact]
        public void ConnectorGivesTheTreeAndTheNodeHoldingAnItem()
        {
            var connector = new EmsConnector(() => null, true);

            var root = connector.GetRoot();
            var kinds = root.Children.SelectMany(line => line.Children).OfType<EmsItem>().Select(item => item.DataType);

            Assert.Equal("Plant", root.FullName);
            // Superset lets other kinds appear beside these four.
            Assert.Superset(new HashSet<EmsItemDataType> { EmsItemDataType.Bool, EmsItemDataType.String, EmsItemDataType.Datetime, EmsItemDataType.Double }, new HashSet<EmsItemDataType>(kinds));
            Assert.Equal("Plant.Line1", connector.GetNode("Plant.Line1.Batch").FullName);
            // A name not in the tree gives null rather than a fault.
            Assert.Null(connector.GetNode("Plant.NoSuchItem"));
        }

        [Fact]
        public void LateSubscriberIsToldConnectedOnTheCreatingThreadsContext()
        {
            var context = new QueuedContext();
            var states = new List<ConnectionChangedEventArgs.PossibleStates>();
            var previous = SynchronizationContext.Current;
            // The connector is created while this context is current, the context the notification
            // is expected on.
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var connector = new EmsConnector(() => null, true);
                connector.ConnectionChangedEvent += (sender, args) => states.Add(args.State);
                Assert.Empty(states);
            }
            finally
            {
                // Restored in finally so that later code on this thread does not post into the
                // queue.
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            // Exactly one callback was posted; running it delivers Connected to the handler added
            // after construction.
            context.Posted.Single()();
            Assert.Equal(ConnectionChangedEventArgs.PossibleStates.Connected, states.Single());
        }

        [Fact]
        public async Task SubscribedItemsWriteComesBackThroughTheCallback()
        {
            var connector = new EmsConnector(() => null, true);
            var batch = Find(connector, "Plant.Line1.Batch");
            var temperature = Find(connector, "Plant.Line1.Temperature");
            var changes = new List<EmsItemData>();

            // Only batch is subscribed; temperature is written below without a subscription.
            connector.SubscribeItemList(new List<EmsItemData> { batch });
            connector.SetCallbackHandler(null, null, (sender, e) => changes.AddRange(e.DataItems), null);
            Assert.Equal(batch.Value, changes.Single().Value);

            await connector.ClientWriteItemsAsync(new List<EmsItemData>
            {
                new EmsItemDataExt(batch, batch.FullName, batch.DataType) { Value = "B-2002" },
                new EmsItemDataExt(temperature, temperature.FullName, temperature.DataType) { Value = 30.5 }
            });

            Assert.Equal(batch.Handle, changes.Last().Handle);
            Assert.Equal("B-2002", changes.Last().Value);
            Assert.Equal(EmsItemDataQualityType.Good, changes.Last().DataQuality);
            // Two entries: batch's initial value and its write; the temperature write reports
            // nothing here, though a fresh lookup shows it stored.
            Assert.Equal(2, changes.Count);
            Assert.Equal(30.5, Find(connector, "Plant.Line1.Temperature").Value);
        }

        [Fact]
        public void ContainerWritesEachItemTypeInItsOwnType()
        {
            // The container's load builds item view models, whose security bindings need WPF: it is
            // created with a context that never runs the load, and its writes are watched through a connector.
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new QueuedContext());
            EmsContainer container;
            try
            {
                container = EmsContainer.Instance;
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }

            var connector = new EmsConnector(() => null, true);
            var names = new[] { "Plant.Line1.Running", "Plant.Line1.Batch", "Plant.Line1.StartedAt", "Plant.Line1.Temperature", "Plant.Line2.PieceCount" };
            var items = names.Select(name => Find(connector, name)).ToList();
            // One value per item in the order of names, typed bool, string, DateTime, double and
            // int.
            var expected = new object[] { false, "B-3003", new DateTime(2024, 6, 1, 14, 0, 0), 1.5, 40000 };
            var values = new ConcurrentDictionary<int, object>();
            connector.SubscribeItemList(items.ToList<EmsItemData>());
            // As in the previous test, setting the handler delivers each subscribed item's current
            // value, so every handle has an entry before the writes.
            connector.SetCallbackHandler(null, null, (sender, e) => { foreach (var item in e.DataItems) values[item.Handle] = item.Value; }, null);

            // Typed as the item view models pass them.
            container.SaveEmsValue(items[0], false);
            container.SaveEmsValue(items[1], "B-3003");
            container.SaveEmsValue(items[2], new DateTime(2024, 6, 1, 14, 0, 0));
            container.SaveEmsValue(items[3], 1.5);
            container.SaveEmsValue(items[4], 40000);

            // Waits up to 5000 ms for all five values; the assertion below reports any mismatch
            // left after the wait.
            SpinWait.SpinUntil(() => expected.SequenceEqual(items.Select(item => values[item.Handle])), 5000);
            Assert.Equal(expected, items.Select(item => values[item.Handle]));
        }
    }
}
