/*
 * Keeps one lazily created UnitSet shared across the application and maps each UnitType to the
 * matching current-unit property on it. One method returns that property as a WPF Binding whose
 * source is the shared set, and the other returns the property's IUnit value directly. Both
 * methods read through Instance, so the first call to either one creates the set.
 */
using Belvatia.MelriRio.Common.Unit;
using System.Windows.Data;
namespace Belvatia.MelriRio.Common.Presentation.Unit
{
    public class UnitSetSingleton
    {
        private static UnitSet instance;
        /// <summary>
        /// 实例化一个单例UnitSet
        /// </summary>
        public static UnitSet Instance
        {
            get
            {
                // The set is created on the first read of Instance, and every later read returns
                // that same object.
                if (instance == null)
                {
                    instance = new UnitSet();
                }
                return instance;
            }
        }
        /// <summary>
        /// 根据单位类型，获取该类型的绑定
        /// </summary>
        public static Binding CreateUnitBinding(UnitType unitType)
        {
            Binding binding = new Binding() { Mode = BindingMode.OneWay };
            binding.Source = Instance;
            // With IsAsync set, WPF reads the source property off the UI thread, and the target
            // shows its fallback value until that read completes.
            binding.IsAsync = true;
            // This replaces the OneWay mode from the initializer, so the returned binding also
            // writes target changes back into the shared UnitSet property.
            binding.Mode = BindingMode.TwoWay;
            // For a UnitType value not listed here, Path stays unset, and the binding then targets
            // the UnitSet object itself.
            switch (unitType)
            {
                case UnitType.Mass:
                    binding.Path = new System.Windows.PropertyPath("MassUnit", Instance.MassUnit);
                    break;
                case UnitType.Length:
                    binding.Path = new System.Windows.PropertyPath("LengthUnit", Instance.LengthUnit);
                    break;
                case UnitType.Pressure:
                    binding.Path = new System.Windows.PropertyPath("PressureUnit", Instance.PressureUnit);
                    break;
                case UnitType.Temperature:
                    binding.Path = new System.Windows.PropertyPath("TemperatureUnit", Instance.TemperatureUnit);
                    break;
                case UnitType.Current:
                    binding.Path = new System.Windows.PropertyPath("CurrentUnit", Instance.CurrentUnit);
                    break;
                case UnitType.Time:
                    binding.Path = new System.Windows.PropertyPath("TimeUnit", Instance.TimeUnit);
                    break;
                case UnitType.None:
                    binding.Path = new System.Windows.PropertyPath("NoneUnit", Instance.NoneUnit);
                    break;
            }
            return binding;
        }
        /// <summary>
        /// 根据单位类型获取单位列表中的当前单位
        /// </summary>
        public static IUnit GetCurrentUnit(UnitType unitType)
        {
            // An unlisted UnitType matches no case, so the method returns this null.
            IUnit unit = null;
            switch (unitType)
            {
                case UnitType.Mass:
                    unit = Instance.MassUnit;
                    break;
                case UnitType.Length:
                    unit = Instance.LengthUnit;
                    break;
                case UnitType.Pressure:
                    unit = Instance.PressureUnit;
                    break;
                case UnitType.Temperature:
                    unit = Instance.TemperatureUnit;
                    break;
                case UnitType.Current:
                    unit = Instance.CurrentUnit;
                    break;
                case UnitType.Time:
                    unit = Instance.TimeUnit;
                    break;
                case UnitType.None:
                    unit = Instance.NoneUnit;
                    break;
            }
            return unit;
        }
    }
}
