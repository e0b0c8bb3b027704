/*
 * Checks the unit helpers: the shared UnitSetSingleton, separate UnitSet instances with their
 * precision and abbreviation settings, and round-trip conversions between units of one kind. The
 * constructor sets the invariant culture so that decimals print with a point.
 */
using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Threading;
using Belvatia.MelriRio.Common.Presentation.Unit;
using Belvatia.MelriRio.Common.Unit;
using Belvatia.MelriRio.Common.Unit.Mass;
using Belvatia.MelriRio.Common.Unit.Temperature;
using Belvatia.MelriRio.Common.Unit.Time;
using Xunit;

namespace Belvatia.MelriRio.Common.Tests
{
    public class UnitTests
    {
        public UnitTests()
        {
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ChosenUnitShowsValuesOfItsKind()
        {
            UnitSetSingleton.Instance.ChangeUnit.Execute(typeof(Hour));
            try
            {
                // 5400 shown in hours is 5400 / 3600 = 1.5, printed with two decimals and the h
                // abbreviation.
                Assert.Equal("1.50 h", UnitSetSingleton.GetCurrentUnit(UnitType.Time).Convert(5400));
            }
            finally
            {
                // The singleton is global, so time is switched back to Second even if the assert
                // fails.
                UnitSetSingleton.Instance.ChangeUnit.Execute(typeof(Second));
            }
        }

        [Fact]
        public void PrecisionAndAbbreviationOfTheSetShapeTheText()
        {
            var units = new UnitSet();
            units.ChangeUnit.Execute(typeof(Fahrenheit));

            Assert.Equal("212.00 °F", units.TemperatureUnit.Convert(100));
            units.Precision = 1;
            units.ShowAbbreviation = false;
            // MassUnits[1] turns 1 into 2.2, which is the 2.20462 factor at one decimal with no
            // abbreviation. -273.15 °C is -459.67 °F, which rounds to -459.7.
            Assert.Equal("2.2", units.MassUnits[1].Convert(1));
            Assert.Equal("-459.7", units.TemperatureUnit.Convert(-273.15));
        }

        [Fact]
        public void DroppedUnitSetIsCollected()
        {
            var dropped = CreateDroppedUnitSet();
            GC.Collect();
            GC.WaitForPendingFinalizers();

            // A UnitSet with no outside reference is collected, so creating one leaves nothing
            // holding onto it.
            Assert.False(dropped.IsAlive);
        }

        /// <summary>
        /// NoInlining keeps the new UnitSet out of the test method's frame, where it could stay
        /// reachable until after Collect.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static WeakReference CreateDroppedUnitSet()
        {
            return new WeakReference(new UnitSet());
        }

        [Theory]
        [InlineData(typeof(Celsius), 100, typeof(Fahrenheit), 212)]
        [InlineData(typeof(Celsius), 100, typeof(Kelvin), 373.15)]
        [InlineData(typeof(Fahrenheit), 212, typeof(Rankine), 671.67)]
        [InlineData(typeof(Kg), 1, typeof(Pound), 2.20462)]
        [InlineData(typeof(Ton), 1, typeof(Ounce), 35273.96195)]
        [InlineData(typeof(Second), 3600, typeof(Hour), 1)]
        [InlineData(typeof(Hour), 1, typeof(Minute), 60)]
        public void ConvertsToAnotherUnitOfItsKindAndBack(Type from, double value, Type to, double expected)
        {
            var source = (IUnit)Activator.CreateInstance(from);
            var target = (IUnit)Activator.CreateInstance(to);
            // A precision of 5 on both units keeps enough digits for values such as 35273.96195 to
            // compare exactly. The reverse conversion must then give back the starting value.
            source.Precision = target.Precision = 5;

            Assert.Equal(expected, (double)source.PureConvert(value, target));
            Assert.Equal(value, (double)target.PureConvert(expected, source));
        }
    }
}
