/*
 * View model for an EMS node that adds a dependency-property-backed edit-right flag to what
 * EmsDataViewModel provides.
 */
using System.Windows;
using Belvatia.MelriRio.Common.Contract.Ems;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
    public class EmsNodeViewModel : EmsDataViewModel
    {
        public static DependencyProperty HasUserEditRightProperty =
           DependencyProperty.Register
           ("HasUserEditRight", typeof(object), typeof(EmsNodeViewModel),
           new PropertyMetadata(false));


        public bool? HasUserEditRight
        {
            // The property is registered with type object and default false, so this cast yields
            // false by default and null for any non-bool value.
            get { return GetValue(HasUserEditRightProperty) as bool?; }
            // Only this setter also raises OnPropertyChanged.
            set { SetValue(HasUserEditRightProperty, value); OnPropertyChanged(() => HasUserEditRight); }
        }

        public EmsNodeViewModel(IEmsData emsData) : base(emsData)
        {
        }
    }
}
