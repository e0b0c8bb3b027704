/*
 * Subclasses supply a kind, an abbreviation, a factor and a shift. A conversion between two units
 * goes through the base unit, and the target unit rounds the result to its own Precision.
 */
using System;

namespace Belvatia.MelriRio.Common.Unit
{
    /// <summary>
    /// A unit whose value v is (v + shift) * factor in the base unit of its kind.
    /// </summary>
    public abstract class BaseUnit : IUnit
    {
        private readonly double factor;

        private readonly double shift;

        protected BaseUnit(UnitType type, string abbreviation, double factor, double shift = 0)
        {
            Type = type;
            Abbreviation = abbreviation;
            this.factor = factor;
            this.shift = shift;
        }

        public int Precision { get; set; } = 2;

        public bool ShowAbbreviation { get; set; } = true;

        public UnitType Type { get; }

        public string Abbreviation { get; }

        public object Convert(double value)
        {
            // Rounding happens in PureConvert, and F pads the text to Precision decimals.
            string text = ((double)PureConvert(value)).ToString("F" + Precision);
            return ShowAbbreviation ? (text + " " + Abbreviation).TrimEnd() : text;
        }

        public object Convert(double value, IUnit targetUnit)
        {
            return targetUnit.Convert((value + shift) * factor);
        }

        public object PureConvert(double value)
        {
            // For example, 20 °C in Fahrenheit is 20 / (5/9) + 32 = 68.
            return Math.Round(value / factor - shift, Precision, MidpointRounding.AwayFromZero);
        }

        public object PureConvert(double value, IUnit targetUnit)
        {
            // For example, 68 °F to Celsius is (68 - 32) * 5/9 = 20 in the base unit, and Celsius
            // then rounds that value.
            return targetUnit.PureConvert((value + shift) * factor);
        }
    }
}
