namespace Belvatia.MelriRio.Common.Contract.Ems.Item
{
    /// <summary>
    /// An item's value and quality, known to the service by its handle.
    /// </summary>
    public class EmsItemData
    {
        public int Handle { get; set; }

        public object Value { get; set; }

        public EmsItemDataQualityType DataQuality { get; set; }
    }
}
