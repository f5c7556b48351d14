// Stand-in for the maker's IDS library, written from this program's calls: the X display that
// stands in for the Windows desktop here (libX11 and libXss).
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IDS.API
{
    internal static class X11
    {
        const String Lib = "libX11.so.6", Xss = "libXss.so.1";

        internal delegate Int32 ErrorHandler(IntPtr display, IntPtr error);

        [DllImport(Lib)] static extern IntPtr XOpenDisplay(IntPtr name);
        [DllImport(Lib)] internal static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport(Lib)] static extern Byte XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport(Lib)] internal static extern Int32 XGrabKey(IntPtr display, Int32 keycode, UInt32 modifiers, IntPtr window, Boolean ownerEvents, Int32 pointerMode, Int32 keyboardMode);
        [DllImport(Lib)] internal static extern Int32 XUngrabKey(IntPtr display, Int32 keycode, UInt32 modifiers, IntPtr window);
        [DllImport(Lib)] internal static extern Int32 XSync(IntPtr display, Boolean discard);
        [DllImport(Lib)] internal static extern Int32 XPending(IntPtr display);
        [DllImport(Lib)] internal static extern Int32 XNextEvent(IntPtr display, IntPtr xevent);
        [DllImport(Lib)] internal static extern IntPtr XSetErrorHandler(ErrorHandler handler);
        [DllImport(Lib, EntryPoint = "XSetErrorHandler")] internal static extern IntPtr XRestoreErrorHandler(IntPtr handler);
        [DllImport(Lib)] static extern Int32 XQueryKeymap(IntPtr display, Byte[] keys);
        [DllImport(Lib)] static extern Int32 XSetInputFocus(IntPtr display, IntPtr window, Int32 revertTo, IntPtr time);
        [DllImport(Xss)] static extern IntPtr XScreenSaverAllocInfo();
        [DllImport(Xss)] static extern Int32 XScreenSaverQueryInfo(IntPtr display, IntPtr drawable, IntPtr info);

        static IntPtr Disp;
        static Boolean Tried;
        static IntPtr SaverInfo;

        /// <summary>
        /// This program's own connection to the display, or zero where there is none.
        /// </summary>
        internal static IntPtr Display
        {
            get
            {
                if (!Tried)
                {
                    Tried = true;
                    try
                    {
                        Disp = XOpenDisplay(IntPtr.Zero);
                    }
                    catch (Exception)
                    {
                        Disp = IntPtr.Zero;
                    }
                }
                return Disp;
            }
        }

        /// <summary>
        /// The display's idle time in milliseconds (the X screen saver extension).
        /// </summary>
        internal static Int32 IdleTime
        {
            get
            {
                try
                {
                    if (Display == IntPtr.Zero)
                    {
                        return 0;
                    }
                    if (SaverInfo == IntPtr.Zero)
                    {
                        SaverInfo = XScreenSaverAllocInfo();
                    }
                    if (XScreenSaverQueryInfo(Display, XDefaultRootWindow(Display), SaverInfo) == 0)
                    {
                        return 0;
                    }
                    // XScreenSaverInfo: window, state, kind, til_or_since, idle (unsigned long).
                    Int64 idle = IntPtr.Size == 8 ? Marshal.ReadInt64(SaverInfo, 24) : (UInt32)Marshal.ReadInt32(SaverInfo, 16);
                    return (Int32)Math.Min(idle, Int32.MaxValue);
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Gives the keyboard to a window of this program.
        /// </summary>
        internal static void Focus(IntPtr window)
        {
            if (Display != IntPtr.Zero)
            {
                XSetInputFocus(Display, window, 2, IntPtr.Zero);
                XSync(Display, false);
            }
        }

        internal static Int32 Keycode(Keys key)
        {
            Int64 sym = Keysym(key);
            return sym == 0 || Display == IntPtr.Zero ? 0 : XKeysymToKeycode(Display, new IntPtr(sym));
        }

        internal static Boolean IsDown(Keys key)
        {
            Int32 code = Keycode(key);
            if (code == 0)
            {
                return false;
            }
            Byte[] map = new Byte[32];
            XQueryKeymap(Display, map);
            return (map[code / 8] & (1 << (code % 8))) != 0;
        }

        /// <summary>
        /// The X keysym of a Windows Forms key, or 0 where it has none.
        /// </summary>
        static Int64 Keysym(Keys key)
        {
            if (key >= Keys.A && key <= Keys.Z)
            {
                return 'a' + (key - Keys.A);
            }
            if (key >= Keys.D0 && key <= Keys.D9)
            {
                return '0' + (key - Keys.D0);
            }
            if (key >= Keys.F1 && key <= Keys.F24)
            {
                return 0xFFBE + (key - Keys.F1);
            }
            if (key >= Keys.NumPad0 && key <= Keys.NumPad9)
            {
                return 0xFFB0 + (key - Keys.NumPad0);
            }
            switch (key)
            {
                case Keys.Space: return 0x20;
                case Keys.Tab: return 0xFF09;
                case Keys.Return: return 0xFF0D;
                case Keys.Escape: return 0xFF1B;
                case Keys.Back: return 0xFF08;
                case Keys.Delete: return 0xFFFF;
                case Keys.Insert: return 0xFF63;
                case Keys.Home: return 0xFF50;
                case Keys.Left: return 0xFF51;
                case Keys.Up: return 0xFF52;
                case Keys.Right: return 0xFF53;
                case Keys.Down: return 0xFF54;
                case Keys.Prior: return 0xFF55;
                case Keys.Next: return 0xFF56;
                case Keys.End: return 0xFF57;
                case Keys.Select: return 0xFF60;
                case Keys.Snapshot: return 0xFF61;
                case Keys.Execute: return 0xFF62;
                case Keys.Pause: return 0xFF13;
                case Keys.LWin: return 0xFFEB;
                case Keys.RWin: return 0xFFEC;
                case Keys.LControlKey: return 0xFFE3;
                case Keys.RControlKey: return 0xFFE4;
                case Keys.OemMinus: return '-';
                case Keys.Oemplus: return '=';
                case Keys.Oemcomma: return ',';
                case Keys.OemPeriod: return '.';
                case Keys.OemQuestion: return '/';
                case Keys.OemSemicolon: return ';';
                case Keys.OemOpenBrackets: return '[';
                case Keys.OemCloseBrackets: return ']';
                case Keys.OemQuotes: return '\'';
                case Keys.OemPipe: return '\\';
                case Keys.Oemtilde: return '`';
                case Keys.VolumeMute: return 0x1008FF12;
                case Keys.VolumeDown: return 0x1008FF11;
                case Keys.VolumeUp: return 0x1008FF13;
                case Keys.MediaPlayPause: return 0x1008FF14;
                case Keys.MediaStop: return 0x1008FF15;
                case Keys.MediaPreviousTrack: return 0x1008FF16;
                case Keys.MediaNextTrack: return 0x1008FF17;
                case Keys.LaunchMail: return 0x1008FF19;
                case Keys.SelectMedia: return 0x1008FF32;
                case Keys.LaunchApplication1: return 0x1008FF33;
                case Keys.LaunchApplication2: return 0x1008FF1D;
                default: return 0;
            }
        }
    }
}
