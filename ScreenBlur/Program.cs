/*
 * Runs a tray-resident screen locker that blurs, blacks out or dims the screen and can lock after
 * idle time, on login, on resume or after a daily use limit. Main passes its callbacks to
 * Sett.Run. run resolves every file path, builds the timers, quick menu and global hotkeys, reads
 * the settings and enters a formless message loop. After that, timer ticks, system power and
 * session events, IPC file messages, tray clicks and hotkeys all act on the shared static state
 * (Set, Lock, Log and the Boolean flags). A one-shot start timer makes the first lock decision and
 * only then enables the settings button. Two files carry state across restarts: the lock file
 * holds a pending unlock time or an Explorer-closed marker, and the use file holds today's count
 * of five-minute use slots.
 */
using IDS;
using IDS.API;
using IDS.Graph;
using IDS.Interface;
using IDS.IO;
using IDS.Threads;
using IDS.Translate;
using Microsoft.Win32;
using ScreenBlur.Properties;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using static IDS.Str;

namespace ScreenBlur
{
    /// <summary>
    /// All state lives in static fields shared by the tick, click, hotkey and system event
    /// handlers. Most handlers first check Lock.Locked, FileExplorerClosed or PassDialogsShowing,
    /// so these flags decide which actions are allowed at a given moment.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// These are filled in by run before anything else reads them. Directory values are joined
        /// straight to file names (SoundsPath + "LockSound.wav"), so the code relies on them ending
        /// with a separator.
        /// </summary>
        internal static String LogsPath, FrontImPath, BgImPath, SoundsPath, UsersPath, GuestsPath,
        SettingsFile, UsersFile, GuestsFile, CloseWindowsFile,
        UseFile, AutoUnlockFile, IconFile, DimOnIdleFile, LockSoundFile, UnlockSoundFile, LockFile, NoAutoLockFile;

        internal static HotkeyManager HK;
        /// <summary>
        /// These instances are created when the type is first used, before Main runs, so run can
        /// read users and settings into Set right away.
        /// </summary>
        internal static Settings Set = new Settings();
        internal static Locker Lock = new Locker();
        internal static Logger Log = new Logger();

        /// <summary>
        /// These are the cached lock screen images, owned here. GetFrontIm and GetBackIm dispose
        /// the old bitmap before storing a new one, and clear the field to null after a failed
        /// load.
        /// </summary>
        internal static Bitmap FrontIm = null, BackIm = null;

        internal static Timer TimerOnIdle, TimerSleep, TimerOnResume, TimerOnStart, TimerOnLogin, TimerCloseWindows;
        internal static MenuX MenuQuick;

        /// <summary>
        /// Holds the last full-screen capture taken by MovieRuns. The next call compares against it
        /// to tell a changing picture (a playing movie) from a still full-screen window.
        /// </summary>
        static Bitmap ScreenBitmap;
        /// <summary>
        /// Created once in run and then only shown or hidden. Its visibility also decides whether
        /// the dim form may appear and whether a display change resizes it.
        /// </summary>
        static FormBlack BlackForm;
        static ToolStripMenuItem btnLock, btnBlack, btnMonitor, btnSleep, btnSet, btnQuit;
        /// <summary>
        /// While LockOnIdleEnabled is false, TimerOnIdle_Tick turns idle locking back on through
        /// SwitchLockOnIdle once Time.Now passes this moment.
        /// </summary>
        internal static DateTime LockOnIdleEnableWhen;

        internal static readonly int MaxPassLen = 100;

        internal static String[] Args;
        /// <summary>
        /// These properties read the saved command line. For example, "Lock image.png" gives
        /// GotLockArgs, and also GotLockIm when that .png file exists. "LockOnce" also counts as
        /// lock arguments, while "Switch" or "Unlock" give GotSwitchArgs.
        /// </summary>
        internal static Boolean GotArgs => Args != null && Args.Length > 0;
        internal static Boolean GotLockArgs => GotArgs && (Args[0].Equals("Lock", Case) || Args[0].Equals("LockOnce", Case));
        internal static Boolean GotLockIm => GotLockArgs && Args.Length > 1 && Args[1].EndsWith(".png", Case) && Files.Is(Args[1]);
        internal static Boolean GotSwitchArgs => GotArgs && (Args[0].Equals("Switch", Case) || Args[0].Equals("Unlock", Case));

        /// <summary>
        /// PassDialogsShowing is true while the startup feature prompts ask for the admin password.
        /// During that time ShowSettings does nothing and Quit skips its own password prompt.
        /// </summary>
        internal static Boolean WindowsToCloseChanged = false, AutoSizeFormSet = true, PassDialogsShowing = false;
        internal static Boolean DimmedOnDemand = false, FileExplorerClosed = false, LockOnIdleEnabled = true, UserLocked = false,
        Resumed = false;

        internal static Boolean GotSettings = false, GotLockFile = false;

        internal static Boolean SwapPageKeys = false;

        /// <summary>
        /// Compared as a suffix of process module paths, so only the explorer.exe inside the
        /// Windows folder counts as File Explorer.
        /// </summary>
        static readonly String ExplorerPath = VS + DS + "Windows" + DS + "explorer.exe";
        static readonly TimeSpan FiveMinutes = TimeSpan.FromMinutes(5);
        /// <summary>
        /// UseTime counts the lock-on-use slots used today. ScreenCount stores the monitor count
        /// taken when the session was locked. OnLogin starts as Sett.StartedOnLogin and is cleared
        /// once the login lock decision is made.
        /// </summary>
        static Int32 UseTime = 0, ScreenCount = 1;
        static Boolean OnLogin = false;

        internal static Color DarkestColor = Color.FromArgb(32, 32, 32), TextRed = Color.FromArgb(255, 70, 70), LightDarkColor = Color.FromArgb(64, 64, 64),
        DarkGreenColor = Color.FromArgb(40, 78, 78);
        /// <summary>
        /// True only when an admin password exists and the start was asked to lock: either by lock
        /// arguments, or on login with lock on login, lock on use or a leftover lock file. run
        /// passes it as the silent flag to settings reads, image loads, the hotkey manager and
        /// messages.
        /// </summary>
        internal static Boolean Silent => Set.Users.GotAdminPass && (GotLockArgs || OnLogin && (Set.LockOnLogin || Set.LockOnUse || GotLockFile));

        [STAThread]
        static void Main(String[] args)
        {
            // These names are handed to Sett.DeleteFromNewUsers before Args is stored or Sett.Run
            // is called, so this happens ahead of any data read.
            Sett.DeleteFromNewUsers(new String[]
            {
                "Logs", @"\Users", @"\Guests", @"\CloseWindows.txt", @"\Users.dat", @"\Guests.dat", @"\DaysToKeepLogs.txt", @"\DisableNewUsers.txt",
                @"\DisableNewGuests.txt"
            });

            // Stored before Sett.Run because run, otherInstanceRuns, ipc and TimerOnStart_Tick all
            // read the arguments through the Got* properties.
            Args = args;

            // Passes the tray icon and the callbacks: run builds the app, otherInstanceRuns
            // forwards arguments to a running instance, removeEvents and cleanUp tear down, and
            // trial handles an expired trial.
            Sett.Run(Resources.lock64, run, otherInstanceRuns, removeEvents, cleanUp, trial);
        }

