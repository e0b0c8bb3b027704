using System.Windows.Media;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using System.Collections.ObjectModel;

namespace Belvatia.MelriRio.Common.Presentation.Shift.ViewModel
{
    /// <summary>
    /// Holds information of a production line for the shift schedule
    /// </summary>
    public class ProductionLineViewModel : BasePropertyChanged
    {
        private Brush color;
        /// <summary>
        /// Gets or sets the color.
        /// </summary>
        /// <value>The color.</value>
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

        private ObservableCollection<ShiftViewModel> shifts;
        /// <summary>
        /// Gets or sets the shifts.
        /// </summary>
        /// <value>The shifts.</value>
        public ObservableCollection<ShiftViewModel> Shifts
        {
            get
            {
                // The collection is created on first read, so bindings never get null. If the
                // setter assigns null, the next read quietly makes a new empty collection without
                // raising PropertyChanged.
                if (shifts == null)
                {
                    shifts = new ObservableCollection<ShiftViewModel>();
                }
                return shifts;
            }

            set
            {
                shifts = value;
                OnPropertyChanged(() => Shifts);
            }
        }

        private string name;
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>The name.</value>
        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
                OnPropertyChanged(() => Name);
            }
        }

        /// <summary>
        /// Lines are visible by default until Show is set to false.
        /// </summary>
        private bool show = true;
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="ProductionLineViewModel"/> is shown.
        /// </summary>
        /// <value><c>true</c> if show; otherwise, <c>false</c>.</value>
        public bool Show
        {
            get
            {
                return show;
            }

            set
            {
                show = value;
                OnPropertyChanged(() => Show);
            }
        }
    }
}
