/*
 * A timestamped function trace entry with a number, a text and a timing kind. The kind tells
 * whether the entry was commanded, delivered, delivered late, both commanded and delivered, or
 * acknowledged. The full display text puts the number either before the text as "_n" for channel
 * entries or after it in brackets otherwise. The local text leaves the number out. Both texts add
 * the same arrow suffix for the timing kind. The constructors leave mNumber and mText at 0 and
 * null.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel.Design.Serialization;
using System.IO.Ports;
using System.Drawing.Design;

namespace Diagdata.Model
{
    public class MHFunctionTrace : TimeAndIndex
    {
        public int mNumber;
        public string mText;
        public bool mIsChannel;
        /// <summary>
        /// The timing kind is fixed at construction and only picks the display suffix.
        /// </summary>
        private readonly CmdTime _TimeType;

        public enum CmdTime { commanded, delivered, delivered_late, commanded_and_delivered, responsed };

        //-------------------------------------------------------------------------------
        public
        MHFunctionTrace(Int64 timestamp, Int32 index, ref Boolean firstTimestamp, bool bChannel)
            : base(timestamp, index, ref firstTimestamp)
        {
            mIsChannel = bChannel;
            // The default kind, delivered, adds no suffix to either text.
            _TimeType = CmdTime.delivered;
        }
        //-------------------------------------------------------------------------------
        public
        MHFunctionTrace(Int64 timestamp, Int32 index, ref Boolean firstTimestamp, CmdTime TimeType, bool bChannel)
            : base(timestamp, index, ref firstTimestamp)
        {
            mIsChannel = bChannel;
            _TimeType = TimeType;
        }
        //-------------------------------------------------------------------------------

        public override String DefaultText
        {
            get
            {
                String dspLine;

                // For example, number 5 with text "Stop" gives "<time> _5  Stop" on a channel, and
                // "<time> Stop (5)" otherwise.
                if (mIsChannel)
                {
                    dspLine = TimeBase.Singleton.asTimeStamp(Time) + " _" + mNumber.ToString() + "  " + mText;
                }
                else
                {
                    dspLine = TimeBase.Singleton.asTimeStamp(Time) + " " + mText + " (" + mNumber.ToString() + ")";
                }
                // Delivered hits the default branch and adds nothing. Each other kind adds its
                // arrow marker.
                switch (_TimeType)
                {
                    case CmdTime.commanded:
                        dspLine += " -> Cmd";
                        break;
                    case CmdTime.responsed:
                        dspLine += " <- Ack.";
                        break;
                    case CmdTime.delivered_late:
                        dspLine += " ->> HLI";
                        break;
                    case CmdTime.commanded_and_delivered:
                        dspLine += " -> Cmd ->> HLI";
                        break;
                    default:
                        break;
                }
                return dspLine;
            }
        }

        //-------------------------------------------------------------------------------

        public override String LocalDefaultText
        {
            get
            {
                String dspLine;

                // The number is left out here, so entries of different numbers can show the same
                // local text.
                dspLine = TimeBase.Singleton.asTimeStamp(Time) + "  " + mText;

                switch (_TimeType)
                {
                    case CmdTime.commanded:
                        dspLine += " -> Cmd";
                        break;
                    case CmdTime.responsed:
                        dspLine += " <- Ack.";
                        break;
                    case CmdTime.delivered_late:
                        dspLine += " ->> HLI";
                        break;
                    case CmdTime.commanded_and_delivered:
                        dspLine += " -> Cmd ->> HLI";
                        break;
                    default:
                        break;
                }

                return dspLine;
            }
        }

        //-------------------------------------------------------------------------------
    }
}
