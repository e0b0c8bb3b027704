/*
 * Markup extension that turns its value into a translation binding. At design time, or whenever
 * building or providing the binding throws, it returns the raw value instead.
 */
namespace Belvatia.MelriRio.Common.Presentation.MarkupExtension
{
    using System;
    using System.ComponentModel;
    using System.Windows.Data;
    using System.Windows.Markup;

    using Belvatia.MelriRio.Common.Presentation.Translation;

    public class TranslateExtension : MarkupExtension
    {
        object data;
        public TranslateExtension(object data)
        {
            this.data = data;
        }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            try
            {
                // Design mode is checked first so the designer always shows the untranslated
                // value.
                if (LicenseManager.UsageMode == LicenseUsageMode.Designtime) return this.data;
                Binding translationBinding = Translate.CreateTranslateBinding(this.data);
                return translationBinding.ProvideValue(serviceProvider);
            }
            catch (Exception)
            {
                return this.data;
            }
        }
    }
}
