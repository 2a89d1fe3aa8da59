/*
 * A per-axis timestamp event of one of a fixed set of kinds, with an optional numeric index and an
 * optional string. It builds its display line from the formatted time, the kind name without its
 * "LR_" prefix, the index and the string. DefaultText adds the axis number. TimestampToTimeList
 * admits only the non-error kinds with a nonzero time.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Diagdata.Model
{
    public class LRTimeStamp:EventTimeStamp
    {
        public enum TimeStampEnum
        {
            LR_axis_coupling_activation, LR_profidrive_abs_pos_read_time,
            LR_bus_data_event, LR_mds_update_time,
            LR_async_para_read_time_stamp, LR_cmd_pos_req_time,
            LR_reset_end_time, LR_cmd_pos_req,
            LR_suspend_axis_data, LR_kw_update_time,
            LR_temp_comp_param_update_time, LR_nfb_start_time,
            LR_nfb_end_time, LR_last_logged_data,
            LR_last_logged_data_err, LR_error,
            LR_refpos_time, LR_dist_ctrl,
            LR_gear_change_time, LR_unhome_time,
            LR_system_err_id, LR_fehler,
            LR_fehler_spez, LR_fehler_spez2,
            LR_fehler_spez3, LR_drive_status_word,                    
            LR_drive_control_word, LR_axis_check_ready_time,
            LR_write_refpos_start_timestamp, LR_write_refpos_end_timestamp
        };

        /// <summary>
        /// mAxis holds the axis number. For LR_axis_coupling_activation it also acts as the on/off
        /// flag. mIndex of -1 means "no index".
        /// </summary>
        public TimeStampEnum mType;       
        public int           mAxis;
        public int           mIndex;        
        public string        mString;

        public LRTimeStamp()
        {

        }
        //-------------------------------------------------------------------------------
        public
        LRTimeStamp(Int32 index, int Axis, Int64 timestamp, TimeStampEnum sType, string sAttr)
            : base(timestamp, index, false)
        {

            mType = sType;
            mAxis = Axis;
            mString = sAttr;
            // Setting -1 here keeps ToString from adding an index suffix for string-only events.
            mIndex = -1;

        }
        //-------------------------------------------------------------------------------
        public
        LRTimeStamp(Int32 index, int Axis, Int64 timestamp, TimeStampEnum sType, int iAttr)
            : base(timestamp, index, false)
        {

            mType = sType;
            mAxis = Axis;
            // mString stays null, so no string suffix is added.
            mIndex = iAttr;
        }
        //-------------------------------------------------------------------------------
        public
        LRTimeStamp(Int32 index, int Axis, Int64 timestamp, TimeStampEnum sType, int iAttr, string sAttr)
            : base(timestamp, index, false)
        {

            mType = sType;
            mAxis = Axis;
            mIndex = iAttr;
            mString = sAttr;
        }
        //-------------------------------------------------------------------------------
        public virtual String ToString
        {
            get
            {
                

                // The line starts with the formatted time. The error kinds below drop it.
                string dspLine = TimeBase.Singleton.asTimeStamp(Time);

                switch (mType)
                {
                    case TimeStampEnum.LR_axis_coupling_activation:
                        // A nonzero mAxis reads as activation and 0 as deactivation.
                        if (mAxis != 0)
                        {
                            dspLine += " axis_coupling_activation";
                        }
                        else
                        {
                            dspLine += " axis_coupling_deactivation";
                        }
                        break;
                    case TimeStampEnum.LR_profidrive_abs_pos_read_time:
                    case TimeStampEnum.LR_bus_data_event:
                    case TimeStampEnum.LR_mds_update_time:
                    case TimeStampEnum.LR_async_para_read_time_stamp:
                    case TimeStampEnum.LR_cmd_pos_req_time:
                    case TimeStampEnum.LR_reset_end_time:
                    case TimeStampEnum.LR_cmd_pos_req:
                    case TimeStampEnum.LR_suspend_axis_data:
                    case TimeStampEnum.LR_kw_update_time:
                    case TimeStampEnum.LR_temp_comp_param_update_time:
                    case TimeStampEnum.LR_nfb_start_time:
                    case TimeStampEnum.LR_nfb_end_time:
                    case TimeStampEnum.LR_last_logged_data:
                    case TimeStampEnum.LR_last_logged_data_err:
                    case TimeStampEnum.LR_error:
                    case TimeStampEnum.LR_refpos_time:                   
                    case TimeStampEnum.LR_dist_ctrl:
                    case TimeStampEnum.LR_gear_change_time:
                    case TimeStampEnum.LR_unhome_time:
                    case TimeStampEnum.LR_drive_status_word:
                    case TimeStampEnum.LR_drive_control_word:
                    case TimeStampEnum.LR_axis_check_ready_time:
                    case TimeStampEnum.LR_write_refpos_start_timestamp:
                    case TimeStampEnum.LR_write_refpos_end_timestamp:
                        // Remove(0, 3) strips the "LR_" prefix. For example, LR_bus_data_event
                        // gives "<time> bus_data_event".
                        dspLine = dspLine + " " + mType.ToString().Remove(0, 3);
                        break;

                    case TimeStampEnum.LR_system_err_id:
                    case TimeStampEnum.LR_fehler:
                    case TimeStampEnum.LR_fehler_spez:
                    case TimeStampEnum.LR_fehler_spez2:
                    case TimeStampEnum.LR_fehler_spez3:
                        // Error kinds replace the whole line, timestamp included, with five spaces
                        // of indent and the name. For example, LR_fehler gives "     fehler".
                        dspLine = "     " + mType.ToString().Remove(0, 3);
                        break;
                }

                // Error kinds show the index in hex and the others in decimal. For example, mIndex
                // 255 gives "[0xFF]" for LR_fehler_spez and "[255]" for LR_cmd_pos_req.
                if (mIndex != -1)
                {
                    switch (mType)
                    {
                        case TimeStampEnum.LR_fehler:
                        case TimeStampEnum.LR_fehler_spez:
                        case TimeStampEnum.LR_fehler_spez2:
                        case TimeStampEnum.LR_fehler_spez3:
                            dspLine += String.Format("[0x{0:X}]", mIndex);
                            break;
                        default:
                            dspLine = dspLine + "[" + mIndex.ToString() + "]";
                            break;
                    }
                }

                // Both null and an empty string are left off.
                if (!String.IsNullOrEmpty(mString))
                {
                    dspLine = dspLine + " " + mString;
                }
                return dspLine;
            }
        }
        //-------------------------------------------------------------------------------

        public override String DefaultText
        {
            // Adds the axis in brackets. For example, LR_gear_change_time on axis 3 ends in "
            // (3)".
            get { return this.ToString + " (" + mAxis.ToString() + ")"; }
        }
        public override Boolean TimestampToTimeList(Type aClass)
        {

            // Only an exact request for LRTimeStamp counts; subclasses or base types give false.
            if (typeof(LRTimeStamp) != aClass)
                return false;
            // A zero time is treated as "not set" and is left out.
            if(Time ==0)
                return false;
            switch(mType)
            {
                case TimeStampEnum.LR_axis_coupling_activation:
                case TimeStampEnum.LR_profidrive_abs_pos_read_time:
                case TimeStampEnum.LR_bus_data_event:
                case TimeStampEnum.LR_mds_update_time:
                case TimeStampEnum.LR_async_para_read_time_stamp:
                case TimeStampEnum.LR_cmd_pos_req_time:
                case TimeStampEnum.LR_reset_end_time:
                case TimeStampEnum.LR_cmd_pos_req:
                case TimeStampEnum.LR_suspend_axis_data:
                case TimeStampEnum.LR_kw_update_time:
                case TimeStampEnum.LR_temp_comp_param_update_time:
                case TimeStampEnum.LR_nfb_start_time:
                case TimeStampEnum.LR_nfb_end_time:
                case TimeStampEnum.LR_refpos_time:
                case TimeStampEnum.LR_dist_ctrl:
                case TimeStampEnum.LR_gear_change_time:
                case TimeStampEnum.LR_unhome_time:
                case TimeStampEnum.LR_drive_status_word:
                case TimeStampEnum.LR_drive_control_word:
                case TimeStampEnum.LR_axis_check_ready_time:
                case TimeStampEnum.LR_write_refpos_start_timestamp:
                case TimeStampEnum.LR_write_refpos_end_timestamp:
                    return true;
            }
            return false;

        }
    }
}
