namespace Belvatia.MelriRio.Common.Unit
{
    /// <summary>
    /// A unit of measurement, converting values of its kind for display.
    /// </summary>
    public interface IUnit
    {
        /// <summary>
        /// The number of decimals values are rounded to.
        /// </summary>
        int Precision { get; set; }

        /// <summary>
        /// Whether the text form ends with the abbreviation.
        /// </summary>
        bool ShowAbbreviation { get; set; }

        UnitType Type { get; }

        string Abbreviation { get; }

        /// <summary>
        /// The value, given in the base unit of the kind, in this unit as text.
        /// </summary>
        object Convert(double value);

        /// <summary>
        /// The value, given in this unit, in the target unit as text.
        /// </summary>
        object Convert(double value, IUnit targetUnit);

        /// <summary>
        /// The value, given in the base unit of the kind, in this unit as a number.
        /// </summary>
        object PureConvert(double value);

        /// <summary>
        /// The value, given in this unit, in the target unit as a number.
        /// </summary>
        object PureConvert(double value, IUnit targetUnit);
    }
}
