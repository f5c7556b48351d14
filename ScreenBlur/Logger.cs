/*
 * Writes events in binary form to one log file per UTC day, and maps stored event ids back to
 * translated text and grid row colors. Each public event method checks Enabled, which also
 * requires Sett.Licensed, and passes a fixed id to Add. Add writes the minute of the day, the id
 * and, optionally, an encrypted user name. Init must run before Get, because Get indexes the
 * Events array that Init fills in id order. Clean trims each log folder to a set number of the
 * newest files.
 */
using System;
using System.IO;
using System.Windows.Forms;
using IDS;
using IDS.Compare;
using IDS.Interface;
using IDS.IO;
using IDS.Translate;

namespace ScreenBlur {
    internal sealed class Logger {

        private bool _Enabled;
        /// <summary>
        /// The stored value is kept as set, but reads return false while Sett.Licensed is false.
        /// </summary>
        internal bool Enabled {
            get { return _Enabled && Sett.Licensed; }
            set { _Enabled = value; }
        }

        //0-26
        private string[] Events;

        /// <summary>
        /// An entry's position is the event id used by Add and Get, so the order must match the id
        /// list below. The text is translated in the language active when Init runs.
        /// </summary>
        internal void Init() => Events = new string[] {
            Trans.Get("Application start"),
            Trans.Get("Application exit"),
            Trans.Get("Application exit after computer restart"),
            Trans.Get("Lock on idle enabled"),
            Trans.Get("Lock on idle temporarily disabled"),
            Trans.Get("Screen locked on demand"),
            Trans.Get("Screen locked on idle"),
            Trans.Get("Screen locked on resume"),
            Trans.Get("Screen locked on login"),
            Trans.Get("Screen locked on restart"),
            Trans.Get("Screen locked on schedule"),
            Trans.Get("Screen unlocked"),
            Trans.Get("Screen unlocked on schedule"),
            Trans.Get("Screen unlocked on user disconnect"),
            Trans.Get("Windows user locked"),
            Trans.Get("Windows user unlocked"),
            Trans.Get("Windows user logs off"),
            Trans.Get("System sleep requested on idle"),
            Trans.Get("System sleep requested"),
            Trans.Get("Windows user log off requested"),
            Trans.Get("System shut down requested"),
            Trans.Get("System restart requested"),
            Trans.Get("System enters sleep mode"),
            Trans.Get("System resumed from sleep"),
            Trans.Get("System shuts down"),
            Trans.Get("Windows File Explorer closed"),
            Trans.Get("Windows File Explorer started")
        };

        //0 = logger start
        //1 = logger exit
        //2 = logger exit after restart
        //3 = lock on idle
        //4 = lock on idle not

        //5 = lock on demand
        //6 = lock on idle
        //7 = lock on resume
        //8 = lock on login
        //9 = lock on restart
        //10 = lock on schedule
        //11 = unlock
        //12 = unlock on schedule

        //13 = unlock disconnect
        //14 = user lock
        //15 = user unlock
        //16 = user exit
        //17 = suspend on idle
        //18 = suspend
        //19 = user exit request
        //20 = shut down request
        //21 = restart request
        //22 = sleep
        //23 = resume
        //24 = shut down
        //25 = explorer close
        //26 = explorer start

        private void Add(int id, string text = null) {
            // Both the file date and the time of day come from UTC.
            DateTime d = Time.UtcNow;
            // Entries dated before 2024 are not written.
            if (d.Year < 2024) { return; }
            // One file per day, named from the two-digit year, month and day, e.g. 15 March 2025
            // gives "250315.dat" under LogsPath.
            string f = string.Format("{0}{1}{2:00}{3:00}.dat", Program.LogsPath, d.Year - 2000, d.Month, d.Day);
            bool hasUser = Str.NotEmpty(text);
            using (BinaryWriter w = Data.BW) {
                double time = Math.Round(d.TimeOfDay.TotalMinutes);
                // Minute of day, rounded, then negated when a user name follows: 90.5 minutes
                // becomes -90. Minute 0 is stored as -1 because -0 cannot be told apart.
                w.Write(Convert.ToInt16(hasUser ? time == 0 ? -1 : time * -1 : time));
                // The event id follows the Int16 time as a single byte.
                w.Write(Convert.ToByte(id));
                if (hasUser) {
                    byte[] b; int len;
                    b = Str.ToBytes(text, out len);
                    // Lengths up to 255 take one byte. Longer names write a 0 byte and then a
                    // UInt16 length, e.g. 300 bytes gives 0 then 300. Convert.ToUInt16 throws
                    // above 65535.
                    if (len > byte.MaxValue) {
                        w.Write(Convert.ToByte(0));
                        w.Write(Convert.ToUInt16(len));
                    }
                    else
                    { w.Write(Convert.ToByte(len)); }
                    // The length written above is that of the plain bytes; the encrypted payload
                    // follows it.
                    w.Write(Data.Encrypt(b));
                }
                Try.WriteBW(w, f, Program.Lock.Locked, true);
            }
        }

