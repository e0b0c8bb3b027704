using System;
using System.Windows.Markup;

using Belvatia.MelriRio.Common.Presentation.UserAccess;

namespace Belvatia.MelriRio.Common.Presentation.MarkupExtension
{
    /// <summary>
    /// Line up for extensions: 
    /// http://msdn.microsoft.com/en-us/library/cc221439%28BLEND.40%29.aspx
    /// </summary>
    public class SecurityExtension :  System.Windows.Markup.MarkupExtension
    {
        private string data;

        /// <summary>
        /// A string which will be converted in a binding.
        /// For example: [VisibilityRole ResolveUnreadbleCommandItems, IsSilentModeAdmin ]
        /// </summary>
        /// <param name="data"></param>
        public SecurityExtension(string data)
        {
            this.data = data;
        }

        /// <summary>
        /// Create a provided value
        /// </summary>
        /// <param name="serviceProvider"></param>
        /// <returns></returns>
        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Each use of the extension in XAML builds a new binding from the stored role
            // expression.
            var result = GuiAuthenticationConnector.CreateSecurityBinding(data);
            // The created binding's own ProvideValue gets the same service provider, so the target
            // gets what it would get if that binding were written in markup.
            return result.ProvideValue(serviceProvider);
        }
    }
}
