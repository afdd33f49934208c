/*
 * Compares two objects of type T by the value of one property chosen at run time through a
 * PropertyDescriptor, ascending or descending. Setting the property fetches Comparer<P>.Default
 * for the property's type P by reflection and holds it as a non-generic IComparer, so the boxed
 * values returned by GetValue can be compared.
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
        private IComparer comparer;
        private PropertyDescriptor propertyDescriptor;
        private int reverse;

        public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
        {
            SetPropertyAndDirection(property, direction);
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
            Type comparerForPropertyType = typeof(Comparer<>).MakeGenericType(descriptor.PropertyType);
            comparer =
               (IComparer)comparerForPropertyType.InvokeMember(
                                    "Default",
                                    BindingFlags.Static | BindingFlags.GetProperty | BindingFlags.Public,
                                    null, null, null);
        }

        private void SetListSortDirection(ListSortDirection direction)
        {
            reverse = direction == ListSortDirection.Ascending ? 1 : -1;
        }

        public void SetPropertyAndDirection(PropertyDescriptor descriptor, ListSortDirection direction)
        {
            // The comparer is rebuilt for the new property's type.
            SetPropertyDescriptor(descriptor);
            SetListSortDirection(direction);
        }
    } 
}
