// Stand-in for Infragistics' value editors XamNumericEditor and XamDateTimeEditor and their ValueConstraint:
// text boxes whose Value is their text read as ValueType. Text that does not read as ValueType, or lies
// outside the ValueConstraint's bounds, leaves Value as it was.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://infragistics.com/Editors", "Infragistics.Windows.Editors")]

namespace Infragistics.Windows.Editors
{
    public enum ValidateAsType
    {
        Byte,
        SByte,
        Short,
        UShort,
        Int,
        UInt,
        Long,
        ULong,
        Float,
        Double
    }

    public class ValueConstraint
    {
        public object MinInclusive { get; set; }

        public object MaxInclusive { get; set; }

        public ValidateAsType ValidateAsType { get; set; }
    }

    public class ValueEditor : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(object), typeof(ValueEditor),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty ValueTypeProperty = DependencyProperty.Register("ValueType", typeof(Type), typeof(ValueEditor));

        public static readonly DependencyProperty ValueConstraintProperty = DependencyProperty.Register("ValueConstraint", typeof(ValueConstraint), typeof(ValueEditor));

        private bool syncing;

        public object Value
        {
            get { return GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public Type ValueType
        {
            get { return (Type)GetValue(ValueTypeProperty); }
            set { SetValue(ValueTypeProperty, value); }
        }

        public ValueConstraint ValueConstraint
        {
            get { return (ValueConstraint)GetValue(ValueConstraintProperty); }
            set { SetValue(ValueConstraintProperty, value); }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var editor = (ValueEditor)d;
            if (editor.syncing)
                return;

            editor.syncing = true;
            editor.Text = Convert.ToString(e.NewValue, CultureInfo.CurrentCulture);
            editor.syncing = false;
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            if (syncing)
                return;

            try
            {
                var value = Convert.ChangeType(Text, ValueType, CultureInfo.CurrentCulture);
                var constraint = ValueConstraint;
                if (constraint != null && (Convert.ToDouble(value) < Convert.ToDouble(constraint.MinInclusive) || Convert.ToDouble(value) > Convert.ToDouble(constraint.MaxInclusive)))
                    return;

                syncing = true;
                SetCurrentValue(ValueProperty, value);
                syncing = false;
            }
            catch (FormatException)
            {
            }
            catch (OverflowException)
            {
            }
        }
    }

    public class XamNumericEditor : ValueEditor
    {
        static XamNumericEditor()
        {
            ValueTypeProperty.OverrideMetadata(typeof(XamNumericEditor), new PropertyMetadata(typeof(double)));
        }
    }

    public class XamDateTimeEditor : ValueEditor
    {
        static XamDateTimeEditor()
        {
            ValueTypeProperty.OverrideMetadata(typeof(XamDateTimeEditor), new PropertyMetadata(typeof(DateTime)));
        }
    }
}
