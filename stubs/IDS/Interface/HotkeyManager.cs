// Stand-in for the maker's IDS library, written from this program's calls: the program's named
// hotkeys, kept in a Hotkeys file of their own in the data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using IDS.API;
using IDS.IO;
using IDS.Translate;

namespace IDS.Interface
{
    public class HotkeyManager
    {
        readonly String[] Names;
        readonly Int32[] RetriggerMs;
        readonly DateTime[] LastFired;
        EventHandler[] Handlers = Array.Empty<EventHandler>();
        Int32 Setup = -1;

        public readonly Hotkey[] Hotkeys;

        public Int32 Count => Hotkeys.Length;

        static String HotkeysFile => Sett.File("Hotkeys.dat");

        /// <summary>
        /// Hotkeys of these names, read from the Hotkeys file (by name) and registered.
        /// </summary>
        public HotkeyManager(Boolean silent, String[] names)
        {
            Names = names;
            Hotkeys = new Hotkey[names.Length];
            RetriggerMs = new Int32[names.Length];
            LastFired = new DateTime[names.Length];
            for (Int32 i = 0; i < names.Length; i++)
            {
                Int32 index = i;
                Hotkeys[i] = new Hotkey(i);
                Hotkeys[i].HotkeyPressed += (s, e) => Fire(index);
            }
            Read(true, silent);
        }

        void Fire(Int32 i)
        {
            if ((DateTime.Now - LastFired[i]).TotalMilliseconds >= RetriggerMs[i] && i < Handlers.Length)
            {
                LastFired[i] = DateTime.Now;
                Handlers[i]?.Invoke(Hotkeys[i], EventArgs.Empty);
            }
        }

        /// <summary>
        /// The handlers, in the order of the names.
        /// </summary>
        public void AddEvents(EventHandler[] handlers) => Handlers = handlers;

        /// <summary>
        /// The hotkey fires again only when ms have passed since it last fired.
        /// </summary>
        public void CanRetriggerAfter(Int32 index, Int32 ms) => RetriggerMs[index] = ms;

        public Boolean Read(Boolean register) => Read(register, true);

        Boolean Read(Boolean register, Boolean silent)
        {
            UnregisterHotkeys();
            using (BinaryReader br = Try.BR(HotkeysFile, out Int32 code, 0, silent))
            {
                if (code == 0)
                {
                    for (Int32 n = br.ReadInt32(); n > 0; n--)
                    {
                        String name = br.ReadString();
                        Byte mods = br.ReadByte();
                        Keys key = (Keys)br.ReadInt32();
                        Int32 i = Array.IndexOf(Names, name);
                        if (i > -1)
                        {
                            Hotkey h = Hotkeys[i];
                            h.Ctrl = (mods & 1) != 0;
                            h.Shift = (mods & 2) != 0;
                            h.Alt = (mods & 4) != 0;
                            h.Win = (mods & 8) != 0;
                            h.KeyCode = key;
                        }
                    }
                }
                if (register)
                {
                    foreach (Hotkey h in Hotkeys)
                    {
                        if (h.GotKeys)
                        {
                            h.Register();
                        }
                    }
                }
                return Try.FileHasData(code);
            }
        }

        public Boolean Write()
        {
            using (BinaryWriter bw = Data.BW)
            {
                return Try.Write(bw, () =>
                {
                    bw.Write(Count);
                    for (Int32 i = 0; i < Count; i++)
                    {
                        Hotkey h = Hotkeys[i];
                        bw.Write(Names[i]);
                        bw.Write((Byte)((h.Ctrl ? 1 : 0) | (h.Shift ? 2 : 0) | (h.Alt ? 4 : 0) | (h.Win ? 8 : 0)));
                        bw.Write((Int32)h.KeyCode);
                    }
                }, HotkeysFile, 0, true, 4, null, EncryptionType.none, null, false);
            }
        }

        /// <summary>
        /// The keys, as "Ctrl + Alt + L"; with inUse, a combination that could not be registered
        /// says so.
        /// </summary>
        public String Status(Int32 i, Boolean inUse)
        {
            Hotkey h = Hotkeys[i];
            if (!h.GotKeys)
            {
                return Trans.Get("Not set");
            }
            String keys = (h.Ctrl ? "Ctrl + " : Str.Empty) + (h.Shift ? "Shift + " : Str.Empty) + (h.Alt ? "Alt + " : Str.Empty) + (h.Win ? "Win + " : Str.Empty) + h.KeyCode;
            return inUse && !h.Registered ? keys + " (" + Trans.Get("in use") + ")" : keys;
        }

        public String StartSetup(Int32 i)
        {
            Setup = i;
            return Trans.Get("Press Ctrl, Shift or Alt and a key");
        }

        public String EndSetup(Int32 i)
        {
            Setup = -1;
            return Status(i, true);
        }

        public Boolean SettingUp(out Int32 i)
        {
            i = Setup;
            return Setup > -1;
        }

        /// <summary>
        /// Sets the keys of hotkey i, registers it and saves the hotkeys.
        /// </summary>
        public Boolean Register(Int32 i, Boolean ctrl, Boolean shift, Boolean alt, Boolean win, Keys key)
        {
            Hotkey h = Hotkeys[i];
            h.Unregister();
            h.Ctrl = ctrl;
            h.Shift = shift;
            h.Alt = alt;
            h.Win = win;
            h.KeyCode = key;
            Boolean registered = h.Register();
            Write();
            return registered;
        }

        public void Reset(Int32 i)
        {
            Hotkey h = Hotkeys[i];
            h.Unregister();
            h.Ctrl = h.Shift = h.Alt = h.Win = false;
            h.KeyCode = Keys.None;
            Write();
        }

        public void UnregisterHotkeys()
        {
            foreach (Hotkey h in Hotkeys)
            {
                h.Unregister();
            }
        }
    }
}
