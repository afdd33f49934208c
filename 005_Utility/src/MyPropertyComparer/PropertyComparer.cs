/*
 * Compares two objects of type T by the value of one property chosen at run time through a
 * PropertyDescriptor, ascending or descending. The constructor fetches Comparer<P>.Default for the
 * property's type P by reflection and holds it as a non-generic IComparer, so the boxed values
 * returned by GetValue can be compared.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Reflection; 
using System.Collections.Generic; 

namespace MyPropertyComparer
{
    public class PropertyComparer<T> : IComparer<T>
    {
        private readonly IComparer comparer;
        private PropertyDescriptor propertyDescriptor;
        private int reverse;

        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            propertyDescriptor = property;
            Type comparerForPropertyType = typeof(Comparer<>).MakeGenericType(property.PropertyType);
            comparer =
               (IComparer)comparerForPropertyType.InvokeMember(
                                    "Default",
                                    BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.Public,
                                    null, null, null);
            SetListSortDirection(direction);
        }

        #region IComparer<T> Members

        public int Compare(T x, T y)
        {
            // reverse is 1 or -1, so a descending sort just flips the sign of the ascending
            // result.
            return reverse *
               comparer.Compare(propertyDescriptor.GetValue(x), propertyDescriptor.GetValue(y));
        }

        #endregion

        private void SetPropertyDescriptor(PropertyDescriptor descriptor)
        {
            propertyDescriptor = descriptor;
        }

        private void SetListSortDirection(ListSortDirection direction)
        {
            reverse = direction == ListSortDirection.Ascending ? 1 : -1;
        }

        public void SetPropertyAndDirection(PropertyDescriptor descriptor, ListSortDirection direction)
        {
            // Only the descriptor and direction change; the comparer built in the constructor for
            // the first property's type is kept.
            SetPropertyDescriptor(descriptor);
            SetListSortDirection(direction);
        }
    } 
}
