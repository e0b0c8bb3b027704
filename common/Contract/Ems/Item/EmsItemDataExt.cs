using Belvatia.MelriRio.Common.Unit;

namespace Belvatia.MelriRio.Common.Contract.Ems.Item
{
    /// <summary>
    /// An item's data with its name, data type and unit type.
    /// </summary>
    public class EmsItemDataExt : EmsItemData
    {
        protected EmsItemDataExt()
        {
        }

        /// <summary>
        /// Copies the handle, value and quality of source.
        /// </summary>
        public EmsItemDataExt(EmsItemData source, string fullName, EmsItemDataType dataType)
        {
            Handle = source.Handle;
            Value = source.Value;
            DataQuality = source.DataQuality;
            FullName = fullName;
            DataType = dataType;
        }

        public string FullName { get; set; }

        public EmsItemDataType DataType { get; set; }

        public UnitType UnitType { get; set; }
    }
}
