/*
 * Keeps a bindable list together with a log of its change events and the items removed from it.
 * Every ListChanged event the list raises is appended to the log. HasChanges is recomputed from
 * the log's count and raises PropertyChanged when it flips. RemoveItem keeps each removed item
 * before the base removal, so DeletedItems and GetAllItems still return it after it leaves the
 * list.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Belvatia.MelriRio.Common.Contract;

namespace Belvatia.MelriRio.Common.Presentation.Components
{
    /// <summary>
    /// Base class to track list items state
    /// </summary>
    public class ChangeTrackingList<T> : BindingList<T>, IChangeTrackingList
    {
        private bool hasChanges;
        private IList<T> _deletedItems = new List<T>();
        /// <summary>
        /// Holds every ListChanged event since construction or the last AcceptChanges or
        /// RejectChanges call; HasChanges is recomputed from its count after each update.
        /// </summary>
        private List<ListChangedEventArgs> changes = new List<ListChangedEventArgs>();
        public ChangeTrackingList()
            : base()
        {
            ListChanged += ProcessListChanged;
        }
        public ChangeTrackingList(IList<T> list)
            : base(list)
        {
            ListChanged += ProcessListChanged;
        }
        public IEnumerable<T> GetAllItems()
        {
            // Current items come first, then deleted ones; Union drops duplicates by default
            // equality, so an item that was removed and then added again appears once.
            return (from x in this select x).Union(_deletedItems).ToList();
        }

        public IEnumerable<T> ChangedItems
        {
            get
            {
                // Each recorded change but a deletion gives its NewIndex, since a deletion's index
                // now holds the next item; values outside 0..Count-1 are skipped, such as -1 on a
                // reset or an index past the end after removals.
                return (from chng in changes where chng.ListChangedType != ListChangedType.ItemDeleted select chng.NewIndex)
                    .Where(index => index >= 0 && index < Count)
                    .Select(index => this[index]).Distinct().ToList();
            }
        }

        public IEnumerable<T> DeletedItems
        {
            get
            {
                return _deletedItems;
            }
        }

        protected override void ClearItems()
        {
            base.ClearItems();
            // Cleared items are not moved into the deleted set; the deleted set itself is emptied,
            // while any event raised by base.ClearItems stays in the log.
            _deletedItems = new List<T>();
            HasChanges = changes.Count > 0;
        }
        protected override void RemoveItem(int index)
        {
            // The item is read before the base removal because afterwards this index holds the
            // next item.
            var item = this[index];
            _deletedItems.Add(item);
            base.RemoveItem(index);
            HasChanges = changes.Count > 0;
        }
        void ProcessListChanged(object sender, ListChangedEventArgs e)
        {
            changes.Add(e);
            HasChanges = changes.Count > 0;
        }
        #region IChangeTrackingList

        public void AcceptChanges()
        {
            changes.Clear();
            HasChanges = changes.Count > 0;
        }

        /// <summary>
        /// Does the same as AcceptChanges: only the log is emptied, and no item is put back into
        /// the list or taken out of DeletedItems.
        /// </summary>
        public void RejectChanges()
        {
            changes.Clear();
            HasChanges = changes.Count > 0;
        }

        #endregion //IChangeTrackingList

        #region INotifyPropertyChanged(HasChanges)

        public bool HasChanges
        {
            get { return hasChanges; }
            set
            {
                // PropertyChanged fires only when the value changes, not once for each logged
                // event.
                if (hasChanges != value)
                {
                    hasChanges = value;
                    NotifyPropertyChanged("HasChanges");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string info)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(info));
            }
        }
        #endregion
    }

}
