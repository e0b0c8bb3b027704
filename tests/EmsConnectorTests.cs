using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;
using Belvatia.MelriRio.Common.Contract.Monitoring;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class EmsConnectorTests
    {
        private class QueuedContext : SynchronizationContext
        {
            public readonly List<Action> Posted = new List<Action>();

            public override void Post(SendOrPostCallback d, object state)
            {
                Posted.Add(() => d(state));
            }
        }

        private static EmsItem Find(EmsConnector connector, string fullName)
        {
            return (EmsItem)connector.GetNode(fullName).Children.Single(child => child.FullName == fullName);
        }

        [Fact]
        public void ConnectorGivesTheTreeAndTheNodeHoldingAnItem()
        {
            var connector = new EmsConnector(() => null, true);

            var root = connector.GetRoot();
            var kinds = root.Children.SelectMany(line => line.Children).OfType<EmsItem>().Select(item => item.DataType);

            Assert.Equal("Plant", root.FullName);
            Assert.Superset(new HashSet<EmsItemDataType> { EmsItemDataType.Bool, EmsItemDataType.String, EmsItemDataType.Datetime, EmsItemDataType.Double }, new HashSet<EmsItemDataType>(kinds));
            Assert.Equal("Plant.Line1", connector.GetNode("Plant.Line1.Batch").FullName);
            Assert.Null(connector.GetNode("Plant.NoSuchItem"));
        }

        [Fact]
        public void LateSubscriberIsToldConnectedOnTheCreatingThreadsContext()
        {
            var context = new QueuedContext();
            var states = new List<ConnectionChangedEventArgs.PossibleStates>();
            SynchronizationContext.SetSynchronizationContext(context);
            try
            {
                var connector = new EmsConnector(() => null, true);
                connector.ConnectionChangedEvent += (sender, args) => states.Add(args.State);
                Assert.Empty(states);
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(null);
            }

            context.Posted.Single()();
            Assert.Equal(ConnectionChangedEventArgs.PossibleStates.Connected, states.Single());
        }

        [Fact]
        public void SubscribedItemsWriteComesBackThroughTheCallback()
        {
            var connector = new EmsConnector(() => null, true);
            var batch = Find(connector, "Plant.Line1.Batch");
            var temperature = Find(connector, "Plant.Line1.Temperature");
            var changes = new List<EmsItemData>();

            connector.SubscribeItemList(new List<EmsItemData> { batch });
            connector.SetCallbackHandler(null, null, (sender, e) => changes.AddRange(e.DataItems), null);
            Assert.Equal(batch.Value, changes.Single().Value);

            connector.ClientWriteItemsAsync(new List<EmsItemData>
            {
                new EmsItemDataExt(batch, batch.FullName, batch.DataType) { Value = "B-2002" },
                new EmsItemDataExt(temperature, temperature.FullName, temperature.DataType) { Value = 30.5 }
            }).Wait();

            Assert.Equal(batch.Handle, changes.Last().Handle);
            Assert.Equal("B-2002", changes.Last().Value);
            Assert.Equal(EmsItemDataQualityType.Good, changes.Last().DataQuality);
            Assert.Equal(2, changes.Count);
            Assert.Equal(30.5, Find(connector, "Plant.Line1.Temperature").Value);
        }
    }
}
