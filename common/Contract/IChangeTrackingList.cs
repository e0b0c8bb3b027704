using System.ComponentModel;

namespace Belvatia.MelriRio.Common.Contract
{
    /// <summary>
    /// A list that records its changes until they are accepted.
    /// </summary>
    public interface IChangeTrackingList : INotifyPropertyChanged
    {
        bool HasChanges { get; }

        void AcceptChanges();

        void RejectChanges();
    }
}
