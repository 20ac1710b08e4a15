using System;
using System.Linq.Expressions;
using System.Reflection;

namespace Sytazo.SEP.Foundation.ViewModels
{
    public static class PropertySupport
    {
        /// <summary>
        /// The name of the property in an expression such as () => this.Name.
        /// </summary>
        public static string ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
            {
                throw new ArgumentNullException("propertyExpression");
            }
            // Only a body that reads a property qualifies. () => Name works, but a field or a
            // method call throws ArgumentException.
            var memberExpression = propertyExpression.Body as MemberExpression;
            var property = memberExpression == null ? null : memberExpression.Member as PropertyInfo;
            if (property == null)
            {
                throw new ArgumentException("The expression is not a property access.", "propertyExpression");
            }
            return property.Name;
        }
    }
}
