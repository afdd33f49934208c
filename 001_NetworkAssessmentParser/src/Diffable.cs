/*
 * Gives report entries a reflection-based equality so entries from two assessments can be paired
 * and compared. Each subclass names its key properties in GetMatchProperties. Equals reads only
 * those public properties from both objects. The == and != operators route through Equals and add
 * null handling for the left operand. DiffStatus is a plain settable flag: nothing here sets it,
 * so callers that pair entries must set it.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace NetworkAssessmentParser
{
    /* We derive from IEquatable so we can use operator== to diff TNA    
     http://stackoverflow.com/questions/2108823/c-sharp-virtual-equals-in-subclass/2108927#2108927 */
    public class Diffable : IEquatable<Diffable>
    {
        /// <summary>
        /// Diff outcome for one entry, as set by whoever compares two assessments.
        /// </summary>
        public enum DiffStatusOptions
        {
            Unchanged,
            Added,
            Deleted,
            Changed
        };

        /// <summary>
        /// Every new entry starts as Unchanged until a caller marks it otherwise.
        /// </summary>
        private DiffStatusOptions diffStatus = DiffStatusOptions.Unchanged;

        public DiffStatusOptions DiffStatus
        {
            get { return diffStatus; }
            set { diffStatus = value; }
        }

        /// <summary>
        /// The base returns a single empty name, which no property can carry. A subclass that keeps
        /// this default therefore has no key, and any two non-null instances of it compare equal.
        /// </summary>
        public virtual string[] GetMatchProperties()
        {   // must be overridden in subclass
            return new string[] { "" };
        }

        /// <summary>
        /// The as cast yields null for anything that is not a Diffable, so such objects compare
        /// unequal.
        /// </summary>
        public override bool Equals(object obj)
        {     // Must override Equals() since we're overriding == (IEquatable)
            return Equals(obj as Diffable);
        }

        /// <summary>
        /// Combines the hash codes of the key property values, so entries that compare equal
        /// also hash alike.
        /// </summary>
        public override int GetHashCode()
        {
            List<string> matchProps = new List<string>(this.GetMatchProperties());
            int hash = 17;
            foreach (PropertyInfo prop in this.GetType().GetProperties())
            {
                if (!matchProps.Contains(prop.Name)) continue;
                object value = prop.GetValue(this, null);
                unchecked { hash = hash * 31 + (value == null ? 0 : value.GetHashCode()); }
            }
            return hash;
        }

        /* We are IEquatable<Diffable> which means we inherit the ability to call diffable1.Equals(diffable2), 
         * but we should IMHO do "if (diffable1 == diffable2)" instead of the less elegant 
         * "if (diffable1.Equals(diffable1)", so we override the equality operators.
         * 
         * Our implementation of Equals() is somewhat sophisticated beyond a simple reference compare:
         * To be "Equal", both objects must have the same values for the Properties defined 
         * in the Type's "MatchProperties".  Properties that are null in both objects are ignored in the comparison. */
        public bool Equals(Diffable instance2)
        {
            // Both instances are expected to be of the same type, since the property accessors of
            // this object's type are used to read instance2.
            bool isEqual;

            // continue with normal equality tests
            // If instance2 is null, return false 
            isEqual = !ReferenceEquals(instance2, null);
            // Equal only to non-null instances; the operator handles a null left side before
            // reaching here.
            if (!isEqual)
                return false;

            // If instance2 is the same instance, return true.
            isEqual = !ReferenceEquals(this, instance2);
            // The same reference is always equal, so the reflection below is skipped.
            if (!isEqual)
                return true;

            // Compare typed properties
            foreach (PropertyInfo prop in this.GetType().GetProperties()) // enumerate typed properties (eg Tna.StaleUsers, Tna.DomainName, etc)
            {
                // Copies the key names without duplicates; for example, {"Name", "Name"} becomes
                // {"Name"}.
                List<string> matchProps = new List<string>();
                foreach (string item in this.GetMatchProperties())
                {
                    if (!matchProps.Contains(item)) matchProps.Add(item);
                }

                // Properties not listed as keys, including DiffStatus, never affect equality.
                if (!matchProps.Contains(prop.Name)) continue;    // We only care about Properties defined in our "MatchProperties", skip this item if it's not one of them.

                // Values are read through the public getters, so a key property renamed without
                // updating GetMatchProperties silently drops out of the comparison.
                object firstObject = prop.GetValue(this, null);
                object secondObject = prop.GetValue(instance2, null);

                // A key set on one side but null on the other marks the entries as different.
                if ((firstObject == null) && (secondObject != null))    // Not equal if only one is null
                    return false;
                if ((firstObject != null) && (secondObject == null))    // Not equal if only one is null
                    return false;

                // A key that is null on both sides is skipped rather than counted as a mismatch.
                if ((firstObject == null) && (secondObject == null)) 
                    continue;

                // Uses the runtime Equals of the value; for strings this is case-sensitive, so
                // "PC1" and "pc1" differ.
                isEqual = firstObject.Equals(secondObject);
                if (!isEqual) // if one property is not equal, we're not equal
                    return false;
            }  // end foreach (PropertyInfo prop in ...

            // Reached when every key matched, or when there were no keys at all.
            return true;
        }  // end Equals(Diffable instance2)
        
        /* Equality == operator */
        public static bool operator ==(Diffable instance1, Diffable instance2)
        {
            // ReferenceEquals is used so that these null checks do not call back into this
            // overloaded operator.
            bool isEqual;
            
            // First check if both instances are null.  
            isEqual = !ReferenceEquals(instance1, null);
            // With a null left side, the result is true only when the right side is also null.
            if (!isEqual)
            {
                isEqual = !ReferenceEquals(instance2, null);
                if (!isEqual)
                    return true;
                else return false;
            }

            // continue with normal equality test
            return instance1.Equals(instance2);
        }  // end operator ==(Diffable instance1, Diffable instance2)

        /// <summary>
        /// Defined as the exact negation of ==, so both operators always agree.
        /// </summary>
        public static bool operator !=(Diffable instance1, Diffable instance2)
        {
            return !(instance1 == instance2);
        }  // end operator !=(Diffable instance1, Diffable instance2)
    }  // end class Diffable : IEquatable<Diffable>
}
