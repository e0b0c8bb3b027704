// Stand-in for the product's EMS server (IEmsService): a small item tree held in memory. A write stores the
// values and calls the subscribers of the written items back with them and their quality.
using System;
using System.Collections.Generic;
using System.Linq;
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;
using Belvatia.MelriRio.Common.Unit;

namespace Belvatia.MelriRio.Stubs.Services.Ems
{
    public class EmsService : IEmsService
    {
        private readonly object sync = new object();
        private readonly Dictionary<EventHandler<EmsServiceEventArgs>, HashSet<int>> subscribers = new Dictionary<EventHandler<EmsServiceEventArgs>, HashSet<int>>();

        private readonly List<EmsItem> items = new List<EmsItem>
        {
            Item(1, "Plant.Line1.Running", EmsItemDataType.Bool, true),
            Item(2, "Plant.Line1.Batch", EmsItemDataType.String, "B-1001"),
            Item(3, "Plant.Line1.StartedAt", EmsItemDataType.Datetime, new DateTime(2024, 5, 6, 6, 0, 0)),
            Item(4, "Plant.Line1.Temperature", EmsItemDataType.Double, 21.5, UnitType.Temperature),
            Item(5, "Plant.Line2.PieceCount", EmsItemDataType.Int32, 0)
        };

        /// <summary>
        /// Builds the tree anew from the items' dotted names, with copies of the items.
        /// </summary>
        public IEmsData GetRoot()
        {
            lock (sync)
            {
                var nodes = new Dictionary<string, IEmsData>();
                IEmsData root = null;
                foreach (var item in items)
                {
                    string[] parts = item.FullName.Split('.');
                    IEmsData parent = null;
                    for (int i = 1; i < parts.Length; i++)
                    {
                        string name = string.Join(".", parts, 0, i);
                        IEmsData node;
                        if (!nodes.TryGetValue(name, out node))
                        {
                            nodes.Add(name, node = new Node(name));
                            if (parent != null)
                                parent.Children.Add(node);
                            else
                                root = node;
                        }
                        parent = node;
                    }
                    parent.Children.Add(Copy(item));
                }
                return root;
            }
        }

        public void Subscribe(EventHandler<EmsServiceEventArgs> callback, List<int> handles)
        {
            lock (sync)
            {
                HashSet<int> subscribed;
                if (!subscribers.TryGetValue(callback, out subscribed))
                    subscribers.Add(callback, subscribed = new HashSet<int>());
                subscribed.UnionWith(handles);
                callback(this, new EmsServiceEventArgs(items.Where(item => handles.Contains(item.Handle)).Select(Copy).ToList()));
            }
        }

        public void Unsubscribe(EventHandler<EmsServiceEventArgs> callback, List<int> handles)
        {
            lock (sync)
            {
                HashSet<int> subscribed;
                if (subscribers.TryGetValue(callback, out subscribed))
                    subscribed.ExceptWith(handles);
            }
        }

        /// <summary>
        /// The session is taken as the product's server takes it; rights are checked by the client.
        /// </summary>
        public void ClientWriteItems(Guid sessionId, List<EmsItemData> written)
        {
            lock (sync)
            {
                foreach (var data in written)
                    items.Single(item => item.Handle == data.Handle).Value = data.Value;

                foreach (var subscriber in subscribers.ToList())
                {
                    var changed = items.Where(item => subscriber.Value.Contains(item.Handle) && written.Any(data => data.Handle == item.Handle)).Select(Copy).ToList();
                    if (changed.Count > 0)
                        subscriber.Key(this, new EmsServiceEventArgs(changed));
                }
            }
        }

        private static EmsItem Item(int handle, string fullName, EmsItemDataType dataType, object value, UnitType unitType = UnitType.None)
        {
            return new EmsItem { Handle = handle, FullName = fullName, DataType = dataType, UnitType = unitType, Value = value, DataQuality = EmsItemDataQualityType.Good };
        }

        private static EmsItem Copy(EmsItem item)
        {
            return Item(item.Handle, item.FullName, item.DataType, item.Value, item.UnitType);
        }

        private class Node : IEmsData
        {
            private readonly IList<IEmsData> children = new List<IEmsData>();

            public Node(string fullName)
            {
                FullName = fullName;
            }

            public string FullName { get; private set; }

            public bool HasChildren
            {
                get { return children.Count > 0; }
            }

            public IList<IEmsData> Children
            {
                get { return children; }
            }
        }
    }
}
