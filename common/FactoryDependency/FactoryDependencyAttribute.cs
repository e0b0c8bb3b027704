using System;

namespace Belvatia.MelriRio.Common.FactoryDependency
{
    /// <summary>
    /// Records the type a class gets from the factory.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class FactoryDependencyAttribute : Attribute
    {
        public FactoryDependencyAttribute(Type dependency)
        {
            Dependency = dependency;
        }

        public Type Dependency { get; private set; }
    }
}
