/*
 * Maps an EMS item's data type to numeric bounds, a CLR type and an Infragistics validation type,
 * and saves values typed into the editor as that data type. MinValue, MaxValue,
 * EmsTypeToSystemType and EmsTypeToValidateAsType read EmsItemExt.DataType on every access and
 * switch over the same ten data types. ValueConstraint combines the bounds and validation type
 * into a new constraint each time it is read. SetValue takes the value's string form, converts it
 * to the item's type and passes the result to EmsContainer.Instance.SaveEmsValue. Boolean items
 * are treated as bytes throughout.
 */
using System;
using System.Windows;
using Infragistics.Windows.Editors;
using Belvatia.MelriRio.Common.Contract.Ems.Item;
using Belvatia.MelriRio.Common.Logging;

namespace Belvatia.MelriRio.Common.Presentation.EmsViewer.Controls.ViewModel
{
    /// <inheritdoc />
    public class EmsItemNumericViewModel : EmsItemViewModel
    {
        /// <summary>
        /// Adds no state of its own, so every member below reflects EmsItemExt.DataType as it is
        /// when that member is read.
        /// </summary>
        public EmsItemNumericViewModel(EmsItemDataExt emsItem, Contract.Ems.IEmsData emsData)
            : base(emsItem, emsData)
        {
        }

        public double MaxValue
        {
            // Becomes MaxInclusive in ValueConstraint and is recomputed on each read.
            get { return GetMinMaxValue(EmsItemExt.DataType, false); }
        }

        public double MinValue
        {
            get { return GetMinMaxValue(EmsItemExt.DataType, true); }
        }

        /// <summary>
        /// Returns the lower bound when minValue is true and the upper bound otherwise, widened to
        /// double. For example, UInt32 gives 0 and 4294967295. Int64 and UInt64 bounds are rounded
        /// to the nearest double, so Int64.MaxValue (9223372036854775807) is held as
        /// 9223372036854775808.
        /// </summary>
        private double GetMinMaxValue(EmsItemDataType dataType, bool minValue)
        {
            switch (dataType)
            {
                case EmsItemDataType.Boolean:
                    // Boolean items are bounded like a byte, 0 to 255, which matches the Byte type
                    // and ValidateAsType.Byte chosen for them below.
                    return minValue ? 0 : Byte.MaxValue;
                case EmsItemDataType.UInt16:
                    return minValue ? UInt16.MinValue : UInt16.MaxValue;
                case EmsItemDataType.UInt32:
                    return minValue ? UInt32.MinValue : UInt32.MaxValue;
                case EmsItemDataType.SByte:
                    return minValue ? sbyte.MinValue : sbyte.MaxValue;
                case EmsItemDataType.Int16:
                    return minValue ? Int16.MinValue : Int16.MaxValue;
                case EmsItemDataType.Int32:
                    return minValue ? Int32.MinValue : Int32.MaxValue;
                case EmsItemDataType.Int64:
                    return minValue ? Int64.MinValue : Int64.MaxValue;
                case EmsItemDataType.UInt64:
                    return minValue ? UInt64.MinValue : UInt64.MaxValue;
                case EmsItemDataType.Single:
                    return minValue ? Single.MinValue : Single.MaxValue;
                case EmsItemDataType.Double:
                    return minValue ? Double.MinValue : Double.MaxValue;
                default:
                    // An unlisted data type gets NaN for both bounds, while the other two mappings
                    // fall back to Double.
                    return double.NaN;
            }
        }

        public Type EmsTypeToSystemType
        {
            get { return GetEmsItemSystemType(EmsItemExt.DataType); }
        }

        /// <summary>
        /// Gives the CLR type for each data type. Keep this switch, GetMinMaxValue and
        /// GetValidateAsType in step when a data type is added.
        /// </summary>
        private Type GetEmsItemSystemType(EmsItemDataType dataType)
        {
            switch (dataType)
            {
                case EmsItemDataType.Boolean:
                    return typeof(Byte);
                case EmsItemDataType.UInt16:
                    return typeof(UInt16);
                case EmsItemDataType.UInt32:
                    return typeof(UInt32);
                case EmsItemDataType.SByte:
                    return typeof(SByte);
                case EmsItemDataType.Int16:
                    return typeof(Int16);
                case EmsItemDataType.Int32:
                    return typeof(Int32);
                case EmsItemDataType.Int64:
                    return typeof(Int64);
                case EmsItemDataType.UInt64:
                    return typeof(UInt64);
                case EmsItemDataType.Single:
                    return typeof(Single);
                case EmsItemDataType.Double:
                    return typeof(Double);
                default:
                    return typeof(Double);
            }
        }

