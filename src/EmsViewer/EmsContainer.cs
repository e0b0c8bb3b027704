using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;
using Belvatia.MelriRio.Common.Contract.Monitoring;
using Belvatia.MelriRio.Common.Logging;
using Belvatia.MelriRio.Common.Presentation.Connectors;
using Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel;
using Belvatia.MelriRio.Common.Unit;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer
{
    /// <summary>
    /// Stores and keeps ems data or EMS-Items (boolean, string, etc) in actual state.
    /// </summary>
    public class EmsContainer
    {
        #region Delegates and Events

        public delegate void InitializedEventHandler(object sender, EventArgs e);
        public event InitializedEventHandler InitializedEvent;

        #endregion // Delegates and Events

        #region Field Members

        /// <summary>
        /// volatile makes sure that a thread passing the unlocked null check sees a fully
        /// constructed instance.
        /// </summary>
        private static volatile EmsContainer instance;
        private static readonly object syncRoot = new object();

        private Dictionary<string, EmsItemDataExt> subscribedEms;
        private ObservableCollection<EmsItemViewModel> allEmsViewModel;
        private IEmsData root;
        private IList<EmsDataViewModel> hierarchicalItems;

        #endregion // Field Members

        #region Instance Property of singleton pattern

        /// <summary>
        /// Gets the distinct instance of <see cref="EmsContainer"/> and
        /// ensures the singelton pattern.
        /// </summary>
        /// <value>
        /// The instance of <see cref="EmsContainer" />.
        /// </value>
        public static EmsContainer Instance
        {
            get
            {
                // Double-checked locking: the lock is taken only while no instance exists yet. The
                // constructor subscribes to ConnectionChangedEvent; a connector that is already
                // connected tells it so on the thread that created the connector.
                if (EmsContainer.instance == null)
                {
                    lock (EmsContainer.syncRoot)
                    {
                        if (EmsContainer.instance == null)
                        {
                            EmsContainer.instance = new EmsContainer();
                        }
                    }
                }

                return EmsContainer.instance;
            }
        }

        #endregion Instance Property of singleton pattern

        #region Property EmsContainer EmsConnector

        /// <summary>
        /// Gets the EmsConnector instance.
        /// </summary>
        /// <value>The EmsConnector instance.</value>
        public EmsConnector EmsConnector
        {
            // The connector is fetched from ConnectorInstance on every access and never cached
            // here.
            get { return ConnectorInstance.EmsConnector; }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        private EmsContainer()
        {
            EmsConnector.ConnectionChangedEvent += ConnectionChangedHandler;
        }

        /// <summary>
        /// Destructor
        /// </summary>
        ~EmsContainer()
        {
            // This runs on the finalizer thread. The static field keeps the instance reachable, so
            // this only happens when the process ends.
            EmsConnector.ConnectionChangedEvent -= ConnectionChangedHandler;

            if (subscribedEms != null && subscribedEms.Count > 0)
            {
                EmsConnector.UnsubscribeDisconnectItemList(
                    subscribedEms.Select(item => (EmsItemData)item.Value).ToList());
            }
        }

        /// <summary>
        /// Connection status has been changed callback.
        /// </summary>
        /// <param name="sender">Sender connector.</param>
        /// <param name="args">Arguments with connection status. Connected, Disconnected, etc...</param>
        private void ConnectionChangedHandler(object sender, ConnectionChangedEventArgs args)
        {
            // Order matters: view models must exist before the change callback is set and before
            // the tree is built, since both look items up in subscribedEms and allEmsViewModel.
            // Connection states other than Connected and Disconnected leave everything unchanged.
            if (args.State == ConnectionChangedEventArgs.PossibleStates.Connected)
            {
                try
                {
                    this.root = EmsConnector.GetRoot();
                    var allItems = GetAllItemsFromRoot(this.root).ToList();
                    CreateCollections(allItems);
                    EmsConnector.SubscribeItemList(new List<EmsItemData>(allItems));
                    EmsConnector.SetCallbackHandler(null, null, this.OnEmsItemChange, null);
                    // The tree is built last because CreateHierarchicalItems gets each item's view
                    // model through GetDataContextForEms.
                    this.hierarchicalItems = this.CreateHierarchicalItems(this.root);

                    IsInitialized = true;
                    if (InitializedEvent != null)
                    {
                        InitializedEvent(this, new EventArgs());
                    }
                }
                catch (Exception exp)
                {
                    // On failure the lookup is emptied so that GetDataContextForEms and
                    // GetUnitTypeForEms return null and UnitType.None instead of stale entries.
                    // The exception is still passed on to whoever raised ConnectionChangedEvent.
                    subscribedEms = new Dictionary<string, EmsItemDataExt>();
                    LoggerHost.Log.Debug(exp);
                    IsInitialized = false;
                    throw;
                }
            }

            // A disconnect only clears the flag. The view models and the tree keep their last
            // values and quality until the next Connected state rebuilds them.
            if (args.State == ConnectionChangedEventArgs.PossibleStates.Disconnected)
            {
                IsInitialized = false;
            }
        }

        /// <summary>
        /// Restarts the ems connection and reloads all ems items.
        /// </summary>
        [Obsolete()]
        public void Restart()
        {
            try
            {
                EmsConnector.Restart();
                this.root = EmsConnector.GetRoot();
                IEnumerable<EmsItemData> allItems = GetAllItemsFromRoot(this.root).ToList();
                CreateCollections(allItems);
                EmsConnector.SubscribeItemList(new List<EmsItemData>(allItems));
                EmsConnector.SetCallbackHandler(null, null, this.OnEmsItemChange, null);
                this.hierarchicalItems = this.CreateHierarchicalItems(this.root);
            }
            catch (Exception exp)
            {
                subscribedEms = new Dictionary<string, EmsItemDataExt>();
                LoggerHost.Log.Debug(exp);
                throw;
            }

        }

        /// <summary>
        /// Subscribe all ems with the given full names.
        /// </summary>
        /// <param name="allEmsFullName">full names of all ems.</param>
        public void SubscribeAllEms(List<string> allEmsFullName)
        {
            // This subscribes at the connector only. Neither the lookup nor the view models are
            // changed.
            this.EmsConnector.ConnectSubscribeItemList(allEmsFullName);
        }

        #endregion // Property EmsContainer EmsConnector
        
        /// <summary>
        /// Gets the data context for the EmsView control.
        /// </summary>
        /// <param name="emsFullName">Full name of the ems.</param>
        /// <returns>Appropriate instance of child type of <see cref="EmsDataViewModel"/>.</returns>
        public EmsDataViewModel GetDataContextForEms(string emsFullName)
        {
            if (subscribedEms != null && subscribedEms.ContainsKey(emsFullName))
            {
            	var handle = subscribedEms[emsFullName].Handle;
                // SingleOrDefault throws InvalidOperationException if two view models share a
                // handle, and returns null if none has it.
                return this.allEmsViewModel.SingleOrDefault(vm => vm.Handle == handle);
            }

            LoggerHost.Log.Debug(string.Format(
                "Cannot create SimpleEmsViewModel for {0}. Check if EMS are connected.", 
                emsFullName));
            return null;
        }

        /// <summary>
        /// Gets the <code>UnitType</code> of the specified EmsItem.
        /// </summary>
        /// <param name="emsFullName">Full ems name for this <code>EmsItem</code>.</param>
        /// <returns>Appropriate unit type or <code>UnitType.None</code> if the ems item is not found.</returns>
        public UnitType GetUnitTypeForEms(string emsFullName)
        {
            if (subscribedEms != null && subscribedEms.ContainsKey(emsFullName))
            {
                return subscribedEms[emsFullName].UnitType;
            }

            LoggerHost.Log.Debug(string.Format(
                "Cannot get UnitType for ems item {0}. Check if EMS are connected.", 
                emsFullName));
            return UnitType.None;
        }

        /// <summary>
        /// Write ems value e.g. to plc.
        /// </summary>
        /// <param name="emsItem"><code>EmsItemDataExt</code> that should be written.</param>
        /// <param name="value">Value for data item.</param>
        public void SaveEmsValue(EmsItemDataExt emsItem, object value)
        {
            // A copy is written so the caller's item keeps its current Value until the controller
            // reports the change. The write is not awaited, so a failure does not surface here.
            var emsToWrite = new EmsItemDataExt(emsItem, emsItem.FullName, emsItem.DataType) { Value = value };
            var writeList = new List<EmsItemData> { emsToWrite };
            this.EmsConnector.ClientWriteItemsAsync(writeList);
        }

        /// <summary>
        /// Write ems value e.g. to plc. Type of value depends on <code>EmsItemDataExt</code>.
        /// </summary>
        /// <param name="emsItem"><code>EmsItemDataExt</code> that should be written.</param>
        /// <param name="value">Value for data item.</param>
        public void SaveEmsValue(EmsItemDataExt emsItem, IConvertible value)
        {
            var emsToWrite = new EmsItemDataExt(emsItem, emsItem.FullName, emsItem.DataType);
            switch (emsItem.DataType)
            {
                case EmsItemDataType.Byte:
                    // Convert rounds half to even and throws OverflowException outside 0..255,
                    // e.g. 2.5 becomes 2 and 3.5 becomes 4.
                    emsToWrite.Value = Convert.ToByte(value);
                    break;
                case EmsItemDataType.Bool:
                    // Any non-zero value, e.g. 0.1, becomes true, and only 0.0 becomes false.
                    emsToWrite.Value = Convert.ToBoolean(value);
                    break;
                default:
                    // All other data types are sent as given, in the item's own type.
                    emsToWrite.Value = value;
                    break;
            }
            
            var writeList = new List<EmsItemData> { emsToWrite };            
            this.EmsConnector.ClientWriteItemsAsync(writeList);
        }

        /// <summary>
        /// Get the root item of hierarchical ems structure.
        /// </summary>
        /// <returns>Ems data.</returns>
        public IEmsData GetRoot()
        {
            return this.root;
        }

        /// <summary>
        /// Get all Ems items in a hierarchical order.
        /// </summary>
        /// <returns>List of <code>EmsItems</code> that are hierarchically ordered.
        /// Every child is accessible by the <code>Children</code> property of the <code>EmsItem</code>.</returns>
        public IList<EmsDataViewModel> GetHierarchicalItems()
        {
            return this.hierarchicalItems;
        }

        #region Properties

        public IEnumerable<EmsItemViewModel> AvailableEmsItemViewModels
        {
            get { return this.allEmsViewModel; }
        }

        public bool IsInitialized { get; set; }

        #endregion Properties

        /// <summary>
        /// Creates collection of ems (full names and ems items).
        /// </summary>
        /// <param name="emsItems">collection of all ems</param>
        private void CreateCollections(IEnumerable<EmsItemData> emsItems)
        {
            // The name lookup is rebuilt on every load, but view models are kept across loads, so
            // controls bound to them stay attached. Add throws ArgumentException on a duplicate
            // FullName, which lands in the caller's catch.
            subscribedEms = new Dictionary<string, EmsItemDataExt>();

            if (allEmsViewModel == null)
                allEmsViewModel = new ObservableCollection<EmsItemViewModel>();

            foreach (var emsItem in emsItems)
            {
                // Items that are not EmsItemDataExt get no lookup entry and no view model. They
                // are still subscribed by the caller.
                var emsExt = emsItem as EmsItemDataExt;
                if (emsExt != null)
                {
                    subscribedEms.Add(emsExt.FullName, emsExt);

                    // A view model that already exists for this full name is kept, not replaced.
                    // The check scans the whole collection, so a load with n items costs about n²
                    // comparisons.
                    if (this.allEmsViewModel.All(i => i.FullName != emsExt.FullName))
                    {
                        switch (emsExt.DataType)
                        {
                            case EmsItemDataType.Bool:
                                // create ems viewmodel object
                                this.allEmsViewModel.Add(
                                    new EmsItemBoolViewModel(emsExt, this.EmsConnector.GetNode(emsExt.FullName)));
                                break;

                            case EmsItemDataType.String:
                                // create ems viewmodel object
                                this.allEmsViewModel.Add(
                                    new EmsItemStringViewModel(emsExt, this.EmsConnector.GetNode(emsExt.FullName)));
                                break;

                            case EmsItemDataType.Datetime:
                                // create ems viewmodel object
                                this.allEmsViewModel.Add(
                                    new EmsItemDateTimeViewModel(emsExt, this.EmsConnector.GetNode(emsExt.FullName)));
                                break;

                            // Every data type other than Bool, String and Datetime gets the
                            // numeric view model.
                            default:
                                // create ems viewmodel object
                                this.allEmsViewModel.Add(
                                    new EmsItemNumericViewModel(emsExt, this.EmsConnector.GetNode(emsExt.FullName)));
                                break;
                        }
                    }
                }
            }
        }

        private IEnumerable<EmsItemData> Connect(List<string> emsFullNameList)
        {
            return EmsConnector.ConnectSubscribeItemList(emsFullNameList);
        }

        /// <summary>
        /// It is triggered if the value or quality of an ems item is changed.
        /// </summary>
        /// <param name="sender"><code>EmsConnector</code> where the value is changed.</param>
        /// <param name="e">Container with changed data items.</param>
        private void OnEmsItemChange(object sender, EmsServiceEventArgs e)
        {
            UpdateEmsCollection(e.DataItems);
        }

        /// <summary>
        /// Update the values of the changed <code>EmsItemData</code>.
        /// </summary>
        /// <param name="changedEms">List with changed data items.</param>
        private void UpdateEmsCollection(IEnumerable<EmsItemData> changedEms)
        {
            foreach (var item in changedEms)
            {
                // The collection is scanned once per changed item. A change whose Value is null
                // updates neither value nor quality.
                var emsVm = this.allEmsViewModel.SingleOrDefault(vm => vm.Handle == item.Handle);
                if (emsVm != null && item.Value != null)
                {
                    // Values are kept as text, e.g. 12.5 arrives as the string from ToString in
                    // the current culture.
                    this.allEmsViewModel[this.allEmsViewModel.IndexOf(emsVm)].Value = item.Value.ToString();
                    this.allEmsViewModel[this.allEmsViewModel.IndexOf(emsVm)].DataQuality = item.DataQuality;
                }
            }
        }

        /// <summary>
        /// Get the full names of all <code>EmsItem</code> IEmsData.
        /// </summary>
        /// <param name="emsData">Item to start from. Normaly the root item.</param>
        /// <returns>Full name list of all children as string.</returns>
        private IEnumerable<string> GetAllItems(IEmsData emsData)
        {
            var allItems = new List<string>();

            if (emsData is EmsItem)
                allItems.Add(emsData.FullName);

            if (emsData.HasChildren)
                foreach (IEmsData childItem in emsData.Children)
                    allItems.AddRange(GetAllItems(childItem));

            return allItems;
        }

        /// <summary>
        /// Get all <code>EmsItem</code> IEmsData from root item.
        /// </summary>
        /// <param name="emsData">Item to start from. Normaly the root item.</param>
        /// <returns>List of all available <code>EmsItem</code> below the given item.</returns>
        private IEnumerable<EmsItemData> GetAllItemsFromRoot(IEmsData emsData)
        {
            var allItems = new List<EmsItemData>();
            
            // Items are collected depth-first with a parent before its children. An EmsItem can
            // itself have children, which are collected too. The cast throws InvalidCastException
            // if an EmsItem is not EmsItemData.
            if (emsData is EmsItem)
                allItems.Add((EmsItemData)emsData);

            if (emsData.HasChildren)
                foreach (IEmsData childItem in emsData.Children)
                    allItems.AddRange(this.GetAllItemsFromRoot(childItem));

            return allItems;
        }

        /// <summary>
        /// Create the hierarchical order for all emsItems.
        /// </summary>
        /// <param name="emsData">Root EmsItem. Normaly the root item.</param>
        /// <returns>Hierarchical order of all EmsItems. Children could be accessed via the :Children property of <code>EmsItem</code>.</returns>
        private List<EmsDataViewModel> CreateHierarchicalItems(IEmsData emsData)
        {
            // Every call returns a list with exactly one entry, the view model for emsData. Its
            // subtree is attached through Children.
            var orderedItems = new List<EmsDataViewModel>();
            
            // We want to have at hand all the viewmodel-childs because
            // of PropertyGrid
            if (emsData is EmsItem)
            {
                // Item view models are taken from allEmsViewModel, so tree entries and the flat
                // collection share the same instances and value updates show in both. They are
                // kept across loads, so their children of the last build are dropped first.
                var emsVm = this.GetDataContextForEms(emsData.FullName);
                emsVm.Children.Clear();
                foreach (var child in emsData.Children)
                {
                    emsVm.Children.AddRange(CreateHierarchicalItems(child));
                }

                orderedItems.Add(emsVm);
            }
            else
            {
                // Nodes that are not items get a new EmsNodeViewModel on every build.
                var nodeVm = new EmsNodeViewModel(emsData);
                foreach (var child in emsData.Children)
                {
                    nodeVm.Children.AddRange(CreateHierarchicalItems(child));
                }

                orderedItems.Add(nodeVm);
            }

            return orderedItems;
        }
    }
}
