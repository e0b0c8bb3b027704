/*
 * Parses an incoming value as a date and time, then stores it through the shared EmsContainer
 * instance.
 */
using System;
using System.Windows;
using Belvatia.MelriRio.Common.Contract.Ems;
using Belvatia.MelriRio.Common.Contract.Ems.Item;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
	public class EmsItemDateTimeViewModel : EmsItemViewModel
	{
		public EmsItemDateTimeViewModel(EmsItemDataExt emsItem, IEmsData emsData)
			: base(emsItem,emsData)
		{
		}

		public override void SetValue(object targetValue)
		{
			if (EmsItemExt != null)
			{
                // A null value or unparseable text throws here, before anything is saved.
                EmsContainer.Instance.SaveEmsValue(EmsItemExt, DateTime.Parse(targetValue.ToString()));
			}
		}
	}
}
