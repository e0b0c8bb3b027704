/*
 * Exposes metadata attributes of the entry assembly as static strings. The assembly is captured
 * once in a static field. Each attribute accessor queries the attribute again on every read and
 * returns an empty string when the attribute is absent. Version is read from the assembly name
 * instead.
 */
using System.Reflection;

namespace Belvatia.MelriRio.Common.Presentation.Diagnostics
{
    /// <summary>
    /// Class for read meta data from assembly.
    /// </summary>
    public static class AssemblyInformation
    {              
        /// <summary>
        /// GetEntryAssembly returns the process's startup assembly, not the one containing this
        /// class, so the values describe the host application.
        /// </summary>
        private static readonly Assembly asm = Assembly.GetEntryAssembly();

        #region Assembly attribute accessors

        /// <summary>
        /// Title assembly information method.
        /// </summary>
        public static string Title
        {
            get
            {                
                // For assemblies the inherit flag has no effect. Only the first attribute found is
                // used.
                var attributes = asm.GetCustomAttributes(typeof(AssemblyTitleAttribute), true);
                // Example: with no AssemblyTitle attribute the array is empty and the property
                // yields an empty string rather than null.
                return attributes.Length > 0 ? ((AssemblyTitleAttribute)attributes[0]).Title : string.Empty;
            }
        }

        /// <summary>
        /// Description about assembly method.
        /// </summary>
        public static string Description
        {
            get
            {                
                var attributes = asm.GetCustomAttributes(typeof(AssemblyDescriptionAttribute), true);
                return attributes.Length > 0 ? ((AssemblyDescriptionAttribute)attributes[0]).Description : string.Empty;
            }
        }

        /// <summary>
        /// Configuration assembly method.
        /// </summary>
        public static string Configuration
        {
            get
            {                
                var attributes = asm.GetCustomAttributes(typeof(AssemblyConfigurationAttribute), true);
                return attributes.Length > 0 ? ((AssemblyConfigurationAttribute)attributes[0]).Configuration : string.Empty;
            }
        }

        /// <summary>
        /// Company assembly method.
        /// </summary>
        public static string Company
        {
            get
            {
                
                // Same lookup as Title: the first matching attribute, or an empty string.
                var attributes = asm.GetCustomAttributes(typeof(AssemblyCompanyAttribute), true);
                return attributes.Length > 0 ? ((AssemblyCompanyAttribute)attributes[0]).Company : string.Empty;
            }
        }

        /// <summary>
        /// Product assembly method.
        /// </summary>
        public static string Product
        {
            get
            {                
                var attributes = asm.GetCustomAttributes(typeof(AssemblyProductAttribute), true);
                return attributes.Length > 0 ? ((AssemblyProductAttribute)attributes[0]).Product : string.Empty;
            }
        }

        /// <summary>
        /// Copyright assembly method.
        /// </summary>
        public static string Copyright
        {
            get
            {                
                var attributes = asm.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), true);
                return attributes.Length > 0 ? ((AssemblyCopyrightAttribute)attributes[0]).Copyright : string.Empty;
            }
        }

        /// <summary>
        /// Trademark assembly method.
        /// </summary>
        public static string Trademark
        {
            get
            {                
                var attributes = asm.GetCustomAttributes(typeof(AssemblyTrademarkAttribute), true);
                return attributes.Length > 0 ? ((AssemblyTrademarkAttribute)attributes[0]).Trademark : string.Empty;
            }
        }

        /// <summary>
        /// Version assembly method.
        /// </summary>
        public static string Version
        {
            get { return asm.GetName().Version.ToString(); }
        }
        #endregion
    }
}
