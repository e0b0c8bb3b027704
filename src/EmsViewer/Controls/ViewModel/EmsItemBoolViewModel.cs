using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
    public class EmsItemBoolViewModel : EmsItemViewModel
    {
        public EmsItemBoolViewModel(EmsItemDataExt emsItem, IEmsData emsData)
            : base(emsItem, emsData)
        {
        }

        /// <summary>
        /// Saves the text form of targetValue ("True" or "False") as a bool.
        /// </summary>
        public override void SetValue(object targetValue)
        {
            if (EmsItemExt != null)
                EmsContainer.Instance.SaveEmsValue(EmsItemExt, bool.Parse(targetValue.ToString()));
        }
    }
}
