/*
 * Quality codes for item values: Bad codes start at 0, Uncertain codes at 64 and Good codes at
 * 192, and each code is its group's base plus a multiple of four.
 */
namespace Belvatia.MelriRio.Common.Contract.Ems.Item
{
    /// <summary>
    /// The quality of an item's value, as OPC codes it.
    /// </summary>
    public enum EmsItemDataQualityType
    {
        Bad = 0,
        BadConfigurationError = 4,
        BadNotConnected = 8,
        BadDeviceFailure = 12,
        BadSensorFailure = 16,
        BadLastKnownValue = 20,
        BadCommFailure = 24,
        BadOutOfService = 28,
        BadWaitingForInitialData = 32,
        Uncertain = 64,
        UncertainLastUsableValue = 68,
        UncertainSensorNotAccurate = 80,
        UncertainEUExceeded = 84,
        UncertainSubNormal = 88,
        Good = 192,
        GoodLocalOverride = 216,
        /// <summary>
        /// Unknown lies outside the one-byte range of every other code.
        /// </summary>
        Unknown = 65535
    }
}
