/*
 * Reads the log header's Date, Actual CNC time and CNC cycle time fields to map CNC tick counts to
 * clock times. A full parse sets hasBaseTime and makes the instance the shared singleton. A
 * missing or malformed field returns early; parse exceptions are swallowed; either way hasBaseTime
 * stays false and the singleton is left untouched. The print-mode flags are read and written on
 * the singleton, so every instance shares them. asTimeStamp falls back to the plain tick format
 * until a base time exists.
 */
using System;
using System.Linq;

namespace Diagdata.Model
{
    public class TimeBase
    {
        private static TimeBase _singleton;
        private readonly DateTime timeBase;
        private readonly long diagCncBaseTick;
        private readonly long diagCncTickInUs;
        private readonly bool hasBaseTime;
        private bool printAsDateTime;
        private bool printAsTime;

        /// <summary>
        /// Used by Singleton as an empty default with no base time.
        /// </summary>
        private TimeBase()
        {
        }

        public TimeBase(FileReader reader)
        {

            hasBaseTime = false;
            printAsDateTime = false;
            printAsTime = false;
            try
            {
                string baseTimeIn;
                string[] timeParts;
                int tdl;


                // Expected as day.month.year, a space, then hours:minutes:seconds with an optional
                // fourth part for milliseconds.
                baseTimeIn = reader.readStringBehindOfUntilEOL("Date:", 0, 500, out tdl, ref reader._sTextEdit);

                if (string.IsNullOrEmpty(baseTimeIn))
                {
                    return;
                }

                timeParts = baseTimeIn.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (timeParts.Count() != 2) { return; }

                string[] dateParts = timeParts[0].Split('.');

                if (dateParts.Count() != 3) { return; }

                string[] clockParts = timeParts[1].Split(':');

                // At least three clock parts are needed. Milliseconds are read only when there are
                // exactly four parts; otherwise they stay 0.
                if (clockParts.Count() <= 2) { return; }

                int d = int.Parse(dateParts[0]);
                int m = int.Parse(dateParts[1]);
                int y = int.Parse(dateParts[2]);

                int h = int.Parse(clockParts[0]);
                int min = int.Parse(clockParts[1]);
                int s = int.Parse(clockParts[2]);
                int ms = 0;

                if (clockParts.Count() == 4)
                {
                    ms = int.Parse(clockParts[3]);
                }

                timeBase = new DateTime(y, m, d, h, min, s, ms);

                string[] actualTime = reader.readStringBehindOfUntilEOL("Actual CNC time:", 0, 400, out tdl, ref reader._sTextEdit).Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

                if (actualTime.Count() != 2) { return; }

                uint highTicks = uint.Parse(actualTime[0]);
                uint lowTicks = uint.Parse(actualTime[1]);
                // A zero low word stops the parse, leaving no base time.
                if (lowTicks == 0) { return; }

                // The tick count is built as high * 2^32 + low. With high 1 and low 5
                // that gives 4294967301. The product is computed in long, so it
                // does not wrap.
                diagCncBaseTick = (long)highTicks * ((long)UInt32.MaxValue + 1);
                diagCncBaseTick += lowTicks;

                // Expected as a number and the unit "us", e.g. "250 us" gives 250 microseconds per
                // tick.
                string[] cycleTime = reader.readStringBehindOfUntilEOL("CNC cycle time :", 0, 400, out tdl, ref reader._sTextEdit).Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

                if (cycleTime.Count() != 2) return;
                if (cycleTime[1] != "us") return;

                diagCncTickInUs = int.Parse(cycleTime[0]);

                hasBaseTime = true;
                _singleton = this;
            }
            catch
            { }
        }

        public bool PrintAsDateTime
        {
            get
            {
                // Both the mode flag and a parsed base time are needed.
                return Singleton.printAsDateTime && Singleton.hasBaseTime;
            }
            set
            {
                // The two modes exclude each other, and setting either property to false clears
                // both.
                if (value)
                {
                    Singleton.printAsDateTime = true;
                    Singleton.printAsTime = false;
                }
                else
                {
                    Singleton.printAsDateTime = false;
                    Singleton.printAsTime = false;
                }
            }
        }

        public bool PrintAsTime
        {
            get
            {
                return Singleton.printAsTime && Singleton.hasBaseTime;
            }
            set
            {
                if (value)
                {
                    Singleton.printAsDateTime = false;
                    Singleton.printAsTime = true;
                }
                else
                {
                    Singleton.printAsDateTime = false;
                    Singleton.printAsTime = false;
                }
            }
        }

        public String asTimeStamp(long time)
        {
            if (this.PrintAsTime)
            {
                DateTime t = Singleton.timeBase;
                // With tick 250 us, a time 4000 ticks after the base adds 4000*250/1000 = 1000 ms.
                // Integer division drops sub-millisecond parts.
                t = t.AddMilliseconds((time - Singleton.diagCncBaseTick) * Singleton.diagCncTickInUs / 1000);
                return t.ToString("[H:mm:ss.fff]");
            }
            else if (this.PrintAsDateTime)
            {
                DateTime t = Singleton.timeBase;
                t = t.AddMilliseconds((time - Singleton.diagCncBaseTick) * Singleton.diagCncTickInUs / 1000);
                return t.ToString("[yyyy-MM-dd H:mm:ss.fff]");
            }
            else return time.asTimeStamp();
        }

        /// <summary>
        /// Creates an empty instance on first use if no parse succeeded; a later successful parse
        /// replaces it.
        /// </summary>
        public static TimeBase Singleton
        {
            get
            {
                if (_singleton == null)
                {
                    _singleton = new TimeBase();
                }
                return _singleton;
            }
        }
    }
}
