namespace Belvatia.MelriRio.Common.Contract.Ems.Item
{
    /// <summary>
    /// The data type of an EMS item. Bool items hold true or false; Boolean items hold a byte.
    /// </summary>
    public enum EmsItemDataType
    {
        Bool,
        Boolean,
        Byte,
        SByte,
        Int16,
        UInt16,
        Int32,
        UInt32,
        Int64,
        UInt64,
        Single,
        Double,
        String,
        Datetime
    }
}
