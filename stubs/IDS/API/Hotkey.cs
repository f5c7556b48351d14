// Stand-in for the maker's IDS library, written from this program's calls: system-wide hotkeys,
// grabbed on the X display's root window.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace IDS.API
{
    public class Hotkey
    {
        const UInt32 ShiftMask = 1, LockMask = 2, ControlMask = 4, AltMask = 8, NumLockMask = 16, WinMask = 64;
        static readonly UInt32[] LockVariants = { 0, LockMask, NumLockMask, LockMask | NumLockMask };
        static readonly List<Hotkey> Grabbed = new List<Hotkey>();
        static readonly X11.ErrorHandler OnError = (d, e) =>
        {
            GrabFailed = true;
            return 0;
        };
        static Boolean GrabFailed;
        static Timer Pump;
        static IntPtr Event;

        public Hotkey(Int32 id)
        {
            ID = id;
        }

        public Int32 ID;
        public Keys KeyCode;
        public Boolean Ctrl, Shift, Alt, Win;

        public Boolean Registered { get; private set; }

        public Boolean GotKeys => KeyCode != Keys.None;

        public event EventHandler HotkeyPressed;

        Int32 GrabbedCode;

        UInt32 Modifiers => (Ctrl ? ControlMask : 0) | (Shift ? ShiftMask : 0) | (Alt ? AltMask : 0) | (Win ? WinMask : 0);

        /// <summary>
        /// Takes the combination on the whole display; false where there is no display, the key
        /// has no code on it, or another hotkey or program holds the combination.
        /// </summary>
        public Boolean Register()
        {
            Unregister();
            Int32 code = X11.Keycode(KeyCode);
            if (code == 0 || Grabbed.Exists(h => h.GrabbedCode == code && h.Modifiers == Modifiers))
            {
                return false;
            }
            IntPtr d = X11.Display, root = X11.XDefaultRootWindow(d);
            GrabFailed = false;
            IntPtr previous = X11.XSetErrorHandler(OnError);
            foreach (UInt32 v in LockVariants)
            {
                X11.XGrabKey(d, code, Modifiers | v, root, false, 1, 1);
            }
            X11.XSync(d, false);
            X11.XRestoreErrorHandler(previous);
            if (GrabFailed)
            {
                Ungrab(code);
                return false;
            }
            GrabbedCode = code;
            Grabbed.Add(this);
            StartPump();
            return Registered = true;
        }

        public void Unregister()
        {
            if (Registered)
            {
                Ungrab(GrabbedCode);
                Grabbed.Remove(this);
                Registered = false;
            }
        }

        void Ungrab(Int32 code)
        {
            IntPtr d = X11.Display;
            foreach (UInt32 v in LockVariants)
            {
                X11.XUngrabKey(d, code, Modifiers | v, X11.XDefaultRootWindow(d));
            }
            X11.XSync(d, false);
        }

        /// <summary>
        /// Reads the display's key events on the window's thread and raises the hotkey pressed.
        /// </summary>
        static void StartPump()
        {
            if (Pump != null)
            {
                return;
            }
            Event = Marshal.AllocHGlobal(256);
            Pump = new Timer { Interval = 30 };
            Pump.Tick += (s, e) =>
            {
                IntPtr d = X11.Display;
                while (X11.XPending(d) > 0)
                {
                    X11.XNextEvent(d, Event);
                    // XKeyEvent: type, serial, send_event, display, window, root, subwindow, time,
                    // x, y, x_root, y_root, state, keycode.
                    if (Marshal.ReadInt32(Event) == 2)
                    {
                        Int32 p = IntPtr.Size;
                        UInt32 state = (UInt32)Marshal.ReadInt32(Event, 8 * p + 16) & (ShiftMask | ControlMask | AltMask | WinMask);
                        Int32 code = Marshal.ReadInt32(Event, 8 * p + 20);
                        Grabbed.Find(h => h.GrabbedCode == code && h.Modifiers == state)?.HotkeyPressed?.Invoke(null, EventArgs.Empty);
                    }
                }
            };
            Pump.Start();
        }
    }
}
