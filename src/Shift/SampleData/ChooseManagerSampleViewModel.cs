/*
 * Builds fixed sample data for design time: three available workers and three shift managers, each
 * with a name and its own brush, under the same property names a view binds to. The constructor
 * fills both collections before it sets SelectedWorker to the first manager, so SelectedWorker
 * always starts as shiftManager1.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Belvatia.MelriRio.Common.Presentation.Shift.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Shift.SampleData
{
    public class ChooseManagerSampleViewModel
    {
        public ObservableCollection<WorkerViewModel> AvailableWorkers { get; set; }

        public ObservableCollection<WorkerViewModel> ShiftManagers { get; set; }
        
        public WorkerViewModel SelectedWorker {get;set;}      

        /// <summary>
        /// Order matters here: ShiftManagers[0] would throw if CreateShiftManagersExample had not
        /// filled the collection first.
        /// </summary>
        public ChooseManagerSampleViewModel()
        {
            CreateAvailableWorkersExample();
            CreateShiftManagersExample();
            SelectedWorker = ShiftManagers[0];
        }

        private void CreateAvailableWorkersExample()
        {
            // A new collection is assigned rather than the old one cleared, so each call leaves a
            // fresh instance holding exactly three entries.
            AvailableWorkers = new ObservableCollection<WorkerViewModel>();
            WorkerViewModel worker1 = new WorkerViewModel()
            {
                WorkerName = "worker1Test",
                Color = Brushes.Red,
                WorkerId = new Guid("07D813E7-40D3-40E0-99BB-1C9CFC60017B")
            };
            WorkerViewModel worker2 = new WorkerViewModel()
            {
                WorkerName = "worker2Test",
                Color = Brushes.Green,
                WorkerId = new Guid("07D813E7-40D3-40E0-99BB-1C9CFC60017B")
            };
            WorkerViewModel worker3 = new WorkerViewModel()
            {
                WorkerName = "worker3Test",
                Color = Brushes.Blue,
                WorkerId = new Guid("07D813E7-40D3-40E0-99BB-1C9CFC60017B")
            };
            // Insertion order sets the display order: worker1, worker2, worker3.
            AvailableWorkers.Add(worker1);
            AvailableWorkers.Add(worker2);
            AvailableWorkers.Add(worker3);          
        }

        private void CreateShiftManagersExample()
        {
            // Same pattern as the workers: a new collection, then three managers added in order.
            ShiftManagers = new ObservableCollection<WorkerViewModel>();
            WorkerViewModel manager1 = new WorkerViewModel()
            {
                WorkerName = "shiftManager1",
                Color = Brushes.LightCoral,
                WorkerId = new Guid("98543287-A1CA-4DF2-AE6B-0F72AD8BD6CE")
            };
            WorkerViewModel manager2 = new WorkerViewModel()
            {
                WorkerName = "shiftManager2",
                Color = Brushes.LightSeaGreen,
                WorkerId = new Guid("98543287-A1CA-4DF2-AE6B-0F72AD8BD6CE")
            };
            WorkerViewModel manager3 = new WorkerViewModel()
            {
                WorkerName = "shiftManager3",
                Color = Brushes.LightYellow,
                WorkerId = new Guid("98543287-A1CA-4DF2-AE6B-0F72AD8BD6CE")
            };
            ShiftManagers.Add(manager1);
            ShiftManagers.Add(manager2);
            ShiftManagers.Add(manager3);  
        }
    }
}
