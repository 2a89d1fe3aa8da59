/*
 * A pair of job id and interface number that compares by value and prints as "job,ifc", with or
 * without brackets.
 */
using System;
using System.Windows.Forms;
using Diagdata;

namespace Diagdata.Model
{
    public class JStack
    {
        public int ifc;
        public int jobId;
        
        public
        JStack(int jobNr, int ifcNr)
        {
            ifc = ifcNr;
            jobId = jobNr;
        }
        public string ToText()
        {
            return "[" + jobId.ToString() + "," + ifc.ToString() + "]";
        }
        public string ToTextNoBracket()
        {
            return  jobId.ToString() + "," + ifc.ToString();
        }
        public static bool operator ==(JStack a, JStack b)
        {
            if (ReferenceEquals(a, b))
            {
                return true;
            }

            // The casts to Object keep these null tests from calling this operator again.
            if (((Object)a == null) || ((Object)b == null))
            {
                return false;
            }
            return a.ifc == b.ifc && a.jobId == b.jobId;
        }
        public static bool operator !=(JStack a, JStack b)
        {
            return !(a == b);
        }
        public override int GetHashCode()
        {
            // A constant hash stays consistent with the value equality above, because equal pairs
            // always hash alike.
            return 0;
        }
        public override bool Equals(Object o)
        {
            // A null argument gives false. An argument of any other type throws
            // InvalidCastException in the cast.
            return this == (JStack)o;
        }
    } 
}
