/*
 * Base for view models that raise INotifyPropertyChanged notifications, either by property name or
 * by a lambda that names the property. Deriving from DependencyObject also lets subclasses declare
 * dependency properties. In debug builds, VerifyPropertyName checks a name against the object's
 * public properties.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Windows;
using System.Linq.Expressions;

namespace Belvatia.MelriRio.Common.Presentation.ViewModel
{    
    public abstract class BasePropertyChanged : DependencyObject, INotifyPropertyChanged
    {
        private bool throwOnInvalidPropertyName = true;

        protected bool ThrowOnInvalidPropertyName
        {
            get { return throwOnInvalidPropertyName; }
            private set { throwOnInvalidPropertyName = value; }
        }
        
        public event PropertyChangedEventHandler PropertyChanged;
        
        protected void OnPropertyChanged(string sPropertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(sPropertyName));
        }

        protected void OnPropertyChanged<T>(Expression<Func<T>> exp)
        {
            // The lambda must be a plain member access such as () => AvailableCultures, which
            // yields "AvailableCultures". Any other body makes this cast throw.
            MemberExpression memberExpression = (MemberExpression)exp.Body;
            string name = memberExpression.Member.Name;

            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(name));
        }
        
        /// <summary>
        /// Conditional("DEBUG") removes calls to this method from builds without the DEBUG symbol,
        /// so the check costs nothing in release.
        /// </summary>
        [Conditional("DEBUG"), DebuggerStepThrough] 
        public void VerifyPropertyName(string sPropertyName)
        {
            // Verify that the property name matches a real,  
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[sPropertyName] == null)
            {
                // The message pairs the unknown name with the full type name of the object.
                string sMessage = String.Format("{0} {1}", sPropertyName, GetType().FullName);

                if (ThrowOnInvalidPropertyName)
                    throw new Exception(sMessage);
            }
        }

    }
}