        /// <summary>
        /// With a row, its style marks the category: gray for start, exit, sleep and resume, red
        /// for locks and File Explorer closing, green for unlocks and File Explorer starting. Other
        /// ids leave the style unchanged. Ids outside 0-26, or a call before Init, throw.
        /// </summary>
        internal string Get(int id, DataGridViewRow r = null) {
            if (r != null) {
                switch (id) {
                    case 0: r.DefaultCellStyle = Grid.GrayTextStyle; break;
                    case 1: r.DefaultCellStyle = Grid.GrayTextStyle; break;
                    case 2: r.DefaultCellStyle = Grid.GrayTextStyle; break;
                    case 5: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 6: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 7: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 8: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 9: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 10: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 11: r.DefaultCellStyle = Grid.GreenTextStyle; break;
                    case 12: r.DefaultCellStyle = Grid.GreenTextStyle; break;
                    case 13: r.DefaultCellStyle = Grid.GreenTextStyle; break;
                    case 22: r.DefaultCellStyle = Grid.GrayTextStyle; break;
                    case 23: r.DefaultCellStyle = Grid.GrayTextStyle; break;
                    case 25: r.DefaultCellStyle = Grid.RedTextStyle; break;
                    case 26: r.DefaultCellStyle = Grid.GreenTextStyle; break;
               }
            }
            return Events[id];
        }

        /// <summary>
        /// The number of files to keep comes from the first line of DaysToKeepLogs.txt, clamped to
        /// 10-100, e.g. 5 becomes 10 and 250 becomes 100. It defaults to 31 when the file is
        /// missing or not a number. Files are counted rather than days, so gaps in logging stretch
        /// the period kept.
        /// </summary>
        internal void Clean(params string[] paths) {
            int daysToKeep = 31;
            using (StreamReader r = Try.StreamReader(Sett.File("DaysToKeepLogs.txt", false, true), false))
            { if (Data.HasData(r) && int.TryParse(r.ReadLine().Trim(), out int days)) {
                daysToKeep = days;
                if (daysToKeep < 10)
                { daysToKeep = 10; }
                else if (daysToKeep > 100)
                { daysToKeep = 100; }
            } }
            foreach (string p in paths) {
                if (Folders.GetFiles(p, ".dat", out System.Collections.Generic.List<string> a, out int count, false, false) && count > 0 && count > daysToKeep) {
                    // yyMMdd names sort oldest first, so the first count entries are the oldest;
                    // e.g. 40 files with 31 kept deletes the first 9.
                    a.Sort(new FileNameAscendingComparer());
                    count -= daysToKeep;
                    for (int i = 0; i < count; i++)
                    { Files.Delete(a[i], true); }
                }
            }
        }

        internal void ApplicationStart() { if (Enabled) { Add(0); } }

        internal void ApplicationExit() { if (Enabled) { Add(1); } }

        internal void ApplicationExitAfterRestart() { if (Enabled) { Add(2); } }

        /// <summary>
        /// Id 3 when lock on idle is enabled, 4 when temporarily disabled.
        /// </summary>
        internal void LockOnIdle(bool enabled) {
            if (Enabled)
            { Add(enabled ? 3 : 4); }
        }

        /// <summary>
        /// LockReason.use is logged as a scheduled lock (id 10); previews and any reason not listed
        /// write nothing.
        /// </summary>
        internal void ScreenLocked(LockReason reason) {
            if (Enabled) {
                switch (reason) {
                    case LockReason.demand: Add(5); break;
                    case LockReason.idle: Add(6); break;
                    case LockReason.resume: Add(7); break;
                    case LockReason.login: Add(8); break;
                    case LockReason.restart: Add(9); break;
                    case LockReason.use: Add(10); break;
                }
            }
        }

        /// <summary>
        /// When a user name is given it is stored encrypted after the id.
        /// </summary>
        internal void ScreenUnlocked(string user = null) { if (Enabled) { Add(11, user); } }

        internal void ScreenUnlockedOnSchedule() { if (Enabled) { Add(12); } }

        internal void ScreenUnlockedOnUserDisconnect() { if (Enabled) { Add(13); } }

        internal void UserLocked() { if (Enabled) { Add(14); } }

        internal void UserUnlocked() { if (Enabled) { Add(15); } }

        internal void UserLogOff() { if (Enabled) { Add(16); } }

        internal void SystemSleepRequestedOnIdle() { if (Enabled) { Add(17); } }

        internal void SystemSleepRequested() { if (Enabled) { Add(18); } }

        internal void UserLogOffRequested() { if (Enabled) { Add(19); } }

        internal void SystemShutDownRequested() { if (Enabled) { Add(20); } }

        internal void SystemRestartRequested() { if (Enabled) { Add(21); } }

        internal void SystemSleep() { if (Enabled) { Add(22); } }

        internal void SystemResumed() { if (Enabled) { Add(23); } }

        internal void SystemShutDown() { if (Enabled) { Add(24); } }

        internal void FileExplorerClosed() { if (Enabled) { Add(25); } }

        internal void FileExplorerStarted(string user = null) { if (Enabled) { Add(26, user); } }

    }
}
