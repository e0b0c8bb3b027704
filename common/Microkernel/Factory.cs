using System;
using System.Configuration;

namespace Belvatia.MelriRio.Common.Microkernel
{
    /// <summary>
    /// Creates the class that the application's appSettings name for T (key: T's full name, value: the
    /// assembly-qualified name of the class), once, and gives that instance on every call.
    /// </summary>
    public static class Factory<T> where T : class
    {
        private static readonly object sync = new object();
        private static T instance;

        public static T CreateInstance()
        {
            lock (sync)
            {
                if (instance == null)
                {
                    string typeName = ConfigurationManager.AppSettings[typeof(T).FullName];
                    if (String.IsNullOrEmpty(typeName))
                        throw new ConfigurationErrorsException(String.Format("No class is configured for {0} in appSettings.", typeof(T).FullName));
                    Type type = Type.GetType(typeName, true);
                    instance = (T)Activator.CreateInstance(type);
                }
                return instance;
            }
        }
    }
}
