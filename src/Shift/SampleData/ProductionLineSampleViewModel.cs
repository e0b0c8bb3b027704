/*
 * Builds fixed sample data for views of production lines and their shifts. ProductionLines creates
 * three lines on first read and keeps them. Each line's Shifts list mixes four shared
 * ShiftViewModel instances with ShiftViewModel.EmptyShiftViewModel entries. Timeline yields five
 * time points eight hours apart and is built anew on every read.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Media;
using Belvatia.MelriRio.Common.Presentation.Shift.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Shift.SampleData
{
    public class ProductionLineSampleViewModel
    {
        private ObservableCollection<ProductionLineViewModel> productionLines;

        public ObservableCollection<ProductionLineViewModel> ProductionLines
        {
            get
            {
                // The sample set is built only while the field is null, so assigning null through
                // the setter makes the next read rebuild it.
                if (productionLines == null)
                {
                    productionLines = new ObservableCollection<ProductionLineViewModel>();
                    ProductionLineViewModel plVM1 = new ProductionLineViewModel() { Name = "Production line 1", Color = new SolidColorBrush(Color.FromRgb(196, 196, 196)) };
                    ProductionLineViewModel plVM2 = new ProductionLineViewModel() { Color = new SolidColorBrush(Color.FromRgb(108, 108, 108)), Name = "Production line 2" };
                    ProductionLineViewModel plVM3 = new ProductionLineViewModel() { Name = "Production line 3", Color = new SolidColorBrush(Color.FromRgb(113, 117, 111)) };

                    // Shift start times are read from the clock in UTC, at 0, 8, 16 and 24 hours
                    // after the moment the list is first built.
                    ShiftViewModel shiftVM1 = new ShiftViewModel() { ShiftName = "Test name 1", Color = new SolidColorBrush(Color.FromRgb(239, 153, 0)), From = DateTime.UtcNow };
                    ShiftViewModel shiftVM2 = new ShiftViewModel() { ShiftName = "Test name 2", Color = new SolidColorBrush(Color.FromRgb(186, 44, 49)), From = DateTime.UtcNow.AddHours(8) };
                    ShiftViewModel shiftVM3 = new ShiftViewModel() { ShiftName = "Test name 3", Color = new SolidColorBrush(Color.FromRgb(0, 81, 185)), From = DateTime.UtcNow.AddHours(16) };
                    ShiftViewModel shiftVM4 = new ShiftViewModel() { Color = new SolidColorBrush(Color.FromRgb(71, 205, 32)), ShiftName = "Test name 4", From = DateTime.UtcNow.AddHours(24)};

                    plVM1.Shifts.Add(ShiftViewModel.EmptyShiftViewModel);
                    plVM1.Shifts.Add(shiftVM1);
                    plVM1.Shifts.Add(ShiftViewModel.EmptyShiftViewModel);
                    plVM1.Shifts.Add(shiftVM2);

                    plVM2.Shifts.Add(shiftVM3);
                    plVM2.Shifts.Add(shiftVM1);
                    plVM2.Shifts.Add(ShiftViewModel.EmptyShiftViewModel);
                    plVM2.Shifts.Add(shiftVM4);
                    plVM2.Shifts.Add(shiftVM3);

                    plVM3.Shifts.Add(shiftVM2);
                    plVM3.Shifts.Add(shiftVM4);
                    plVM3.Shifts.Add(ShiftViewModel.EmptyShiftViewModel);
                    plVM3.Shifts.Add(ShiftViewModel.EmptyShiftViewModel);

                    productionLines.Add(plVM1);
                    productionLines.Add(plVM2);
                    productionLines.Add(plVM3);
                }

                return productionLines;
            }

            set
            {
                this.productionLines = value;
            }
        }

        public ObservableCollection<DateTime> Timeline
        {
            get
            {
                // Each read returns a new collection of local times, not UTC. DateTime.Now is read
                // separately for each entry, so the values are eight hours apart only up to the
                // time that passes between those reads.
                return new ObservableCollection<DateTime> { DateTime.Now, DateTime.Now.AddHours(8), DateTime.Now.AddHours(16), DateTime.Now.AddHours(24), DateTime.Now.AddHours(32) };
            }
        }
    }
}