        /// <summary>
        /// Builds a fresh constraint on every read from the current data type, with inclusive
        /// bounds taken from MinValue and MaxValue.
        /// </summary>
        public ValueConstraint ValueConstraint
        {
            get
            {
                return new ValueConstraint()
                {
                    MaxInclusive = MaxValue,
                    MinInclusive = MinValue,
                    ValidateAsType = EmsTypeToValidateAsType
                };
            }
        }

        public ValidateAsType EmsTypeToValidateAsType
        {
            get { return GetValidateAsType(EmsItemExt.DataType); }
        }

        private ValidateAsType GetValidateAsType(EmsItemDataType dataType)
        {
            switch (dataType)
            {
                case EmsItemDataType.Boolean:
                    return ValidateAsType.Byte;
                case EmsItemDataType.UInt16:
                    return ValidateAsType.UShort;
                case EmsItemDataType.UInt32:
                    return ValidateAsType.UInt;
                case EmsItemDataType.UInt64:
                    return ValidateAsType.ULong;
                case EmsItemDataType.SByte:
                    return ValidateAsType.SByte;
                case EmsItemDataType.Int16:
                    return ValidateAsType.Short;
                case EmsItemDataType.Int32:
                    return ValidateAsType.Int;
                case EmsItemDataType.Int64:
                    return ValidateAsType.Long;
                case EmsItemDataType.Single:
                    return ValidateAsType.Float;
                case EmsItemDataType.Double:
                    return ValidateAsType.Double;
                default:
                    return ValidateAsType.Double;
            }
        }

        /// <summary>
        /// Does nothing when EmsItemExt is null. Otherwise it converts targetValue through its
        /// string form into the item's type before saving. For example, "40000" for an Int16 item
        /// overflows in Convert.ToInt16, so the exception is logged below and nothing is saved.
        /// </summary>
        public override void SetValue(object targetValue)
        {
            if (EmsItemExt != null)
            {
                // Any exception is caught, including format and overflow errors, a null
                // targetValue and failures in SaveEmsValue, and logged as an error with its cause.
                try
                {
                    // A data type with no case here falls through without saving or logging
                    // anything.
                    switch (EmsItemExt.DataType)
                    {
                        case EmsItemDataType.Boolean:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToByte(targetValue.ToString()));
                            break;

                        case EmsItemDataType.Double:
                            // Double uses double.Parse and the other cases use Convert; both read
                            // the string with the current culture's number format.
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, double.Parse(targetValue.ToString()));
                            break;

                        case EmsItemDataType.Int16:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToInt16(targetValue.ToString()));
                            break;

                        case EmsItemDataType.Int32:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToInt32(targetValue.ToString()));
                            break;

                        case EmsItemDataType.Int64:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToInt64(targetValue.ToString()));
                            break;

                        case EmsItemDataType.UInt16:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToUInt16(targetValue.ToString()));
                            break;

                        case EmsItemDataType.UInt32:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToUInt32(targetValue.ToString()));
                            break;

                        case EmsItemDataType.UInt64:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToUInt64(targetValue.ToString()));
                            break;

                        case EmsItemDataType.SByte:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToSByte(targetValue.ToString()));
                            break;

                        case EmsItemDataType.Single:
                            EmsContainer.Instance.SaveEmsValue(EmsItemExt, Convert.ToSingle(targetValue.ToString()));
                            break;
                    }
                }
                catch (Exception exp)
                {
                    // Only this fixed message and the exception are logged; the rejected value and
                    // the item are not included.
                    LoggerHost.Log.Error("Wrong value was attempted to write to EMS.", exp);
                }
            }
        }
    }
}
