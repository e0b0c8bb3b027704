/*
 * Holds the selectable display units for mass, length, temperature, pressure, current and time,
 * each with a chosen unit, plus a separate unitless unit, and raises property-change notifications
 * so bound views reformat values. Each category list is built on first read with the set's current
 * Precision and ShowAbbreviation. Changing either setting pushes the new value into every list
 * entry through UpdatePrecision or UpdateAbbreviation, then re-announces all chosen units through
 * RefreshAllUnits. The ChangeUnit command receives a unit Type, creates an instance of it to learn
 * its category and abbreviation, and selects the matching entry already in that category's list. A
 * culture change reported by Translate also triggers RefreshAllUnits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Belvatia.MelriRio.Common.Presentation.ViewModel;
using Belvatia.MelriRio.Common.Unit;
using Belvatia.MelriRio.Common.Unit.Mass;
using Belvatia.MelriRio.Common.Unit.Length;
using Belvatia.MelriRio.Common.Unit.Temperature;
using Belvatia.MelriRio.Common.Unit.Pressure;
using Belvatia.MelriRio.Common.Unit.Current;
using Belvatia.MelriRio.Common.Unit.Time;
using Belvatia.MelriRio.Common.Presentation.Command;
using System.Windows.Input;
using Belvatia.MelriRio.Common.Presentation.Translation;

namespace Belvatia.MelriRio.Common.Presentation.Unit
{
    public class UnitSet : BasePropertyChanged
    {
    	Translate.CurrentCultureChangedHandler currentCultureChangedHandler;
    	
    	public UnitSet()
    	{
    		// On a culture change the selected units are re-announced so bound text is formatted
    		// again. The handler reaches this set through a weak reference, so the static event does
    		// not keep a dropped set alive; it is kept in a field so the finalizer removes the same
    		// handler it added.
    		var weakSet = new WeakReference(this);
    		currentCultureChangedHandler = () =>
    		{
    			// Target is null once this set has been garbage-collected, and in that case the
    			// culture change is ignored.
    			var unitSet = weakSet.Target as UnitSet;
    			if (unitSet != null)
    			{
    				unitSet.RefreshAllUnits();
    			}
    		};
    		Translate.OnCurrentCultureChanged += currentCultureChangedHandler;
    	}
    	
    	/// <summary>
    	/// Unsubscribing happens only here, so the handler stays on the static event until the
    	/// garbage collector finalizes this set.
    	/// </summary>
    	~UnitSet()
    	{
    		Translate.OnCurrentCultureChanged -= currentCultureChangedHandler;
    	}
    	
     	IUnit massUnit;
        /// <summary>
        /// With no selection, a read falls back to the first entry of MassUnits, which is Kg unless
        /// the list was replaced. Assigning null makes the next read fall back the same way, and an
        /// empty replacement list makes First throw InvalidOperationException.
        /// </summary>
        public IUnit MassUnit
        {
            get
            {
                if (massUnit == null)
                {
                    massUnit = MassUnits.First();
                }
                return massUnit;
            }
            set
            {
                massUnit = value;
                OnPropertyChanged(() => MassUnit);
            }
        }

        List<IUnit> massUnits;
        /// <summary>
        /// Built on first read, copying the precision and abbreviation flag in effect at that
        /// moment. The setter swaps the list without applying those settings and without raising a
        /// change notification.
        /// </summary>
        public List<IUnit> MassUnits
        {
            get
            {
                if (massUnits == null)
                {
                    massUnits = new List<IUnit>
                                    {
                                        new Kg {Precision=precision, ShowAbbreviation=showAbbreviation},
                                        new Pound {Precision=precision, ShowAbbreviation=showAbbreviation},
                                        new Ounce {Precision=precision, ShowAbbreviation=showAbbreviation},
                                        new Ton {Precision=precision, ShowAbbreviation=showAbbreviation}
                                    };
                }
                return massUnits;
            }
            set { massUnits = value; }
        }

        IUnit lengthUnit;
        /// <summary>
        /// Uses the same fallback as MassUnit, so with the default list the first read selects
        /// Meter, the only length entry.
        /// </summary>
        public IUnit LengthUnit
        {
            get
            {
                if (lengthUnit == null)
                {
                    lengthUnit = LengthUnits.First();
                }
                return lengthUnit;
            }
            set
            {
                lengthUnit = value;
                OnPropertyChanged(() => LengthUnit);
            }
        }

        List<IUnit> lengthUnits;
        /// <summary>
        /// Holds a single Meter by default, so ChangeUnitAction can match only Meter in this
        /// category unless the list is replaced.
        /// </summary>
        public List<IUnit> LengthUnits
        {
            get
            {
                if (lengthUnits == null)
                {
                    lengthUnits = new List<IUnit>
                                        {
                                            new Meter {Precision=precision, ShowAbbreviation=showAbbreviation}
                                        };
                }
                return lengthUnits;
            }
            set { lengthUnits = value; }
        }

        IUnit temperatureUnit;

        /// <summary>
        /// Falls back to Celsius, the first of the four default temperature units.
        /// </summary>
        public IUnit TemperatureUnit
        {
            get
            {
                if (temperatureUnit == null)
                {
                    temperatureUnit = TemperatureUnits.First();
                }
                return temperatureUnit;
            }
            set
            {
                temperatureUnit = value;
                OnPropertyChanged(() => TemperatureUnit);
            }
        }

        List<IUnit> temperatureUnits;
        public List<IUnit> TemperatureUnits
        {
            get
            {
                if (temperatureUnits == null)
                {
                    temperatureUnits = new List<IUnit>
                                        {
                                            new Celsius {Precision=precision, ShowAbbreviation=showAbbreviation},
                                            new Kelvin {Precision=precision, ShowAbbreviation=showAbbreviation},
                                            new Fahrenheit {Precision=precision, ShowAbbreviation=showAbbreviation},
                                            new Rankine {Precision=precision, ShowAbbreviation=showAbbreviation}
                                        };
                }
                return temperatureUnits;
            }
            set { temperatureUnits = value; }
        }

        IUnit pressureUnit;
        /// <summary>
        /// Falls back to Pascal, the only default pressure entry.
        /// </summary>
        public IUnit PressureUnit
        {
            get
            {
                if (pressureUnit == null)
                {
                    pressureUnit = PressureUnits.First();
                }
                return pressureUnit;
            }
            set
            {
                pressureUnit = value;
                OnPropertyChanged(() => PressureUnit);
            }
        }

        List<IUnit> pressureUnits;
        public List<IUnit> PressureUnits
        {
            get
            {
                if (pressureUnits == null)
                {
                    pressureUnits = new List<IUnit>
                                        {
                                            new Pascal {Precision=precision, ShowAbbreviation=showAbbreviation}
                                        };
                }
                return pressureUnits;
            }
            set { pressureUnits = value; }
        }
        
        
        IUnit noneUnit;
        /// <summary>
        /// Not part of any category list, so UpdatePrecision and UpdateAbbreviation never reach it.
        /// It is created with precision 0 and no abbreviation, whatever the set's settings are.
        /// </summary>
        public IUnit NoneUnit
        {
            get
            {
                if (noneUnit == null)
                {
                    noneUnit = new Belvatia.MelriRio.Common.Unit.None.NoneUnit {Precision = 0, ShowAbbreviation = false};
                }
                return noneUnit;
            }
            set
            {
                noneUnit = value;
                OnPropertyChanged(() => NoneUnit);
            }
        }
        
        
        IUnit currentUnit;

        /// <summary>
        /// Falls back to Ampere, the only default current entry.
        /// </summary>
        public IUnit CurrentUnit
        {
            get
            {
                if (currentUnit == null)
                {
                    currentUnit = CurrentUnits.First();
                }
                return currentUnit;
            }
            set
            {
                currentUnit = value;
                OnPropertyChanged(() => CurrentUnit);
            }
        }

        List<IUnit> currentUnits;
        public List<IUnit> CurrentUnits
        {
            get
            {
                if (currentUnits == null)
                {
                    currentUnits = new List<IUnit>
                                        {
                                            new Ampere {Precision=precision, ShowAbbreviation=showAbbreviation}
                                        };
                }
                return currentUnits;
            }
            set { currentUnits = value; }
        }


        IUnit timeUnit;

        public IUnit TimeUnit
        {
            get
            {
                if (timeUnit == null)
                {
                    timeUnit = TimeUnits.First();
                }
                return timeUnit;
            }
            set
            {
                timeUnit = value;
                OnPropertyChanged(() => TimeUnit);
            }
        }

        List<IUnit> timeUnits;
        /// <summary>
        /// Order sets the default: Second comes first, so TimeUnit starts as Second, followed by
        /// Hour and then Minute.
        /// </summary>
        public List<IUnit> TimeUnits
        {
            get
            {
                if (timeUnits == null)
                {
                    timeUnits = new List<IUnit>
                                        {
                                            new Second {Precision=precision, ShowAbbreviation=showAbbreviation},
                                            new Hour{Precision=precision, ShowAbbreviation=showAbbreviation},
                                            new Minute{Precision=precision, ShowAbbreviation=showAbbreviation}
                                        };
                }
                return timeUnits;
            }
            set { timeUnits = value; }
        }

        /// <summary>
        /// Starts as true and is copied into each unit when its list is built.
        /// </summary>
        bool showAbbreviation = true;
        public bool ShowAbbreviation
        {
            get
            {
                return showAbbreviation;
            }
            set
            {
                // The equality check ignores repeated assignments. The field is set before
                // UpdateAbbreviation runs, so any list that is built lazily during that call
                // already takes the new value. Then the flag itself is announced, and every chosen
                // unit is re-announced so bound text redraws.
                if (showAbbreviation != value)
                {
                    showAbbreviation = value;
                    UpdateAbbreviation(value);

                    OnPropertyChanged(() => ShowAbbreviation);
                    RefreshAllUnits();

                }
            }
        }

        /// <summary>
        /// Starts at 2. No range check is made, so any int, including a negative one, is passed to
        /// the units unchanged.
        /// </summary>
        int precision = 2;
        public int Precision
        {
            get { return precision; }
            set
            {
                if (precision != value)
                {
                    precision = value;
                    // Follows the same order as ShowAbbreviation: update the field, push the value
                    // to every listed unit, announce the property, then re-announce each chosen
                    // unit.
                    UpdatePrecision(value);
                    OnPropertyChanged(() => Precision);
                    RefreshAllUnits();
                }
            }
        }

        GenericCommand changeUnit;
        /// <summary>
        /// Created on first read and cached. It is virtual, so a derived set can supply a different
        /// command.
        /// </summary>
        public virtual ICommand ChangeUnit
        {
            get
            {
                if (changeUnit == null)
                {
                    changeUnit = new GenericCommand(ChangeUnitAction);
                }
                return changeUnit;
            }
        }
        /// <summary>
        /// param must be a Type with a parameterless constructor. A null or non-Type param makes
        /// CreateInstance throw ArgumentNullException, and a type that does not implement IUnit
        /// leaves targetUnit null, so the next line throws.
        /// </summary>
        public void ChangeUnitAction(object param)
        {
            Type unitType = param as Type;
            IUnit targetUnit = Activator.CreateInstance(unitType) as IUnit;

            // The new instance is used only to read its Type and Abbreviation. The unit that ends
            // up selected is the existing list entry, which already carries the list-wide
            // settings.
            targetUnit.Precision = Precision;
            targetUnit.ShowAbbreviation = ShowAbbreviation;

            switch (targetUnit.Type)
            {
                case UnitType.Mass:
                    // Single matches on Abbreviation and throws if none or more than one entry
                    // matches. For example, typeof(Ton) selects the Ton already in MassUnits,
                    // while a mass type that is not in the list throws InvalidOperationException.
                    MassUnit = MassUnits.Single(u => u.Abbreviation == targetUnit.Abbreviation);
                    break;
                case UnitType.Length:
                    LengthUnit = LengthUnits.Single(u => u.Abbreviation == targetUnit.Abbreviation);
                    break;
                case UnitType.Pressure:
                    PressureUnit = PressureUnits.Single(u => u.Abbreviation == targetUnit.Abbreviation);
                    break;
                case UnitType.Temperature:
                    TemperatureUnit = TemperatureUnits.Single(u => u.Abbreviation == targetUnit.Abbreviation);
                    break;
                case UnitType.Time:
                    TimeUnit = TimeUnits.Single(u => u.Abbreviation == targetUnit.Abbreviation);
                    break;
                case UnitType.Current:
                    CurrentUnit = CurrentUnits.Single(u => u.Abbreviation == targetUnit.Abbreviation);
                    break;
                // UnitType.None and any other category leave every selection unchanged.
                default:
                    break;
            }
        }

        /// <summary>
        /// Raises a change for each of the six chosen-unit properties only, not for the lists,
        /// NoneUnit, Precision or ShowAbbreviation. Each getter then applies its fallback if
        /// nothing is selected.
        /// </summary>
        public void RefreshAllUnits()
        {
            OnPropertyChanged(() => MassUnit);
            OnPropertyChanged(() => LengthUnit);
            OnPropertyChanged(() => TemperatureUnit);
            OnPropertyChanged(() => PressureUnit);
            OnPropertyChanged(() => CurrentUnit);
            OnPropertyChanged(() => TimeUnit);
        }

        /// <summary>
        /// Walks all six category lists through their getters, building any list not yet created.
        /// The parameter hides the field, which the caller has already set to the same value.
        /// </summary>
        private void UpdatePrecision(int precision)
        {
            foreach (IUnit unit in MassUnits)
            {
                unit.Precision = precision;
            }

            foreach (IUnit unit in LengthUnits)
            {
                unit.Precision = precision;
            }

            foreach (IUnit unit in TemperatureUnits)
            {
                unit.Precision = precision;
            }

            foreach (IUnit unit in PressureUnits)
            {
                unit.Precision = precision;
            }

            foreach (IUnit unit in TimeUnits)
            {
                unit.Precision = precision;
            }

            foreach (IUnit unit in CurrentUnits)
            {
                unit.Precision = precision;
            }
        }

        /// <summary>
        /// Mirrors UpdatePrecision for the abbreviation flag, over the same six lists and leaving
        /// NoneUnit alone.
        /// </summary>
        private void UpdateAbbreviation(bool showAbbreviation)
        {
            foreach (IUnit unit in MassUnits)
            {
                unit.ShowAbbreviation = showAbbreviation;
            }

            foreach (IUnit unit in LengthUnits)
            {
                unit.ShowAbbreviation = showAbbreviation;
            }

            foreach (IUnit unit in TemperatureUnits)
            {
                unit.ShowAbbreviation = showAbbreviation;
            }

            foreach (IUnit unit in PressureUnits)
            {
                unit.ShowAbbreviation = showAbbreviation;
            }

            foreach (IUnit unit in TimeUnits)
            {
                unit.ShowAbbreviation = showAbbreviation;
            }

            foreach (IUnit unit in CurrentUnits)
            {
                unit.ShowAbbreviation = showAbbreviation;
            }
        }

        /// <summary>
        /// Returns the live list for the six list-backed categories, so a caller that edits it
        /// changes this set. None and unknown categories get a new list on each call, holding
        /// NoneUnit for None and nothing otherwise.
        /// </summary>
        public List<IUnit> GetUnitsOfType(UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.Length:
                    return LengthUnits;
                case UnitType.Mass:
                    return MassUnits;
                case UnitType.Current:
                    return CurrentUnits;
                case UnitType.Pressure:
                    return PressureUnits;
                case UnitType.Temperature:
                    return TemperatureUnits;
                case UnitType.Time:
                    return TimeUnits;
                case UnitType.None:
                    // Wrapping NoneUnit gives callers a list for every category, although None has
                    // no list field of its own.
                    return new List<IUnit> { NoneUnit };
                default:
                    return new List<IUnit>();
            }
        }
    }
}
