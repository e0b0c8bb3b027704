/*
 * Bindable data for one shift worker: name, id, availability and display brush, with each of these
 * setters raising a change notice through the base class's expression form. The factory copies Id
 * and Name from a SysShiftMemberData and keeps a reference to that object itself.
 */
using System;
using System.Linq.Expressions;
using System.Windows.Media;
using Belvatia.MelriRio.Common.Data;
using Belvatia.MelriRio.Common.Presentation.ViewModel;

namespace Belvatia.MelriRio.Common.Presentation.Shift.ViewModel
{
    public class WorkerViewModel : BasePropertyChanged
    {
        #region fields

        private bool isAvailable;
        private Guid workerId;
        private string workerName;
        /// <summary>
        /// Every worker starts light blue until Color is set.
        /// </summary>
        private Brush color = Brushes.LightBlue;
        private SysShiftMemberData sysShiftMemberData;

        #endregion

        #region properties

        public string WorkerName
        {
            get { return workerName; }
            set 
            { 
                workerName = value;
                OnPropertyChanged(() => this.WorkerName);
            }
        }

        public Guid WorkerId
        {
            get { return workerId; }
            set 
            { 
                workerId = value;
                OnPropertyChanged(() => this.WorkerId);
            }
        }

        public bool IsAvailable
        {
            get { return isAvailable; }
            set 
            { 
                isAvailable = value;
                OnPropertyChanged(() => this.IsAvailable);
            }
        }

        public Brush Color 
        { 
            get { return color; }
            set
            {
                color = value;
                OnPropertyChanged(() => this.Color);
            }
        }

        public SysShiftMemberData SysShiftMemberData
        {
            get { return sysShiftMemberData; }
            // Unlike the other setters, this one raises no change notice, so bindings to it are
            // not refreshed when it is replaced.
            set { sysShiftMemberData = value; }
        }

        #endregion

        /// <summary>
        /// shiftMember must not be null, as its Id is read at once; IsAvailable stays false and
        /// Color stays light blue.
        /// </summary>
        public static WorkerViewModel CreateFromSysShiftMemberData(SysShiftMemberData shiftMember)
        {
            WorkerViewModel viewModel = new WorkerViewModel()
            {
                WorkerId = shiftMember.Id,
                WorkerName = shiftMember.Name,
                SysShiftMemberData = shiftMember
            };

            return viewModel;
        }
    }
}