        static void run()
        {
            // Captured first because Silent depends on OnLogin, and Silent is evaluated by the
            // reads further down in this method.
            OnLogin = Sett.StartedOnLogin;

            SettingsFile = Sett.File(Sett.AppID + ".dat", true, false);
            UsersFile = Sett.File("Users.dat");
            GuestsFile = Sett.File("Guests.dat");
            CloseWindowsFile = Sett.File("CloseWindows.txt", false);

            LogsPath = Sett.DataDir("Logs", true);
            FrontImPath = Sett.DataDir("Front Images", false);
            BgImPath = Sett.DataDir("Background Images", false);
            SoundsPath = Sett.DataDir("Sounds", false);
            UsersPath = Sett.Dir("Users");
            GuestsPath = Sett.Dir("Guests");

            LockSoundFile = SoundsPath + "LockSound.wav";
            UnlockSoundFile = SoundsPath + "UnlockSound.wav";

            // Taken once at start. It records whether the previous session left a lock file, which
            // decides the delayed tray start below and the restart or use lock in
            // TimerOnStart_Tick.
            GotLockFile = Files.Is(LockFile = Sett.File("Locked.dat", false));
            NoAutoLockFile = Sett.File("NoAutoLock.txt", false);
            UseFile = Sett.File("Use.dat", false);
            AutoUnlockFile = Sett.File("AutoUnlock.txt", false);
            IconFile = Sett.DataPath + "NotificationIcon.ico";
            DimOnIdleFile = Sett.File("DimOnIdle.txt", false);

            // The swap is switched on only by the presence of this text file. The Page Up and Page
            // Down hotkeys are registered near the end of run.
            SwapPageKeys = Files.Is(Sett.File("SwapPageKeysForArrowKeys.txt", false));

            // Must exist before any tray click, because the monitor-off action uses its handle and
            // SwitchBlackout shows or hides it.
            BlackForm = new FormBlack();

            Time.Init();

            // Polls every 6 seconds for idle locking, dimming, use counting and temporary password
            // expiry.
            TimerOnIdle = new Timer() { Interval = 6000 };
            TimerOnIdle.Tick += TimerOnIdle_Tick;

            // Checks every 11 seconds whether to put the computer back to sleep.
            TimerSleep = new Timer() { Interval = 11000 };
            TimerSleep.Tick += TimerSleep_Tick;

            // One-shot timer that, 500 ms after a resume, applies lock-on-resume or
            // unlock-on-resume.
            TimerOnResume = new Timer() { Interval = 500 };
            TimerOnResume.Tick += TimerOnResume_Tick;

            // One-shot timer that fires 100 ms after the message loop starts and makes the startup
            // lock decision.
            TimerOnStart = new Timer() { Interval = 100 };
            TimerOnStart.Tick += TimerOnStart_Tick;

            // Delays the tray icon and the other timers by 5 seconds when the login start is
            // deferred.
            TimerOnLogin = new Timer() { Interval = 5000 };
            TimerOnLogin.Tick += TimerOnLogin_Tick;

            // While File Explorer is closed, checks the foreground window each second and closes
            // it when it is listed.
            TimerCloseWindows = new Timer() { Interval = 1000 };
            TimerCloseWindows.Tick += TimerCloseWindows_Tick;

            // Users and guests are read before Set.Read. GotSettings keeps whether the settings
            // file was read, and TimerOnStart_Tick opens the settings form when it is false.
            Set.Users.Read();
            Set.Users.ReadGuests();
            GotSettings = Set.Read();
            Set.ReadDimOnIdle();
            Set.ReadWindowsToClose(false, Silent);

            // Without a license, these values override whatever the settings file held: no
            // settings protection, no quit password, and a fixed opacity of 84.
            if (!Sett.Licensed)
            {
                Set.ProtectSet = false;
                Set.AskPassToQuit = false;
                Set.Opacity = 84;
            }

            // Hands over the extract, ipc and upSet callbacks together with the Silent flag.
            Sett.Set(Resources.ResourceManager, Silent, extract, ipc, upSet, true);

            btnLock = new ToolStripMenuItem();
            btnBlack = new ToolStripMenuItem();
            btnMonitor = new ToolStripMenuItem();
            btnSleep = new ToolStripMenuItem();
            // Stays disabled until TimerOnStart_Tick has made the first lock decision, so settings
            // can't be opened from the menu before that.
            btnSet = new ToolStripMenuItem() { Enabled = false };
            btnQuit = new ToolStripMenuItem();
            btnLock.Click += btnLock_Click;
            btnBlack.Click += btnBlack_Click;
            btnMonitor.Click += btnMonitor_Click;
            btnSleep.Click += btnSleep_Click;
            btnSet.Click += btnSet_Click;
            btnQuit.Click += btnQuit_Click;

            // The item order matches the digit prefixes set in upMenuQuick and the keys handled in
            // MenuQuick_KeyPress: 1 to 4, then 9, then 0.
            MenuX.InitSlim(ref MenuQuick, null, upMenuQuick, new ToolStripMenuItem[] { btnLock, btnBlack, btnMonitor, btnSleep, null, btnSet, null, btnQuit });
            MenuQuick.KeyPress += MenuQuick_KeyPress;

            // SystemEvents events are static, so removeEvents must detach these same four
            // handlers.
            SystemEvents.DisplaySettingsChanged += SystemEvents_DisplaySettingsChanged;
            SystemEvents.PowerModeChanged += SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch += SystemEvents_SessionSwitch;
            SystemEvents.SessionEnding += SystemEvents_SessionEnding;

            Log.ApplicationStart();
            // The images are loaded now so the first lock, which may come from TimerOnStart_Tick,
            // already has them. Errors stay silent when Silent is true.
            GetFrontIm(true, Silent);
            GetBackIm(true, Silent);

            // The names and the handler array below are matched by index: Quick to HK_Quick, Set
            // to btnSet_Click and so on up to Exp to HK_Exp. Indexes 0 and 1 are also what
            // MainHotkeysNotRegistered checks, so the order must not change.
            HK = new HotkeyManager(Silent,
            new String[] { "Quick", "Set", "Lock", "Black", "Monitor", "Sleep", "Wait", "Exp" });

            // Index 7 is the Exp hotkey, whose handler closes or restarts File Explorer.
            HK.CanRetriggerAfter(7, 2000);

            HK.AddEvents(new EventHandler[]
            {
                HK_Quick, btnSet_Click, btnLock_Click, btnBlack_Click, btnMonitor_Click, btnSleep_Click, HK_Wait, HK_Exp
            });

            UI.NIcon.MouseClick += NIcon_MouseClick;

            // Takes the deferred path on a login start that must lock (lock on login or a leftover
            // lock file) when either of these holds: the app is not a Store app and is unlicensed
            // or lacks the "noDelay" license argument, or it is a Store app without settings
            // protection. In that case the tray icon stays empty and TimerOnLogin starts
            // everything 5 seconds later.
            if ((!Sett.IsStoreApp && (!Sett.Licensed || !Sett.LicenseArgs.Contains("noDelay")) ||
            Sett.IsStoreApp && !Set.ProtectSet) && OnLogin && (Set.LockOnLogin || GotLockFile))
            {
                UI.SetNIcon(null);

                TimerOnLogin.Enabled = true;
            }
            else
            {
                // In the normal path the icon is shown and the start, idle and sleep timers begin
                // right away.
                UpTrayIcon();

                TimerOnIdle.Enabled = TimerOnStart.Enabled = TimerSleep.Enabled = true;
            }

            if (SwapPageKeys)
            {
                // The keys are registered with no modifier, so they are taken globally. Their
                // handlers turn a plain press into an arrow key.
                Hotkey hkPageUp = new Hotkey(0) { KeyCode = Keys.Prior };
                Hotkey hkPageDown = new Hotkey(0) { KeyCode = Keys.Next };
                hkPageUp.HotkeyPressed += pageUp_Pressed;
                hkPageDown.HotkeyPressed += pageDown_Pressed;

                // If either registration fails, only a message is shown and the app keeps running.
                if (!hkPageUp.Register() || !hkPageDown.Register())
                {
                    UI.Say(Silent, "Can't swap Page Up/Down keys for Arrow keys." + NL + "Hotkeys are in use.", false, true);
                }
            }

            // The loop has no main form. It ends only through Application.Exit in Quit or through
            // whatever Sett.Run does.
            Application.Run();
        }

        static void removeEvents()
        {
            SystemEvents.DisplaySettingsChanged -= SystemEvents_DisplaySettingsChanged;
            SystemEvents.PowerModeChanged -= SystemEvents_PowerModeChanged;
            SystemEvents.SessionSwitch -= SystemEvents_SessionSwitch;
            SystemEvents.SessionEnding -= SystemEvents_SessionEnding;
        }

