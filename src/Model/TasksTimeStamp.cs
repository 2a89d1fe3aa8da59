/*
 * A task-level timestamp event that records either a maximal task time or the start of a diagnosis
 * print. It has an optional attribute string and a time value shown in milliseconds. It is
 * admitted to a time list only when asked for as exactly this type and its time is nonzero.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public class TasksTimeStamp : EventTimeStamp
    {
        public enum TimeStampEnum
        {
            TASK_Maximal_time, Start_Diagdata_write
        };

        public TimeStampEnum mType;
        public string        mString;
        /// <summary>
        /// The display divides this value by 10000 to give milliseconds.
        /// </summary>
        public long mMaxTime;
        public TasksTimeStamp()
        {

        }
        //-------------------------------------------------------------------------------
        public
        TasksTimeStamp(Int32 index, Int64 timestamp, TimeStampEnum sType, string sAttr, long maxtime)
            : base(timestamp, index, false)
        {

            mType = sType;
            mString = sAttr;
            mMaxTime = maxtime;
        }
        //-------------------------------------------------------------------------------
        
        public override String DefaultText
        {
            get { return this.ToString; }
        }

        public virtual String ToString
        {
            get 
            {
                string dspLine = TimeBase.Singleton.asTimeStamp(Time);

                switch (mType)
                {
                    
                    case TimeStampEnum.TASK_Maximal_time:                    
                        // Remove(0, 5) strips the "TASK_" prefix, which gives "<time>
                        // Maximal_time".
                        dspLine = dspLine + " " + mType.ToString().Remove(0, 5);
                        break;
                    case TimeStampEnum.Start_Diagdata_write:
                        dspLine += " Start diagnosis print";
                        break;
                }

                if (!String.IsNullOrEmpty(mString))
                {
                    // The duration appears only together with a non-empty attribute. For example,
                    // mMaxTime 25000 gives "2.5ms", formatted under the current culture.
                    dspLine = dspLine + " " + mString + " " + (((float)mMaxTime) / 10000).ToString() + "ms";
                }
                return dspLine;
            }
        }
        //-------------------------------------------------------------------------------

        public override Boolean TimestampToTimeList(Type aClass)
        {
            // Unlike LRTimeStamp, any kind passes once the type matches and the time is nonzero.
            if (typeof(TasksTimeStamp) != aClass)
                return false;
            if (Time == 0)
                return false;
            return true;
        }
    }
}
