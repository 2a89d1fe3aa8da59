/*
 * An ArrayList that keeps each value at most once. Every Add overload checks for an existing equal
 * element before adding. A duplicate is skipped, and Add(Object) then returns the index of the
 * element already stored.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Collections;

namespace Diagdata.Model
{
    public class Set : ArrayList
    {

        //-------------------------------------------------------------------------------
        public Set()
        {

        }

        //-------------------------------------------------------------------------------
        public override int Add(Object value)
        {
            // Contains and IndexOf use Equals, so equal objects count as duplicates even when they
            // are different instances.
            if (this.Contains(value))
            {
                return this.IndexOf(value);
            }
            else
            {
                return base.Add(value);
            }
        }
        //-------------------------------------------------------------------------------
        public void Add(String value)
        {
            // Compares by string content with a linear scan. This overload returns nothing, so
            // callers get no index.
            for (int i = 0; i < this.Count; i++)
            {
                String other = this[i] as String;
                if ((other != null) && (other == value))
                {
                    return;
                }
            }
            // Calls base.Add directly, because the check above already ran.
            base.Add(value);
        }

        //-------------------------------------------------------------------------------
        public void Add(Object[] valueList)
        {
            // Each element is typed Object, so it goes through the overriding Add(Object).
            // Duplicates inside the array are also dropped.
            foreach (Object value in valueList)
            {
                Add(value);
            }
        }
        //-------------------------------------------------------------------------------
        public void Add(ICollection list)
        {
            // As above, for any collection, in its enumeration order.
            foreach (Object item in list)
            {
                Add(item);
            }
        }
        //-------------------------------------------------------------------------------
    }
}