        /// <summary>
        /// Runs the same closing steps that Quit performs before Application.Exit.
        /// </summary>
        static void cleanUp()
        {
            Log.ApplicationExit();
            Set.Dispose();
            Try.DisposeLockedFiles();
        }

        static void trial()
        {
            // The warning appears only when extra users or guests exist. The protection is then
            // turned off and the tray icon is refreshed.
            if (Set.Users.GotUsersOrGuests)
            {
                UI.Say("Trial license has expired." + NL + "The additional user passwords will been disabled" + NL + "next time the application is started.", false, false);
            }

            Set.ProtectSet = false;
            UpTrayIcon();
        }

        /// <summary>
        /// Forwards this process's arguments over IPC. Lock arguments send "Lock", with the image
        /// path when GotLockIm holds. Switch or Unlock send their name, with the second argument if
        /// one is given. Any other start just announces that the app runs.
        /// </summary>
        static void otherInstanceRuns()
        {
            if (GotLockArgs)
            {
                if (GotLockIm)
                {
                    IPC.SendText("Lock", Args[1], false);
                }
                else
                {
                    IPC.Send("Lock", false);
                }
            }
            else if (GotSwitchArgs)
            {
                // Only one or two arguments are handled. With three or more, neither case matches
                // and nothing is sent.
                switch (Args.Length)
                {
                    case 1:
                    IPC.Send(Args[0].Equals("Unlock", Case) ? "Unlock" : "Switch", false);
                    break;

                    case 2:
                    IPC.SendText(Args[0].Equals("Unlock", Case) ? "Unlock" : "Switch", Args[1], false);
                    break;
                }
            }
            else
            {
                IPC.SendAppRuns();
            }
        }

        static void extract()
        {
            // The text "15.30.45.60.90.120" becomes six lines, one value each, because every dot
            // is replaced with a newline.
            Try.WriteTextCon("taskmgr.exe" + NL + "Create New Task", CloseWindowsFile);
            Try.WriteTextCon("15.30.45.60.90.120".Replace(".", NL), AutoUnlockFile);

            // The sounds pass SkipPathType.fileIfExists, so existing sound files are left as they
            // are. The image writes below pass no skip type.
            Try.WriteDataCon(Resources.LockSound, LockSoundFile, SkipPathType.fileIfExists);
            Try.WriteDataCon(Resources.UnlockSound, UnlockSoundFile, SkipPathType.fileIfExists);

            Try.WriteDataCon(Resources.__none, FrontImPath + "__solid color.png");
            Try.WriteDataCon(Resources._AccessDenied, FrontImPath + "Access Denied.png");
            Try.WriteDataCon(Resources._BeeNice, FrontImPath + "Bee Nice.png");

            Try.WriteDataCon(Resources.__none, BgImPath + "__no image.png");
            // The bundled background names start with "_". GetBackIm tints any background whose
            // name starts with "_" using Set.FrontColor.
            Try.WriteDataCon(Resources._Crystallized_1, BgImPath + "_Crystallized 1.png");
            Try.WriteDataCon(Resources._Crystallized_HD, BgImPath + "_Crystallized HD.png");
            Try.WriteDataCon(Resources._Crystallized_UHD, BgImPath + "_Crystallized UHD.png");
            Try.WriteDataCon(Resources._Honeycomb_1, BgImPath + "_Honeycomb 1.png");
            Try.WriteDataCon(Resources._Honeycomb_2, BgImPath + "_Honeycomb 2.png");
            Try.WriteDataCon(Resources._Honeycomb_3, BgImPath + "_Honeycomb 3.png");
            Try.WriteDataCon(Resources._Honeycomb_4, BgImPath + "_Honeycomb 4.png");
            Try.WriteDataCon(Resources._Honeycomb_5, BgImPath + "_Honeycomb 5.png");
            Try.WriteDataCon(Resources._Material_1, BgImPath + "_Material 1.png");
            Try.WriteDataCon(Resources._Material_HD, BgImPath + "_Material HD.png");
            Try.WriteDataCon(Resources._Material_UHD, BgImPath + "_Material UHD.png");
            Try.WriteDataCon(Resources._Rugged_1, BgImPath + "_Rugged 1.png");
            Try.WriteDataCon(Resources._Rugged_HD, BgImPath + "_Rugged HD.png");
            Try.WriteDataCon(Resources._Rugged_UHD, BgImPath + "_Rugged UHD.png");
        }

        #region IPC

        /// <summary>
        /// Reacts to IPC file events. While locked, a licensed app only takes a new front image for
        /// the blur form, or unlocks on "Switch" or "Unlock". While unlocked, a licensed app locks
        /// on "Lock" or "Switch", and any app opens settings on "Start". After that, shared data
        /// changes are reloaded, and temporary password expiry times are reread.
        /// </summary>
        static void ipc(System.Object sender, FileSystemEventArgs e)
        {
            if (Lock.Locked)
            {
                if (Sett.Licensed)
                {
                    if (IPC.Is(e, "Lock", out String frontIm, false, true))
                    {
                        // The message's text is the image path. It is applied to the open blur
                        // form only when the text is not empty.
                        if (frontIm.NotEmpty() && Forms.IsOpen(typeof(FormBlur), out Form f))
                        {
                            (f as FormBlur).SetFrontIm(frontIm);
                        }
                        return;
                    }

                    if (IPC.Are(e, out String callerPID, true, new String[] { "Switch", "Unlock" }))
                    {
                        // Unlock returns true only when a lock was actually removed, so only real
                        // unlocks are logged with the caller's process id.
                        if (Lock.Unlock())
                        {
                            Log.ScreenUnlocked(callerPID);
                        }
                        return;
                    }
                }
            }
            else
            {
                if (Sett.Licensed && IPC.Are(e, out String lockIm, false, new String[] { "Lock", "Switch" }))
                {
                    if (lockIm.NotEmpty())
                    {
                        // Args is replaced so that GotLockIm and Args[1] hand this image to the
                        // lock. GotLockIm still requires a path ending in .png that exists as a
                        // file.
                        Args = new String[] { "Lock", lockIm };
                    }

                    Lock.ShowDelayed(LockReason.demand, false);
                    return;
                }

                if (IPC.Is(e, "Start"))
                {
                    // Opens the settings through a timer, so the form is shown after this event
                    // handler has returned.
                    ShowSettingsDelayed();
                    return;
                }
            }

            if (Sett.MultiUserMode)
            {
                if (IPC.Is(e, @"\Users"))
                {
                    Set.Users.Read();
                }
                else if (IPC.Is(e, @"\Guests"))
                {
                    Set.Users.ReadGuests();
                }
                else if (!Sett.PerUserData)
                {
                    // Used only when data is shared rather than kept per user. A change to the
                    // settings or hotkey file closes the settings form, rereads the file, and
                    // reopens the form only if it had been open.
                    if (IPC.Is(e, DS + Sett.AppID))
                    {
                        if (CloseSettingsForm(out Boolean sf))
                        {
                            Set.Read();

                            if (sf)
                            {
                                Forms.Show(typeof(FormSet), true);
                            }
                        }
                        return;
                    }

                    if (IPC.Is(e, @"\Hotkeys"))
                    {
                        if (CloseSettingsForm(out Boolean fs))
                        {
                            HK.Read(true);

                            if (fs)
                            {
                                Forms.Show(typeof(FormSet), true);
                            }
                        }
                        return;
                    }
                }
            }

            if (Set.TemporaryPasswords)
            {
                // The IPC text names the user whose password changed, and only that user's or
                // guest's disable time is reread.
                if (IPC.Any(e, "Users", out String userPass))
                {
                    Set.Users.ReadUserDisableAt(userPass);
                }
                else if (IPC.Any(e, "Guests", out userPass))
                {
                    Set.Users.ReadGuestDisableAt(userPass);
                }
            }
        }

