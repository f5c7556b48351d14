/*
 * Keeps the app's options as public fields and saves them in three places: a versioned binary
 * settings file (Write/Read), a two-line text file for idle dimming (ReadDimOnIdle), and a text
 * file of windows to close (ReadWindowsToClose/WriteWindowsToClose). Read understands version 1
 * and the older version 0 layout. Version 0 skips old password data and may carry trailing hotkey
 * data, which is migrated into Program.HK before both files are rewritten. The window list shares
 * Program.WindowsToCloseChanged with its writer, which only saves after an entry has registered a
 * change. LockOnUse is computed from OnUse and also decides whether OnUse is saved.
 */
using IDS;
using IDS.Interface;
using IDS.IO;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace ScreenBlur
{
    /// <summary>
    /// Write stores this as a byte with Convert.ToByte and Read casts it back, so reordering
    /// members changes what saved files mean.
    /// </summary>
    internal enum LockAction
    {
        hideNothing,
        minimizeWindows,
        hideWindows,
        closeFileExplorer
    }

    internal enum LockReason
    {
        demand,
        idle,
        resume,
        login,
        restart,
        use,
        preview
    }

    /// <summary>
    /// Stored by ordinal like LockAction, so member order must stay fixed for existing settings
    /// files.
    /// </summary>
    internal enum QuickAction
    {
        doNothing,
        openQuickMenu,
        lockScreen,
        desktopBlackout,
        monitorOff,
        sleepMode,
        disableLockWhenIdle,
        openSettings
    }

    internal enum SwipeType
    {
        anywhere,
        edgeOnly,
        justEndOnEdge,
        justStartOnEdge
    }

    internal sealed class Settings : IDisposable
    {
        #region fields
        public bool ProtectSet;
        public bool AskPassToQuit;
        public bool UnlockOnSwipe;
        public bool TemporaryPasswords;
        public bool LockOnLogin;
        public bool LockOnIdle;
        public bool LockOnMovie;
        public bool LockOnResume;
        public bool UnlockOnResume;
        public byte LockOnIdleAfter = 5;
        /// <summary>
        /// Seven per-slot values; LockOnUse is true when any is nonzero, and they are only saved
        /// while LockOnUse is true.
        /// </summary>
        public byte[] OnUse = new byte[7];
        /// <summary>
        /// Filled only by ReadDimOnIdle in seconds, clamped to 10..600, or 30 when that file is
        /// empty; not part of the binary settings file.
        /// </summary>
        public int DimOnIdleAfter;
        public int DimOnIdlePercent = 30;
        /// <summary>
        /// The swipe fields and DimOnIdlePercent are not written or read by Write and Read.
        /// </summary>
        public int UnlockOnSwipeLength = 100;
        public int UnlockOnSwipeTopEdge = 100;
        public int UnlockOnSwipeBottomEdge = 100;
        public int UnlockOnSwipeLeftEdge = 100;
        public int UnlockOnSwipeRightEdge = 100;
        public SwipeType UnlockOnSwipeType;
        public LockAction WhileLocked;
        public QuickAction IconLeftClick = QuickAction.openQuickMenu;
        public byte FrontLayout;
        public byte BackLayout;
        public byte Opacity = 84;
        public bool HideIcon;
        public bool DisableLockOnUse;
        public bool MuteSound;
        public bool TurnMonitorOff;
        public bool SleepOnIdle;
        public string SelectedFrontIm = "Bee Nice.png";
        public string SelectedBackIm = "_Honeycomb 5.png";
        public Color BackColor = Color.DarkOrange;
        public Color FrontColor = Color.Black;
        /// <summary>
        /// Each inner list holds a process name at index 0 followed by window titles; a list with
        /// only the name covers the whole process.
        /// </summary>
        public List<List<string>> WindowsToClose = new List<List<string>>();
        public UsersManager Users = new UsersManager();
        #endregion
        /// <summary>
        /// Writes all the settings.
        /// </summary>
        public bool Write( bool checkWindowsToClose = false )
        {
            // Entries already in the file are merged into the list first and mark it changed, so
            // writing the list back keeps them.
            if ( checkWindowsToClose && WindowsToClose != null )
                if ( ReadWindowsToClose( true ) )
                    WriteWindowsToClose();

            // The field order below must match Read's version 1 branch byte for byte.
            using ( var bw = Data.BW )
                return Try.Write( bw, () =>
                {
                    bw.Write( FrontLayout );
                    bw.Write( BackLayout );
                    bw.Write( SelectedFrontIm );
                    bw.Write( SelectedBackIm );
                    bw.Write( FrontColor.ToArgb() );
                    bw.Write( BackColor.ToArgb() );
                    bw.Write( Opacity );
                    bw.Write( Convert.ToByte( IconLeftClick ) );
                    bw.Write( LockOnIdleAfter );
                    bw.Write( Convert.ToByte( WhileLocked ) );

                    #region bits
                    // Packs these 16 flags into 2 bytes; Read unpacks them with BitArray, so list
                    // position i becomes bits[i]. Position 11 holds the computed LockOnUse, which
                    // tells Read whether the OnUse bytes follow.
                    bw.Write( Data.ToBytes( 2, new bool[]
                    {
                        LockOnLogin,
                        LockOnResume,
                        LockOnIdle,
                        LockOnMovie,
                        TurnMonitorOff,
                        SleepOnIdle,
                        MuteSound,
                        HideIcon,
                        ProtectSet,
                        AskPassToQuit,
                        Program.Log.Enabled,
                        LockOnUse,
                        UnlockOnResume,
                        DisableLockOnUse,
                        UnlockOnSwipe,
                        TemporaryPasswords

                    } ) );
                    #endregion

                    // If DisableLockOnUse is set while Sett.Licensed is false, LockOnUse is false,
                    // so bit 11 is cleared and the OnUse bytes are not saved even when some are
                    // nonzero.
                    if ( LockOnUse )
                        for ( byte i = 0; i < 7; i++ )
                            bw.Write( OnUse[ i ] );

                }, Program.SettingsFile, true, 1 );
        }

        /// <summary>
        /// Reads all the settings; returns whether the file had data.
        /// </summary>
        internal bool Read()
        {
            int version;
            // The version reported by Try.BR picks the layout; any other value skips both branches
            // and leaves every field as it was.
            using ( BinaryReader br = Try.BR( Program.SettingsFile, out version, 1, Program.Silent ) )

                if ( version == 1 )
                {
                    FrontLayout = br.ReadByte();
                    BackLayout = br.ReadByte();
                    SelectedFrontIm = br.ReadString();
                    SelectedBackIm = br.ReadString();
                    FrontColor = Color.FromArgb( br.ReadInt32() );
                    BackColor = Color.FromArgb( br.ReadInt32() );
                    Opacity = br.ReadByte();
                    IconLeftClick = (QuickAction)br.ReadByte();
                    LockOnIdleAfter = br.ReadByte();
                    WhileLocked = (LockAction)br.ReadByte();
                    // BitArray takes the least significant bit of each byte first: byte 0 gives
                    // bits 0..7 and byte 1 gives bits 8..15.
                    BitArray bits = new BitArray( br.ReadBytes( 2 ) );
                    LockOnLogin = bits[ 0 ];
                    LockOnResume = bits[ 1 ];
                    LockOnIdle = bits[ 2 ];
                    LockOnMovie = bits[ 3 ];
                    TurnMonitorOff = bits[ 4 ];
                    SleepOnIdle = bits[ 5 ];
                    MuteSound = bits[ 6 ];
                    HideIcon = bits[ 7 ];
                    ProtectSet = bits[ 8 ];
                    AskPassToQuit = bits[ 9 ];
                    Program.Log.Enabled = bits[ 10 ];
                    // The OnUse bytes sit in the stream right after the two flag bytes, so they
                    // are read here; bits 12..15 come from the array already read and do not move
                    // the stream.
                    if ( bits[ 11 ] )
                        for ( byte i = 0; i < 7; i++ )
                            OnUse[ i ] = br.ReadByte();
                    UnlockOnResume = bits[ 12 ];
                    DisableLockOnUse = bits[ 13 ];
                    UnlockOnSwipe = bits[ 14 ];
                    TemporaryPasswords = bits[ 15 ];
                }

                else if ( version == 0 ) // Older file format (backwards compatibility).
                {
                    // Same layout as version 1 up to IconLeftClick, then 12 bytes of old data,
                    // then the lock fields and the flags.
                    FrontLayout = br.ReadByte();
                    BackLayout = br.ReadByte();
                    SelectedFrontIm = br.ReadString();
                    SelectedBackIm = br.ReadString();
                    FrontColor = Color.FromArgb( br.ReadInt32() );
                    BackColor = Color.FromArgb( br.ReadInt32() );
                    Opacity = br.ReadByte();
                    IconLeftClick = (QuickAction)br.ReadByte();

                    // [Skipped] Old start password.
                    br.ReadInt32();
                    br.ReadInt32();
                    br.ReadUInt16();
                    br.ReadUInt16();

                    // After the 4+4+2+2 skipped bytes the stream lines up with version 1 again.
                    LockOnIdleAfter = br.ReadByte();
                    WhileLocked = (LockAction)br.ReadByte();
                    BitArray bits = new BitArray( br.ReadBytes( 2 ) );
                    LockOnLogin = bits[ 0 ];
                    LockOnResume = bits[ 1 ];
                    LockOnIdle = bits[ 2 ];
                    LockOnMovie = bits[ 3 ];
                    TurnMonitorOff = bits[ 4 ];
                    SleepOnIdle = bits[ 5 ];
                    MuteSound = bits[ 6 ];
                    HideIcon = bits[ 7 ];
                    ProtectSet = bits[ 8 ];
                    AskPassToQuit = bits[ 9 ];
                    Program.Log.Enabled = bits[ 10 ];
                    if ( bits[ 11 ] )
                        for ( byte i = 0; i < 7; i++ )
                            OnUse[ i ] = br.ReadByte();
                    // Version 0 defines only 13 flags, so DisableLockOnUse, UnlockOnSwipe and
                    // TemporaryPasswords keep their current values.
                    UnlockOnResume = bits[ 12 ];

                    if ( Data.NotEOS( br ) ) // If hotkeys were included in the older file, migrate them and rewrite the settings.
                    {
                        // These eight names fix the order in which the stored hotkey entries are
                        // matched.
                        Program.HK = new HotkeyManager( true, new string[] { "Quick", "Lock", "Black", "Monitor", "Sleep", "Wait", "Set", "Exp" } );

                        // A length byte gives the size of the bit block. For each hotkey, one bit
                        // says whether it is set; a set hotkey uses four more bits (Ctrl, Shift,
                        // Alt, Win) and one key-code byte read after the bit block. Example: a set
                        // first hotkey with Ctrl+Alt uses bits 1,1,0,1,0, so the next hotkey
                        // starts at j = 5.
                        var hotkeyBits = new BitArray( br.ReadBytes( br.ReadByte() ) );
                        for ( int i = 0, j = 0; i < Program.HK.Count; i++ )
                            if ( hotkeyBits[ j++ ] ) // HotkeySet
                            {
                                Program.HK.Hotkeys[ i ].Ctrl = hotkeyBits[ j++ ];
                                Program.HK.Hotkeys[ i ].Shift = hotkeyBits[ j++ ];
                                Program.HK.Hotkeys[ i ].Alt = hotkeyBits[ j++ ];
                                Program.HK.Hotkeys[ i ].Win = hotkeyBits[ j++ ];
                                Program.HK.Hotkeys[ i ].KeyCode = (Keys)br.ReadByte();
                            }
                        // The settings are rewritten only when the migrated hotkeys were saved.
                        if ( Program.HK.Write() )
                            Write();
                    }
                }

            return Try.FileHasData( version );
        }

        /// <summary>
        /// The first line is the idle delay in seconds and the optional second line is the dim
        /// percent.
        /// </summary>
        internal void ReadDimOnIdle()
        {
            using ( var sr = Try.StreamReader( Program.DimOnIdleFile, out bool ok, Program.Silent ) )
            {
                // When the file cannot be opened, both values keep their current settings.
                if ( !ok )
                    return;
                if ( Data.IsEmpty( sr ) )
                {
                    DimOnIdleAfter = 30;
                    return;
                }

                // Example: "5" becomes 10 and "900" becomes 600; a line that does not parse leaves
                // DimOnIdleAfter unchanged.
                if ( int.TryParse( sr.ReadLine(), out int seconds ) )
                    if ( seconds < 10 )
                        DimOnIdleAfter = 10;
                    else if ( seconds > 600 )
                        DimOnIdleAfter = 600;
                    else
                        DimOnIdleAfter = seconds;

                // Example: "15" becomes 20 and "150" becomes 100.
                if ( !sr.EndOfStream && int.TryParse( sr.ReadLine(), out int percent ) )
                    if ( percent < 20 )
                        DimOnIdlePercent = 20;
                    else if ( percent > 100 )
                        DimOnIdlePercent = 100;
                    else
                        DimOnIdlePercent = percent;
            }
        }

        /// <summary>
        /// Computed rather than stored: true when any of the seven OnUse bytes is nonzero, but
        /// forced false when DisableLockOnUse is set and Sett.Licensed is false.
        /// </summary>
        internal bool LockOnUse
        {
            get
            {
                if ( DisableLockOnUse && !Sett.Licensed )
                    return false;
                for ( int i = 0; i < 7; i++ )
                    if ( OnUse[ i ] > 0 )
                        return true;
                return false;
            }
        }

        internal void AddWindowToClose( string processName, string windowTitle, bool registerChange )
        {
            // A value of -1 or less means no entry exists yet for this process.
            int pIndex = Program.GetWindowListProcessIndex( processName );
            if ( pIndex > -1 )
            {
                // Titles are not added to a name-only entry, so it keeps covering the whole
                // process, and an empty title is not added to an entry with titles. The duplicate
                // check starts at index 1 so the process name is not compared as a title.
                if ( windowTitle != Str.Empty && WindowsToClose[ pIndex ].Count > 1 && !Program.ListContains( WindowsToClose[ pIndex ], windowTitle, 1 ) )
                {
                    WindowsToClose[ pIndex ].Add( windowTitle );
                    if ( registerChange )
                        Program.WindowsToCloseChanged = true;
                }
            }
            else
            {
                // A new entry is the process name alone, or the name and the first title.
                List<string> list = new List<string>() { processName };
                if ( windowTitle != Str.Empty )
                    list.Add( windowTitle );
                WindowsToClose.Add( list );
                if ( registerChange )
                    Program.WindowsToCloseChanged = true;
            }
        }

        /// <summary>
        /// Returns true when the file is missing or empty or was parsed; returns false after an
        /// exception or when Data.HasData finds nothing.
        /// </summary>
        internal bool ReadWindowsToClose( bool registerChanges, bool silent = false )
        {
            try
            {
                if (
                    !File.Exists( Program.CloseWindowsFile ) ||
                    new FileInfo( Program.CloseWindowsFile ).Length == 0L )
                    return true;

                using ( var sr = Try.StreamReader( Program.CloseWindowsFile, silent ) )
                    if ( Data.HasData( sr ) )
                    {
                        var list = new List<string>();
                        // Groups are separated by blank lines: the first line is the process and
                        // the rest are titles. Example: "a.exe", "Doc", "", "b.exe" gives a.exe
                        // with title Doc and a name-only b.exe.
                        while ( !sr.EndOfStream )
                        {
                            string readLine = sr.ReadLine().Trim();
                            // Consecutive blank lines reach write with an empty list, where n is 0
                            // and nothing is added.
                            if ( readLine == Str.Empty )
                                write();
                            else
                                list.Add( readLine );
                        }
                        // Flushes the last group when the file does not end with a blank line.
                        if ( list.Count > 0 )
                            write();
                        return true;

                        void write()
                        {
                            // For a group with titles, the first call creates the entry with the
                            // name and first title, so later calls see Count > 1 and add their
                            // titles.
                            int n = list.Count;
                            if ( n > 1 )
                                for ( int j = 1; j < n; j++ )
                                    AddWindowToClose( list[ 0 ], list[ j ], registerChanges );
                            else if ( n == 1 )
                                AddWindowToClose( list[ 0 ], Str.Empty, registerChanges );

                            list = new List<string>();
                        }
                    }
            }
            catch ( Exception ex )
            {
                // The exception is reported and the method falls through to return false.
                UI.Say( silent, ex, true, null );
            }
            return false;
        }

        public void WriteWindowsToClose()
        {
            // Nothing is written when the list is empty or no change has been registered.
            if ( WindowsToClose.Count > 0 && Program.WindowsToCloseChanged )
                using ( var sw = Data.SW )
                {
                    // Writes each group's lines with one blank line between groups and none after
                    // the last, which is the layout ReadWindowsToClose parses.
                    for ( int i = 0, n = WindowsToClose.Count; ; )
                    {
                        foreach ( var process in WindowsToClose[ i ] )
                            sw.WriteLine( process );
                        if ( ++i < n )
                            sw.WriteLine();
                        else
                            break;
                    }

                    // The changed flag is cleared only after a successful write, so a failed save
                    // is tried again on the next call.
                    if ( Try.WriteSW( sw, Program.CloseWindowsFile, false, false ) )
                        Program.WindowsToCloseChanged = false;
                }
        }

        #region niche
        /// <summary>
        /// Disposing the settings unregisters the global hotkeys held by Program.HK.
        /// </summary>
        public void Dispose() =>
            Program.HK.UnregisterHotkeys();
        #endregion
    }
}
