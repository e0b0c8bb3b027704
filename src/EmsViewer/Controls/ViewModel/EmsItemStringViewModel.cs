/*
 * Item view model that writes values as text: SetValue turns the target value into its string form
 * and saves it through the shared EmsContainer instance, but only when EmsItemExt is set.
 */
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
    public class EmsItemStringViewModel : EmsItemViewModel
    {
        public EmsItemStringViewModel(EmsItemDataExt emsItem, IEmsData emsData)
            : base(emsItem, emsData)
        {
        }

        public override void SetValue(object targetValue)
        {
            if (EmsItemExt != null)
            EmsContainer.Instance.SaveEmsValue(EmsItemExt, targetValue.ToString());
        }
    }
}
