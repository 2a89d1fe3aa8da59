/*
 * A timestamped event, ordered only by its Time, with a display text that subclasses replace
 * through the ToString property and TimestampToTimeList.
 */
using System;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public class EventTimeStamp : TimeAndIndex, System.IComparable
    {
        public
        EventTimeStamp()
        {
        }
        public
        EventTimeStamp(Int64 timestamp, Int32 index, Boolean firstTimestamp)
            : base(timestamp, index, firstTimestamp)
        {
        }
        public int CompareTo(Object obj)
        {
            // The index is ignored, so events with equal times compare as 0. A non-EventTimeStamp
            // argument throws InvalidCastException, and null throws NullReferenceException.
            return this.Time.CompareTo(((EventTimeStamp)obj).Time);

        }

        public virtual String ToString
        {
            get { return " --- "; }
        }

        public override String DefaultText
        {
            get { return this.ToString; }
        }

        /// <summary>
        /// The base event never goes into a time list.
        /// </summary>
        public virtual Boolean TimestampToTimeList(Type aClass)
        {
            return false;
        }
        //-------------------------------------------------------------------------------
    }
}
