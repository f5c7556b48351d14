// Stand-in for the maker's IDS library, written from this program's calls: time and waits.
using System;
using System.Diagnostics;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;

namespace IDS
{
    public static class Time
    {
        static DateTime Day = DateTime.Today, WaitStart = DateTime.Now;

        /// <summary>
        /// Takes today as the day that DayChanged compares with, and starts the wait again.
        /// </summary>
        public static void Init()
        {
            Day = DateTime.Today;
            ResetWait();
        }

        public static DateTime Now => DateTime.Now;

        public static DateTime UtcNow => DateTime.UtcNow;

        /// <summary>
        /// Today, 0 for Sunday.
        /// </summary>
        public static Int32 DayOfWeek => (Int32)DateTime.Today.DayOfWeek;

        public static Int32 DayOfYear => DateTime.Today.DayOfYear;

        public static Int32 FirstDayOfWeek => (Int32)CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;

        /// <summary>
        /// True once when the day is not the one of the last Init or check.
        /// </summary>
        public static Boolean DayChanged
        {
            get
            {
                if (DateTime.Today == Day)
                {
                    return false;
                }
                Day = DateTime.Today;
                return true;
            }
        }

        /// <summary>
        /// True when the span has passed since the wait started; the wait then starts again.
        /// </summary>
        public static Boolean Wait(TimeSpan span)
        {
            if (DateTime.Now - WaitStart < span)
            {
                return false;
            }
            WaitStart = DateTime.Now;
            return true;
        }

        public static void ResetWait() => WaitStart = DateTime.Now;
    }
}

namespace IDS.Threads
{
    public static class Th
    {
        /// <summary>
        /// Waits while the window goes on handling its messages.
        /// </summary>
        public static void Wait(Int32 ms)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
