/*
 * Checks ChangeTrackingList's bookkeeping: items added or replaced since AcceptChanges count as
 * changed, removed ones stay reachable as deleted, and accepting or rejecting clears all changes.
 */
using System.Linq;
using Belvatia.MelriRio.Common.Presentation.Components;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class ChangeTrackingListTests
    {
        [Fact]
        public void ReportsAddedAndChangedItemsUntilAccepted()
        {
            // Initializer items count as added until accepted, so "b" is reported beside the
            // replaced "c".
            var list = new ChangeTrackingList<string> { "a", "b" };
            list[0] = "c";

            Assert.True(list.HasChanges);
            Assert.Equal(new[] { "c", "b" }, list.ChangedItems.ToArray());

            list.AcceptChanges();

            Assert.False(list.HasChanges);
            Assert.Empty(list.ChangedItems);
        }

        [Fact]
        public void RemovedItemIsKeptAsDeleted()
        {
            var list = new ChangeTrackingList<string> { "a", "b" };
            list.AcceptChanges();
            list.RemoveAt(0);

            Assert.True(list.HasChanges);
            Assert.Equal(new[] { "a" }, list.DeletedItems.ToArray());
            // Current items come first, deleted ones after them.
            Assert.Equal(new[] { "b", "a" }, list.GetAllItems().ToArray());

            list.RejectChanges();

            Assert.False(list.HasChanges);
        }

        [Fact]
        public void RemovalReportsNoNeighbourAsChanged()
        {
            var list = new ChangeTrackingList<string> { "a", "b", "c" };
            list.AcceptChanges();
            // Removing "a" shifts "b" and "c" down one index, yet neither counts as changed.
            list.RemoveAt(0);

            Assert.Empty(list.ChangedItems);
        }
    }
}
