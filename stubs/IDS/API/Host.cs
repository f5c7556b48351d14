// Stand-in for the maker's IDS library, written from this program's calls: what Windows does for
// the program. Idle time, keys, the mouse and the screen are read from the X display; where
// Windows itself acts (power, session, shell windows, monitor) this stand-in only says on
// standard output what it was asked to do.
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IDS.API
{
    public enum VKeys
    {
        LWIN = 0x5B,
        RWIN = 0x5C
    }

    internal static class Host
    {
        internal static void Say(String request) => Console.WriteLine("[host] " + request);
    }

    public static class Env
    {
        /// <summary>
        /// Milliseconds since the last input on the display.
        /// </summary>
        public static Int32 IdleTime => X11.IdleTime;

        public static void LockStation() => Host.Say("Env.LockStation: lock the session");

        public static void CloseWindowsFileExplorer() => Host.Say("Env.CloseWindowsFileExplorer: close File Explorer");

        /// <summary>
        /// The process of a window of this program; other windows are the host's, unknown here.
        /// </summary>
        public static Int32 GetProcessIdFromWindowHandle(IntPtr h)
        {
            if (Control.FromHandle(h) != null)
            {
                return Process.GetCurrentProcess().Id;
            }
            Host.Say("Env.GetProcessIdFromWindowHandle: " + h);
            return 0;
        }
    }

    public static class Keyboard
    {
        public static Boolean ControlKeysPressed => X11.IsDown(Keys.LControlKey) || X11.IsDown(Keys.RControlKey);

        public static Boolean IsPressed(VKeys key) => X11.IsDown(key == VKeys.LWIN ? Keys.LWin : Keys.RWin);
    }

    public static class Mouse
    {
        public static void MoveToPosition(Int32 x, Int32 y) => Cursor.Position = new Point(x, y);
    }

    public static class ScreenWork
    {
        static Boolean MonitorOff;
        static DateTime MonitorOffAt;

        /// <summary>
        /// Turning the monitor off is the host's; it then counts as off until the next input.
        /// </summary>
        public static void TurnMonitorOff(IntPtr handle = default(IntPtr))
        {
            Host.Say("ScreenWork.TurnMonitorOff: turn off the monitor");
            MonitorOff = true;
            MonitorOffAt = DateTime.Now;
        }

        public static Boolean IsMonitorOn
        {
            get
            {
                if (MonitorOff && Env.IdleTime < (DateTime.Now - MonitorOffAt).TotalMilliseconds)
                {
                    MonitorOff = false;
                }
                return !MonitorOff;
            }
        }

        public static void PostDisplayChanged() => Host.Say("ScreenWork.PostDisplayChanged: post a display change");

        public static Boolean GetDesktopBitmap(Rectangle r, out Bitmap b)
        {
            b = null;
            try
            {
                b = new Bitmap(r.Width, r.Height, PixelFormat.Format32bppArgb);
                using (Graphics g = Graphics.FromImage(b))
                {
                    g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                }
                return true;
            }
            catch
            {
                b?.Dispose();
                b = null;
                return false;
            }
        }

        public static Boolean BitmapsMatch(Bitmap a, Bitmap b)
        {
            if (a == null || b == null || a.Size != b.Size)
            {
                return false;
            }
            Byte[] x = Pixels(a), y = Pixels(b);
            for (Int32 i = 0; i < x.Length; i++)
            {
                if (x[i] != y[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal static Byte[] Pixels(Bitmap b)
        {
            BitmapData d = b.LockBits(new Rectangle(Point.Empty, b.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
            try
            {
                Byte[] p = new Byte[d.Stride * d.Height];
                Marshal.Copy(d.Scan0, p, 0, p.Length);
                return p;
            }
            finally
            {
                b.UnlockBits(d);
            }
        }

        /// <summary>
        /// The screen's DPI against 96.
        /// </summary>
        public static Single GetScreenScalingFactor(Point p)
        {
            try
            {
                using (Graphics g = Graphics.FromHwnd(IntPtr.Zero))
                {
                    return g.DpiX / 96f;
                }
            }
            catch
            {
                return 1f;
            }
        }
    }

    public static class OS
    {
        public enum Version
        {
            XP,
            Vista,
            Seven,
            Eight,
            Ten
        }

        /// <summary>
        /// The host counts as a Windows after Seven.
        /// </summary>
        public static Version OSVersion => Version.Ten;

        public static void Suspend(PowerState state, Boolean force, Boolean disableWakeEvent = false, Boolean hibernateIfNoSleep = false) =>
            Host.Say("OS.Suspend: " + state + (force ? ", forced" : String.Empty));
    }

    public static class Run
    {
        public static void LogOff(Boolean force, Boolean ask) => Host.Say("Run.LogOff: log off" + (force ? ", forced" : String.Empty));

        public static void ShutDown(Boolean force, Boolean ask) => Host.Say("Run.ShutDown: shut down" + (force ? ", forced" : String.Empty));

        public static void Restart(Boolean force, Boolean ask) => Host.Say("Run.Restart: restart" + (force ? ", forced" : String.Empty));
    }

    /// <summary>
    /// Windows of the desktop: the program's own are known; the shell's and other programs' are
    /// the host's.
    /// </summary>
    public static class FormWork
    {
        public static IntPtr ForeWindow => Form.ActiveForm?.Handle ?? IntPtr.Zero;

        public static IntPtr DesktopWindow => IntPtr.Zero;

        public static IntPtr GetShellWindow() => IntPtr.Zero;

        public static Size ForeWindowClientSize => Form.ActiveForm?.ClientSize ?? Size.Empty;

        public static String ForeWindowTitle => Form.ActiveForm?.Text ?? Str.Empty;

        public static String GetWindowTitle(IntPtr h) => Control.FromHandle(h)?.Text ?? Str.Empty;

        /// <summary>
        /// Brings a window of this program forward; a menu takes the keyboard as it shows.
        /// </summary>
        public static void SetForeWindow(IntPtr h)
        {
            Control c = Control.FromHandle(h);
            if (c is Form f)
            {
                f.Activate();
            }
            else
            {
                c?.BeginInvoke(new Action(() => X11.Focus(h)));
            }
        }

        public static void CloseWindow(IntPtr h) => Host.Say("FormWork.CloseWindow: " + h);

        public static void MinimizeWindows() => Host.Say("FormWork.MinimizeWindows: minimize windows");

        public static void RestoreMinimizedWindows() => Host.Say("FormWork.RestoreMinimizedWindows: restore minimized windows");

        public static void HideVisibleWindows(IntPtr except) => Host.Say("FormWork.HideVisibleWindows: hide windows but " + except);

        public static void RestoreHiddenWindows() => Host.Say("FormWork.RestoreHiddenWindows: restore hidden windows");

        public static void HideDesktopIcons() => Host.Say("FormWork.HideDesktopIcons: hide desktop icons");

        public static void ShowDesktopIcons() => Host.Say("FormWork.ShowDesktopIcons: show desktop icons");
    }
}
