using System;
using System.Windows.Media;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Shift.ViewModel
{
    /// <summary>
    /// Holds one shift of a production line for the shift schedule
    /// </summary>
    public class ShiftViewModel : BasePropertyChanged
    {
        private static readonly ShiftViewModel emptyShiftViewModel = new ShiftViewModel();
        /// <summary>
        /// The one shared placeholder for a time slot without a shift.
        /// </summary>
        public static ShiftViewModel EmptyShiftViewModel
        {
            get
            {
                return emptyShiftViewModel;
            }
        }

        private string shiftName;
        /// <summary>
        /// Gets or sets the name of the shift.
        /// </summary>
        public string ShiftName
        {
            get
            {
                return shiftName;
            }

            set
            {
                shiftName = value;
                OnPropertyChanged(() => ShiftName);
            }
        }

        private Brush color;
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        public Brush Color
        {
            get
            {
                return color;
            }

            set
            {
                color = value;
                OnPropertyChanged(() => Color);
            }
        }

        private DateTime from;
        /// <summary>
        /// Gets or sets the start of the shift.
        /// </summary>
        public DateTime From
        {
            get
            {
                return from;
            }

            set
            {
                from = value;
                OnPropertyChanged(() => From);
            }
        }
    }
}