        /// <summary>
        /// Rereads users and guests every time. The settings and hotkeys are reread only when data
        /// is shared, with the settings form closed for the reload and reopened afterwards if it
        /// was open.
        /// </summary>
        static void upSet()
        {
            if (CloseSettingsForm(out Boolean fs))
            {
                Set.Users.Read();
                Set.Users.ReadGuests();

                if (!Sett.PerUserData)
                {
                    Set.Read();
                    HK.Read(true);
                }

                if (fs)
                {
                    Forms.Show(typeof(FormSet), true);
                }
            }
        }

        #endregion

        #region Tray icon, global hotkeys ----------

        static void upMenuQuick()
        {
            // The leading digit is the key MenuQuick_KeyPress acts on, so these labels and that
            // switch must stay in step.
            btnLock.Text = "1   " + Trans.Get("Lock screen");
            btnBlack.Text = "2   " + Trans.Get("Desktop blackout");
            btnMonitor.Text = "3   " + Trans.Get("Turn off monitor");
            btnSleep.Text = "4   " + Trans.Get("Put computer to sleep");
            btnSet.Text = "9   " + Trans.Get("Settings");
            btnQuit.Text = "0   " + Trans.Get("Quit");
        }

        /// <summary>
        /// A left click does the action chosen in Set.IconLeftClick, and a right click always opens
        /// the quick menu. Here lockScreen uses ShowDelayed and monitor-off passes
        /// BlackForm.Handle, while the menu buttons call Lock.Show and TurnMonitorOff with no
        /// handle.
        /// </summary>
        static void NIcon_MouseClick(System.Object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                switch (Set.IconLeftClick)
                {
                    case QuickAction.openQuickMenu:
                    OpenQuickMenu(true);
                    break;

                    case QuickAction.lockScreen:
                    Lock.ShowDelayed(LockReason.demand, false);
                    break;

                    case QuickAction.desktopBlackout:
                    SwitchBlackout();
                    break;

                    case QuickAction.monitorOff:
                    ScreenWork.TurnMonitorOff(BlackForm.Handle);
                    break;

                    case QuickAction.sleepMode:
                    Log.SystemSleepRequested();
                    OS.Suspend(PowerState.Suspend, true);
                    break;

                    case QuickAction.disableLockWhenIdle:
                    // Passes 1500 as the on-screen display's timer interval; HK_Wait passes 1300
                    // and the idle tick 2000.
                    SwitchLockOnIdle(1500);
                    break;

                    case QuickAction.openSettings:
                    ShowSettings();
                    break;
                }
            }
            else if (e.Button == MouseButtons.Right)
            {
                OpenQuickMenu(true);
            }
        }

        /// <summary>
        /// With Ctrl or a Windows key held, the real page key is sent; otherwise the arrow key is
        /// sent. For example, Page Up alone sends Left, and Ctrl+Page Up sends Page Up.
        /// </summary>
        static Boolean ModifierKeysPressed() => Keyboard.ControlKeysPressed || Keyboard.IsPressed(VKeys.LWIN) || Keyboard.IsPressed(VKeys.RWIN);
        static void pageUp_Pressed(System.Object sender, EventArgs e) => SendKeys.Send(ModifierKeysPressed() ? "{PGUP}" : "{LEFT}");
        static void pageDown_Pressed(System.Object sender, EventArgs e) => SendKeys.Send(ModifierKeysPressed() ? "{PGDN}" : "{RIGHT}");

        #endregion

        /// <summary>
        /// Toggles the blackout. Hiding is refused while the screen is locked. Before the blackout
        /// is shown, an open dim form is closed so the two never show together, and any error from
        /// that close is ignored.
        /// </summary>
        internal static void SwitchBlackout()
        {
            if (BlackForm.Visible)
            {
                if (!Lock.Locked)
                {
                    BlackForm.Hide();
                }
            }
            else
            {
                Form f = Forms.Get(typeof(FormDim));
                if (f != null)
                {
                    try
                    {
                        f.Close();
                    }
                    catch
                    {
                    }
                }
                BlackForm.Show();
            }
        }

        /// <summary>
        /// Does nothing unless lock on idle is set. An open on-screen display is toggled in place;
        /// otherwise a new one is shown with the given timer interval.
        /// </summary>
        internal static void SwitchLockOnIdle(Int32 timerInterval)
        {
            if (Set.LockOnIdle)
            {
                Form f = Forms.Get(typeof(FormOSD));
                if (f != null)
                {
                    try
                    {
                        (f as FormOSD).SwitchLockOnIdle();
                    }
                    catch
                    {
                    }
                }
                else
                {
                    new FormOSD(timerInterval).Show();
                }
            }
        }

        /// <summary>
        /// Digits 0 to 6 close the menu before acting. Digits 7 to 9 leave it open, and of those
        /// only 9 does anything (it opens settings). Key 1 calls Lock.Show directly, not
        /// ShowDelayed.
        /// </summary>
        static void MenuQuick_KeyPress(System.Object sender, KeyPressEventArgs e)
        {
            if (Char.IsNumber(e.KeyChar))
            {
                Int32 key = Int32.Parse(e.KeyChar.ToString());

                if (key < 7)
                {
                    MenuQuick.Close();
                }

                switch (key)
                {
                    case 1:
                    Lock.Show(LockReason.demand, false);
                    break;

                    case 2:
                    SwitchBlackout();
                    break;

                    case 3:
                    ScreenWork.TurnMonitorOff();
                    break;

                    case 4:
                    Log.SystemSleepRequested();
                    OS.Suspend(PowerState.Suspend, true);
                    break;

                    case 9:
                    ShowSettings();
                    break;

                    case 0:
                    Quit(true);
                    break;
                }
            }
            else if (e.KeyChar == (char)Keys.Escape)
            {
                MenuQuick.Close();
            }
        }

        static void btnLock_Click(System.Object sender, EventArgs e) => Lock.Show(LockReason.demand, false);

        static void btnBlack_Click(System.Object sender, EventArgs e) => SwitchBlackout();

        static void btnMonitor_Click(System.Object sender, EventArgs e) => ScreenWork.TurnMonitorOff();

        static void btnSleep_Click(System.Object sender, EventArgs e)
        {
            Log.SystemSleepRequested();
            OS.Suspend(PowerState.Suspend, true);
        }

        static void btnSet_Click(System.Object sender, EventArgs e) => ShowSettings();

        static void btnQuit_Click(System.Object sender, EventArgs e) => Quit(true);

        /// <summary>
        /// The quick hotkey is ignored while locked. It opens the menu at the corner of the primary
        /// screen, not at the mouse.
        /// </summary>
        static void HK_Quick(System.Object sender, EventArgs e)
        {
            if (!Lock.Locked)
            {
                OpenQuickMenu(false);
            }
        }

        static void HK_Wait(System.Object sender, EventArgs e)
        {
            // Ignored while locked or while Explorer is closed. In those states only a password
            // prompt or the Exp hotkey may act.
            if (!Lock.Locked && !FileExplorerClosed)
            {
                SwitchLockOnIdle(1300);
            }
        }

        /// <summary>
        /// The Exp hotkey has three jobs. When Explorer is closed, it restarts Explorer after the
        /// user password and removes the lock marker. When the settings form is open, it adds the
        /// foreground window to the close list and closes it. Otherwise it closes Explorer.
        /// </summary>
        static void HK_Exp(System.Object sender, EventArgs e)
        {
            if (!Lock.Locked)
            {
                Form fs;
                if (FileExplorerClosed)
                {
                    if (Set.Users.AskUserPass(Trans.Get("To start File Explorer, your password is required"), Log.FileExplorerStarted))
                    {
                        StartFileExplorer();
                        Files.Delete(LockFile);
                    }
                }
                else if ((fs = Forms.Get(typeof(FormSet))) != null)
                {
                    try
                    {
                        IntPtr h = FormWork.ForeWindow;
                        // The settings form itself is never added. Windows with an empty title are
                        // skipped, because the close list matches by title.
                        if (fs.Handle != h)
                        {
                            using (Process p = Process.GetProcessById(Env.GetProcessIdFromWindowHandle(h)))
                            {
                                String title = FormWork.GetWindowTitle(h);
                                if (title != Empty)
                                {
                                    Set.AddWindowToClose(Path.GetFileName(p.MainModule.FileName), title, true);
                                    FormWork.CloseWindow(h);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex.Message, true, true);
                    }
                }
                else
                {
                    // Once Explorer is closed, an empty lock file is written so a restart knows
                    // it was closed and shows a restart lock.
                    CloseFileExplorer();
                    if (FileExplorerClosed)
                    {
                        WriteLockFile(DateTime.MinValue);
                    }
                }
            }
        }

        /// <summary>
        /// A display change while locked turns on the blur form's update timer. An open blackout,
        /// or a dim form when dimming is set, is stretched over SystemInformation.VirtualScreen,
        /// which spans all monitors.
        /// </summary>
        static void SystemEvents_DisplaySettingsChanged(System.Object sender, EventArgs e)
        {
            try
            {
                if (Lock.Locked)
                {
                    Form f = Forms.Get(typeof(FormBlur));
                    if (f != null)
                    {
                        (f as FormBlur).timerUpdate.Enabled = true;
                    }
                }

                if (BlackForm.Visible)
                {
                    BlackForm.Bounds = SystemInformation.VirtualScreen;
                }
                else if (Set.DimOnIdleAfter > 0)
                {
                    Form f = Forms.Get(typeof(FormDim));
                    if (f != null)
                    {
                        f.Bounds = SystemInformation.VirtualScreen;
                    }
                }
            }
            catch (Exception ex)
            {
                UI.Say(ex.Message, true, false);
            }
        }

        static void SystemEvents_PowerModeChanged(System.Object sender, PowerModeChangedEventArgs e)
        {
            switch (e.Mode)
            {
                // On resume, a locked app turns on the blur form's update timer, and an unlocked
                // one calls Time.Init instead. The window-close timer restarts if Explorer is
                // closed.
                case PowerModes.Resume:
                Log.SystemResumed();

                if (Lock.Locked)
                {
                    try
                    {
                        Form f = Forms.Get(typeof(FormBlur));
                        if (f != null)
                        {
                            (f as FormBlur).timerUpdate.Enabled = true;
                        }
                    }
                    catch
                    {
                    }
                }
                else
                {
                    Time.Init();
                }

                if (FileExplorerClosed)
                {
                    TimerCloseWindows.Enabled = true;
                }

                // Resumed tells TimerSleep_Tick that a resume happened. TimerOnResume fires once
                // 500 ms later to apply lock or unlock on resume.
                TimerSleep.Enabled = TimerOnIdle.Enabled =
                TimerOnResume.Enabled = Resumed = true;
                break;

                case PowerModes.Suspend:
                try
                {
                    Form f = Forms.Get(typeof(FormBlur));
                    if (f != null)
                    {
                        (f as FormBlur).timerCont.Enabled = false;
                    }
                }
                catch
                {
                }
                // Before sleep, the blur form's timerCont and these three timers stop, so no tick
                // runs across the suspend.
                TimerSleep.Enabled = TimerOnIdle.Enabled = TimerCloseWindows.Enabled = false;

                Log.SystemSleep();
                break;
            }
        }

        static void SystemEvents_SessionSwitch(System.Object sender, SessionSwitchEventArgs e)
        {
            switch (e.Reason)
            {
                case SessionSwitchReason.SessionLock:
                UserLocked = true;

                // The monitor count is saved when the session locks, so the unlock case can detect
                // monitors that were added or removed meanwhile.
                ScreenCount = UI.ScreenCount;

                Log.UserLocked();
                break;

                case SessionSwitchReason.SessionUnlock:
                UserLocked = false;

                Log.UserUnlocked();

                if (ScreenCount != UI.ScreenCount)
                {
                    // Posts a display change when the monitor count differs, so the handlers above
                    // resize the blur, blackout or dim forms.
                    ScreenWork.PostDisplayChanged();
                }
                break;

                case SessionSwitchReason.RemoteDisconnect:

                // A remote disconnect removes this app's lock, and the disconnect is logged only
                // when a lock was removed.
                if (Lock.Unlock())
                {
                    Log.ScreenUnlockedOnUserDisconnect();
                }
                break;
            }
        }

        static void SystemEvents_SessionEnding(System.Object sender, SessionEndingEventArgs e)
        {
            // Only logoff and shutdown are logged. Cancel is false when the handler returns, so
            // the session end goes ahead.
            e.Cancel = true;
            switch (e.Reason)
            {
                case SessionEndReasons.Logoff:
                Log.UserLogOff();
                break;

                case SessionEndReasons.SystemShutdown:
                Log.SystemShutDown();
                break;
            }
            e.Cancel = false;
        }

        static void TimerCloseWindows_Tick(System.Object sender, EventArgs e)
        {
            IntPtr h = FormWork.ForeWindow;
            // The shell window is left alone. Any other foreground window goes to CloseWindow,
            // which decides whether to close it.
            if (h != FormWork.GetShellWindow())
            {
                CloseWindow(h);
            }
        }

        static void TimerOnLogin_Tick(System.Object sender, EventArgs e)
        {
            // Disables itself so the deferred start runs only once.
            TimerOnLogin.Enabled = false;

            UpTrayIcon();

            TimerOnIdle.Enabled = TimerOnStart.Enabled = TimerSleep.Enabled = true;
        }

        static void TimerOnStart_Tick(System.Object sender, EventArgs e)
        {
            // One-shot. onLogin keeps the original login state, because OnLogin is cleared below
            // and the settings check at the end needs the original value.
            TimerOnStart.Enabled = false;

            Boolean onLogin = OnLogin;

            // The no-auto-lock marker, which Quit writes when quitting during the login delay,
            // skips every automatic lock once and is deleted here.
            if (Files.Is(NoAutoLockFile))
            {
                Files.Delete(NoAutoLockFile);
            }
            else if (OnLogin)
            {
                OnLogin = false;
                if (GotLockFile)
                {
                    using (BinaryReader br = Try.BR(LockFile, out Int32 version))
                    {
                        // Version 0 means the lock file holds an unlock time, so the lock gets
                        // the time still left; a lock file with no data, which is written when
                        // Explorer is closed, shows a restart lock instead.
                        if (version == 0)
                        {
                            Lock.Show(LockReason.use, DateTime.FromBinary(br.ReadInt64()) - Time.Now);
                        }
                        else
                        {
                            Lock.Show(LockReason.restart);
                        }
                    }
                }
                else if (Set.LockOnLogin)
                {
                    Lock.Show(LockReason.login);
                }
                else
                {
                    ReadUse();
                }
            }
            else if (GotLockArgs)
            {
                // LockOnce passes true to the lock; plain Lock passes false.
                Lock.Show(LockReason.demand, Str.Equal(Args[0], "LockOnce", false));
            }
            else
            {
                ReadUse();
            }
            // These three calls may each ask for the admin password, so they run after the lock
            // decision.
            SetUnlockOnSwipe();
            SetTempPass();
            DisableLockOnUse();

            btnSet.Enabled = true;

            // The settings form opens when no settings were read, for example on the first run,
            // even on a login start. It also opens on a plain start with no arguments when the
            // settings are not protected.
            if (!GotSettings || !onLogin && !GotArgs && !Set.ProtectSet)
            {
                ShowSettings();
            }
        }

        static void TimerOnResume_Tick(System.Object sender, EventArgs e)
        {
            TimerOnResume.Enabled = false;

            // Lock on resume is skipped when lock on use is set. Unlock on resume is checked only
            // when lock on resume is off.
            if (Set.LockOnResume)
            {
                if (!Set.LockOnUse)
                {
                    Lock.Show(LockReason.resume);
                }
            }
            else if (Set.UnlockOnResume)
            {
                Lock.Unlock();
            }
        }

        static void TimerOnIdle_Tick(System.Object sender, EventArgs e)
        {
            // Every check in this tick is skipped while the screen is locked.
            if (!Lock.Locked)
            {
                Int32 idleMilliseconds = Env.IdleTime;
                // After more than 65535 ms of idle time (about 65 seconds), a protected settings
                // form is closed.
                if (idleMilliseconds > UInt16.MaxValue && Set.ProtectSet)
                {
                    Forms.Close(typeof(FormSet));
                }

                if (Set.LockOnUse)
                {
                    // A day change resets the use count. Otherwise, each time
                    // Time.Wait(FiveMinutes) returns true, one slot is counted against today's
                    // limit in Set.OnUse.
                    if (Time.DayChanged)
                    {
                        ResetWait(true);
                    }
                    else if (Set.OnUse[Time.DayOfWeek] > 0 && Time.Wait(FiveMinutes))
                    {
                        // While under the limit, the use file stores the day of year (Int16) and
                        // the count (Byte), so a restart on the same day goes on counting. For
                        // example, with a limit of 24 the tick that raises the count to 24 locks
                        // instead.
                        if (++UseTime < Set.OnUse[Time.DayOfWeek])
                        {
                            using (BinaryWriter bw = Data.BW)
                            {
                                Try.Write(bw, () =>
                                {
                                    bw.Write((Int16)Time.DayOfYear);
                                    bw.Write((Byte)UseTime);
                                }, UseFile, 0, true, 4, null, EncryptionType.self, null);
                            }
                        }
                        else
                        {
                            Try.DeleteLockedFile(UseFile);

                            // The lock lasts until the next midnight: at 22:30 it is 1 hour 30
                            // minutes. The return skips the idle, dim and temporary password
                            // checks for this tick.
                            DateTime n = DateTime.Now;
                            Lock.ShowDelayed(LockReason.use, n.Date.AddDays(1) - n);
                            return;
                        }
                    }
                }

                if (Set.LockOnIdle || Set.DimOnIdleAfter > 0)
                {
                    if (LockOnIdleEnabled)
                    {
                        // LockOnIdleAfter is in minutes and DimOnIdleAfter in seconds: 5 minutes
                        // is 300000 ms, a dim value of 30 is 30000 ms. Dimming alone never locks.
                        if (Set.LockOnIdle && idleMilliseconds > Set.LockOnIdleAfter * 60 * 1000 && (Set.LockOnMovie || !MovieRuns()))
                        {
                            Lock.Show(LockReason.idle);
                        }
                    }
                    else if (Time.Now > LockOnIdleEnableWhen)
                    {
                        if (Set.LockOnMovie || !MovieRuns())
                        {
                            SwitchLockOnIdle(2000);
                        }
                    }

                    // Dimming needs DimOnIdleAfter seconds of idle time, no visible blackout, and
                    // no dim form already open.
                    if (Set.DimOnIdleAfter > 0 && idleMilliseconds > Set.DimOnIdleAfter * 1000 && !BlackForm.Visible && !Forms.IsOpen(typeof(FormDim)))
                    {
                        new FormDim().Show();
                    }
                }

                if (Set.TemporaryPasswords)
                {
                    Set.Users.CheckDisableAt();
                }
            }
        }

        /// <summary>
        /// After a resume, activity under 32767 ms or the DisableAutoSleep.txt file clears Resumed,
        /// and no sleep follows. Once idle time passes 65535 ms, the computer sleeps when a resume
        /// is still pending (even without SleepOnIdle) or when SleepOnIdle is set and the app or
        /// session is locked. Between 32767 and 65535 ms, a pending resume is kept and nothing
        /// happens.
        /// </summary>
        static void TimerSleep_Tick(System.Object sender, EventArgs e)
        {
            Int32 ms = Env.IdleTime;
            if (Resumed)
            {
                if (ms < Int16.MaxValue || Files.Is(Sett.File("DisableAutoSleep.txt", false)))
                {
                    Resumed = false;
                    return;
                }
            }

            if (ms > UInt16.MaxValue ? Resumed || Set.SleepOnIdle && (Lock.Locked || UserLocked) : false)
            {
                Resumed = false;
                Log.SystemSleepRequestedOnIdle();
                OS.Suspend(PowerState.Suspend, true);
            }
        }

        /// <summary>
        /// With a license, the feature is on only while TemporaryPasswords.txt exists. Turning it
        /// on requires the admin password, and a refused prompt deletes the file so it is not asked
        /// again. Without a license, the setting is left unchanged.
        /// </summary>
        static void SetTempPass()
        {
            PassDialogsShowing = true;

            if (Sett.Licensed)
            {
                if (Files.Is(Sett.File("TemporaryPasswords.txt", false)))
                {
                    if (!Set.TemporaryPasswords)
                    {
                        if (Set.Users.AskAdminPass(Trans.Get("To enable the Temporary User Passwords, your password is required")))
                        {
                            Set.TemporaryPasswords = true;
                            // The value is set to true first so that Set.Write saves it. It then
                            // stays true only if the write succeeded.
                            if (Set.TemporaryPasswords = Set.Write(false))
                            {
                                UI.Say(Trans.Get("Temporary User Passwords feature, is now enabled"), false, true);
                            }
                        }
                        else
                        {
                            Files.Delete(Sett.File("TemporaryPasswords.txt", false));
                        }

                        // These run whether or not the password was given, each time the file
                        // exists and the feature was off.
                        Set.Users.WriteUsersDisableAt(null);
                        Set.Users.WriteGuestsDisableAt(null);
                    }
                }
                else
                {
                    Set.TemporaryPasswords = false;
                }
            }

            PassDialogsShowing = false;
        }

        /// <summary>
        /// Works like SetTempPass but needs no license. While enabled, the file's first line sets
        /// the swipe length (50 to 2000), the second the swipe type, and the third four edge values
        /// of 0 to 1000 in top, bottom, left, right order. Missing or unparsable lines leave the
        /// current values unchanged.
        /// </summary>
        static void SetUnlockOnSwipe()
        {
            PassDialogsShowing = true;

            if (Files.Is(Sett.File("UnlockOnSwipe.txt", false)))
            {
                if (!Set.UnlockOnSwipe)
                {
                    if (Set.Users.AskAdminPass(Trans.Get("To enable the Unlock on swipe feature, your password is required")))
                    {
                        Set.UnlockOnSwipe = true;
                        if (Set.UnlockOnSwipe = Set.Write(false))
                        {
                            UI.Say(Trans.Get("Unlock on swipe feature is now enabled"), false, true);
                        }
                    }
                    else
                    {
                        Files.Delete(Sett.File("UnlockOnSwipe.txt", false));
                    }
                }

                if (Set.UnlockOnSwipe)
                {
                    using (StreamReader sr = Try.StreamReader(Sett.File("UnlockOnSwipe.txt", false)))
                    {
                        if (Data.HasData(sr))
                        {
                            if (Int32.TryParse(sr.ReadLine(), out Int32 parsedResult))
                            {
                                // Clamped to 50 to 2000: "30" becomes 50 and "2500" becomes 2000.
                                if (parsedResult < 50)
                                {
                                    Set.UnlockOnSwipeLength = 50;
                                }
                                else if (parsedResult > 2000)
                                {
                                    Set.UnlockOnSwipeLength = 2000;
                                }
                                else
                                {
                                    Set.UnlockOnSwipeLength = parsedResult;
                                }
                            }

                            if (!sr.EndOfStream && Int32.TryParse(sr.ReadLine(), out parsedResult))
                            {
                                // Only 1, 2 and 3 are taken as a swipe type. Any other number, for
                                // example 5, sets anywhere.
                                if (parsedResult == 1 || parsedResult == 2 || parsedResult == 3)
                                {
                                    Set.UnlockOnSwipeType = (SwipeType)parsedResult;
                                }
                                else
                                {
                                    Set.UnlockOnSwipeType = SwipeType.anywhere;
                                }
                            }

                            if (!sr.EndOfStream)
                            {
                                String[] edges = Str.Split(sr.ReadLine(), Array.Empty<String>());
                                // The edges are used only when the line splits into exactly four
                                // parts; each part is clamped by ClampEdge.
                                if (edges.Length == 4)
                                {
                                    if (Int32.TryParse(edges[0], out parsedResult))
                                    {
                                        ClampEdge(ref Set.UnlockOnSwipeTopEdge, parsedResult);
                                    }

                                    if (Int32.TryParse(edges[1], out parsedResult))
                                    {
                                        ClampEdge(ref Set.UnlockOnSwipeBottomEdge, parsedResult);
                                    }

                                    if (Int32.TryParse(edges[2], out parsedResult))
                                    {
                                        ClampEdge(ref Set.UnlockOnSwipeLeftEdge, parsedResult);
                                    }

                                    if (Int32.TryParse(edges[3], out parsedResult))
                                    {
                                        ClampEdge(ref Set.UnlockOnSwipeRightEdge, parsedResult);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                Set.UnlockOnSwipe = false;
            }

            PassDialogsShowing = false;
        }

        static void DisableLockOnUse()
        {
            PassDialogsShowing = true;

            // With a license the flag is always cleared. Without one, the DisableLockOnUse.txt
            // file together with the admin password sets it, and a refused prompt deletes the
            // file.
            if (Sett.Licensed)
            {
                Set.DisableLockOnUse = false;
            }
            else if (!Set.DisableLockOnUse && Files.Is(Sett.File("DisableLockOnUse.txt", false)))
            {
                if (Set.Users.AskAdminPass(Trans.Get("To disable the Lock on use feature, your password is required")))
                {
                    Set.DisableLockOnUse = true;
                    if (Set.DisableLockOnUse = Set.Write(false))
                    {
                        UI.Say(Trans.Get("Lock on use feature is now disabled."), false, true);
                    }
                }
                else
                {
                    Files.Delete(Sett.File("DisableLockOnUse.txt", false));
                }
            }

            PassDialogsShowing = false;
        }

        internal static Bitmap GetFrontIm(Boolean update, Boolean silent = false)
        {
            try
            {
                // This parses as (FrontIm == null || update) ? selection not empty : false. So a
                // reload happens when nothing is cached or an update is asked for, and only when
                // an image is selected. A missing file keeps the old bitmap.
                if (FrontIm == null || update ? Set.SelectedFrontIm.NotEmpty() : false)
                {
                    String path = FrontImPath + Set.SelectedFrontIm;
                    if (File.Exists(path))
                    {
                        // The file is loaded and copied into a new Bitmap inside using, so the
                        // file is released once the copy exists.
                        using (Image i = Image.FromFile(path))
                        {
                            FrontIm?.Dispose();
                            FrontIm = new Bitmap(i);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // After the failure is shown the image is disposed and the field cleared, so
                // neither the shown lock screen nor the callers get a disposed bitmap.
                UI.Say(silent, ex, true);
                FrontIm?.Dispose();
                FrontIm = null;
            }
            return FrontIm;
        }

        internal static Bitmap GetBackIm(Boolean update, Boolean silent = false)
        {
            try
            {
                // Uses the same condition as GetFrontIm. Names starting with "_" are tinted with
                // Set.FrontColor; any other background is used as loaded.
                if (BackIm == null || update ? Set.SelectedBackIm.NotEmpty() : false)
                {
                    String path = BgImPath + Set.SelectedBackIm;
                    if (File.Exists(path))
                    {
                        using (Image i = Image.FromFile(path))
                        {
                            Bitmap b = new Bitmap(i);

                            BackIm?.Dispose();
                            BackIm = Set.SelectedBackIm.StartsWith("_") ? Im.Colorize(b, Set.FrontColor) : b;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                UI.Say(silent, ex, true);
                BackIm?.Dispose();
                BackIm = null;
            }
            return BackIm;
        }

        /// <summary>
        /// Reports a movie only when the foreground window is not the desktop and its client area
        /// is within 2 pixels of its screen's size in both directions. For example, on a 1920×1080
        /// screen a 1919×1080 client counts. Any error counts as no movie.
        /// </summary>
        static Boolean MovieRuns()
        {
            try
            {
                if (FormWork.DesktopWindow != FormWork.ForeWindow)
                {
                    IntPtr h = FormWork.ForeWindow;
                    if (h != IntPtr.Zero)
                    {
                        Screen s = Screen.FromHandle(h);
                        Size cs = FormWork.ForeWindowClientSize;
                        if (cs.Height > s.Bounds.Height - 2 && cs.Width > s.Bounds.Width - 2)
                        {
                            // It counts as a movie only when the screen picture changed since the
                            // last check; the new picture is kept for the next one, and a matching
                            // one is disposed.
                            if (ScreenWork.GetDesktopBitmap(s.Bounds, out Bitmap b) && !ScreenWork.BitmapsMatch(ScreenBitmap, b))
                            {
                                ScreenBitmap?.Dispose();
                                ScreenBitmap = b;
                                return true;
                            }
                            b?.Dispose();
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// The count is restored only from a version 0 file written today. An older day leaves
        /// UseTime as it is, so counting starts from its current value.
        /// </summary>
        static Boolean ReadUse()
        {
            using (BinaryReader br = Try.BR(UseFile, out Int32 version))
            {
                if (version == 0 ? Time.DayOfYear == br.ReadInt16() : false)
                {
                    UseTime = br.ReadByte();
                }
                // The result is Try.FileHasData(version), whatever the day check gave.
                return Try.FileHasData(version);
            }
        }

        internal static void ResetWait(Boolean resetUseTime)
        {
            if (resetUseTime)
            {
                UseTime = 0;
            }
            Time.ResetWait();
        }

        /// <summary>
        /// Indexes 0 and 1 are the Quick and Set hotkeys, matching the name order passed to
        /// HotkeyManager in run.
        /// </summary>
        static Boolean MainHotkeysNotRegistered => !HK.Hotkeys[0].Registered && !HK.Hotkeys[1].Registered;

        /// <summary>
        /// True when the licensed app locks on use, hides its icon, and has keys set for a main
        /// hotkey that failed to register. Settings and quit then demand the admin password even
        /// without ProtectSet or AskPassToQuit.
        /// </summary>
        static Boolean ProtectLockOnUse => Sett.Licensed && Set.LockOnUse && Set.HideIcon && MainHotkeysNotRegistered &&
        (HK.Hotkeys[0].GotKeys || HK.Hotkeys[1].GotKeys);

        internal static void ShowSettings()
        {
            // Opening is refused while locked, while Explorer is closed, or during startup
            // prompts. An existing settings form is activated instead of creating a second one.
            if (!Lock.Locked && !FileExplorerClosed && !PassDialogsShowing && !Forms.Activate(typeof(FormSet), out Form f, true) && f == null)
            {
                if (!Set.ProtectSet && !ProtectLockOnUse || Set.Users.AskAdminPass(Trans.Get("To access the settings, your password is required")))
                {
                    try
                    {
                        // Escape is sent to the foreground window before the form opens, and any
                        // failure of that send is ignored.
                        SendKeys.Send("{ESC}");
                    }
                    catch
                    {
                    }

                    FormSet formSet = new FormSet();
                    formSet.Show();
                    formSet.BringToFront();
                    formSet.Activate();
                }
            }
        }

        internal static void ShowSettingsDelayed()
        {
            // Uses the default timer interval; the tick disables the timer before calling
            // ShowSettings, so it fires once.
            Timer timerSettings = new Timer();

            timerSettings.Tick += (sender, e) =>
            {
                timerSettings.Enabled = false;
                ShowSettings();
            };

            timerSettings.Enabled = true;
        }

        /// <summary>
        /// DateTime.MinValue writes an empty file, the Explorer-closed marker. Any other time is
        /// stored with ToBinary through Try.Write and read back as a version 0 file in
        /// TimerOnStart_Tick. Any exception returns false.
        /// </summary>
        internal static Boolean WriteLockFile(DateTime unlock)
        {
            try
            {
                if (unlock == DateTime.MinValue)
                {
                    using (File.Create(LockFile))
                    {
                        return true;
                    }
                }
                else
                {
                    using (BinaryWriter bw = Data.BW)
                    {
                        return Try.Write(bw, () => bw.Write(unlock.ToBinary()), LockFile, 0, true, 4, null, EncryptionType.self, null, false);
                    }
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Explorer windows are always closed while Explorer is switched off. Other windows close
        /// only when their executable is listed and the list holds just the process name or also
        /// this window's title. For example, a list of only "app.exe" closes all its windows, while
        /// "app.exe" with "Editor" closes only windows titled Editor.
        /// </summary>
        static void CloseWindow(IntPtr h)
        {
            try
            {
                using (Process p = Process.GetProcessById(Env.GetProcessIdFromWindowHandle(h)))
                {
                    String path = p.MainModule.FileName;
                    if (path.EndsWith(ExplorerPath, Case))
                    {
                        FormWork.CloseWindow(h);
                    }
                    else
                    {
                        Int32 processIndex = GetWindowListProcessIndex(Path.GetFileName(path));
                        if (processIndex > -1)
                        {
                            if (Set.WindowsToClose[processIndex].Count == 1 || ListContains(Set.WindowsToClose[processIndex], FormWork.GetWindowTitle(h), 1))
                            {
                                FormWork.CloseWindow(h);
                            }
                        }
                    }
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Each list's element 0 is the executable file name. The index of the first match is
        /// returned, or -1.
        /// </summary>
        internal static Int32 GetWindowListProcessIndex(String processName)
        {
            foreach (List<String> l in Set.WindowsToClose)
            {
                if (l[0].Equals(processName, Case))
                {
                    return Set.WindowsToClose.IndexOf(l);
                }
            }
            return -1;
        }

        /// <summary>
        /// Callers pass startIndex 1, so the process name in element 0 is never taken as a title.
        /// </summary>
        internal static Boolean ListContains(List<String> list, String find, Int32 startIndex)
        {
            for (Int32 i = startIndex, k = list.Count; i < k; i++)
            {
                if (list[i].Equals(find, Case))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only explorer processes whose module path ends with ExplorerPath count. Processes whose
        /// module can't be read are skipped.
        /// </summary>
        static Boolean IsExplorerOn()
        {
            try
            {
                Process[] ps = Process.GetProcessesByName("explorer");
                if (ps.Length > 0)
                {
                    foreach (Process p in ps)
                    {
                        try
                        {
                            if (p.MainModule.FileName.EndsWith(ExplorerPath, Case))
                            {
                                return true;
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
            catch
            {
            }
            return false;
        }

        internal static void CloseFileExplorer()
        {
            // Needs an admin password, because restarting Explorer through the Exp hotkey asks for
            // a password.
            if (Set.Users.GotAdminPass && !FileExplorerClosed && IsExplorerOn())
            {
                Sett.StopUpdateMessage = Trans.Get("Turn on Windows File Explorer");

                try
                {
                    Env.CloseWindowsFileExplorer();
                }
                catch
                {
                }

                // The flag and the close timer are set even if the close call threw.
                TimerCloseWindows.Enabled = FileExplorerClosed = true;

                Log.FileExplorerClosed();
            }
        }

        /// <summary>
        /// Does nothing unless Explorer was closed, so Quit can call it every time. Remaining
        /// explorer processes at ExplorerPath are killed, and after a 500 ms wait a new one is
        /// started.
        /// </summary>
        internal static void StartFileExplorer()
        {
            if (FileExplorerClosed)
            {
                TimerCloseWindows.Enabled = FileExplorerClosed = false;

                try
                {
                    Process[] ps = Process.GetProcessesByName("explorer");
                    if (ps.Length > 0)
                    {
                        foreach (Process p in ps)
                        {
                            try
                            {
                                if (p.MainModule.FileName.EndsWith(ExplorerPath, Case))
                                {
                                    p.Kill();
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                catch
                {
                }

                Th.Wait(500);
                try
                {
                    Process.Start("explorer");
                }
                catch (Exception ex)
                {
                    UI.Say(ex.Message, true, true);
                }

                Sett.StopUpdateMessage = Empty;
            }
        }

        internal static void UpTrayIcon()
        {
            // When licensed, the icon is visible unless it is hidden by the settings, and it is
            // forced visible while neither main hotkey is registered. A custom icon file is used
            // if it loads. In every other case the app icon is set, and an unlicensed app's
            // visibility is left unchanged.
            if (Sett.Licensed)
            {
                if (UI.NIcon.Visible = !Set.HideIcon || MainHotkeysNotRegistered)
                {
                    try
                    {
                        if (File.Exists(IconFile))
                        {
                            UI.SetNIcon(Icon.ExtractAssociatedIcon(IconFile));
                            return;
                        }
                    }
                    catch
                    {
                    }
                }
            }

            UI.SetNIcon(Sett.AppIcon);
        }

        internal static void OpenQuickMenu(Boolean iconClicked)
        {
            // Puts the menu window in the foreground before showing it.
            FormWork.SetForeWindow(MenuQuick.Handle);

            if (iconClicked)
            {
                Point c = Control.MousePosition;
                if (UI.ScreenCount > 1)
                {
                    // On several monitors, the font is scaled by the ratio of the cursor screen's
                    // scaling to the primary screen's. For example, 9 pt with primary 1.0 and
                    // cursor screen 1.5 gives 13.5 pt.
                    Single f = ScreenWork.GetScreenScalingFactor(c);

                    if (f == UI.PrimaryScreenScalingFactor)
                    {
                        MenuQuick.Font = Sett.Font;
                    }
                    else
                    {
                        MenuQuick.Font = new Font(Sett.Font.FontFamily, Sett.Font.SizeInPoints / UI.PrimaryScreenScalingFactor * f, Sett.Font.Style);
                    }
                }

                // The menu's bottom-right corner is placed at the mouse cursor.
                MenuQuick.Show(c.X - MenuQuick.Width, c.Y - MenuQuick.Height);
            }
            else
            {
                Rectangle sb = Screen.PrimaryScreen.Bounds;

                MenuQuick.Font = Sett.Font;
                MenuQuick.Show(sb.Right - IDS.N.AddSplit(MenuQuick.Width), sb.Bottom - IDS.N.AddSplit(MenuQuick.Height));
            }
        }

        internal static void Quit(Boolean askPass)
        {
            Boolean onLogin = TimerOnLogin.Enabled;
            // No password is asked during the login delay, while startup prompts show, when
            // askPass is false, or when neither quit protection applies. Otherwise the admin
            // password is required.
            if (onLogin || PassDialogsShowing || !askPass || (!Set.AskPassToQuit && !ProtectLockOnUse ||
            Set.Users.AskAdminPass(Trans.Get("To quit ScreenBlur, your password is required"))))
            {
                Int32 infiniteLoopPrevention = 0;
                // Open forms are closed one at a time, with events pumped after each, for at most
                // 100 tries. Blur forms close through CloseNow.
                while (Application.OpenForms.Count > 0 && infiniteLoopPrevention++ < 100)
                {
                    Form f = Application.OpenForms[0];
                    if (f.GetType() == typeof(FormBlur))
                    {
                        ((FormBlur)f).CloseNow();
                    }
                    else
                    {
                        f.Close();
                    }
                    Application.DoEvents();
                }

                Log.ApplicationExit();

                // Quitting during the login delay writes the no-auto-lock marker and removes the
                // lock file, so the next start skips automatic locking once.
                if (onLogin)
                {
                    Files.Create(NoAutoLockFile, true);
                    Files.Delete(LockFile, true);
                }

                StartFileExplorer();

                Set.Dispose();
                Try.DisposeLockedFiles();

                Application.Exit();
            }
        }

        /// <summary>
        /// CanSaveSettings is false only while the settings form is closed. The method always
        /// returns true, and found tells whether the form was open.
        /// </summary>
        internal static Boolean CloseSettingsForm(out Boolean found)
        {
            CanSaveSettings = false;
            found = Forms.Close(typeof(FormSet));
            return CanSaveSettings = true;
        }

        internal static Boolean CanSaveSettings = true;

        /// <summary>
        /// Keeps an edge value from 0 to 1000: -5 becomes 0 and 1500 becomes 1000.
        /// </summary>
        internal static void ClampEdge(ref Int32 edge, Int32 value) => edge = value < 0 ? 0 : value > 1000 ? 1000 : value;
    }
}
