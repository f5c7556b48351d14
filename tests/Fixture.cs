/*
 * Shared setup for the tests. Init points every Program path at the data folder and resets the
 * shared Settings and Locker. It builds the hotkey manager, resume timer and quick menu only on
 * its first call. The helpers delete files, reach private members by reflection, run window
 * messages, send input through xdotool and close forms. Answers polls the open forms on a Windows
 * Forms timer: it fills password dialogs, closes message boxes and hands any other window to a
 * callback, so modal windows opened by the code end without a user. Test parallelism is turned off
 * because every test shares Program's static state.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IDS;
using IDS.Interface;
using ScreenBlur;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Gives Program the data paths that its start gives it, in the test's own data folder, and
    /// helps answer the dialogs that the program opens.
    /// </summary>
    internal static class Fixture
    {
        /// <summary>
        /// Tests use these positions by index; for example, 2 is "Lock", and the events given to
        /// AddEvents follow the same eight places.
        /// </summary>
        internal static readonly string[] HotkeyNames = { "Quick", "Set", "Lock", "Black", "Monitor", "Sleep", "Wait", "Exp" };

        /// <summary>
        /// Set on the first Init and never cleared, so the static objects below are built once per
        /// run.
        /// </summary>
        static bool Ready;

        internal static void Init()
        {
            // These are the files and folders the program's start sets up, so the tests read and
            // write where the program does.
            Program.SettingsFile = Sett.File(Sett.AppID + ".dat", true, false);
            Program.UsersFile = Sett.File("Users.dat");
            Program.GuestsFile = Sett.File("Guests.dat");
            Program.CloseWindowsFile = Sett.File("CloseWindows.txt", false);
            Program.LogsPath = Sett.DataDir("Logs", true);
            Program.FrontImPath = Sett.DataDir("Front Images", false);
            Program.BgImPath = Sett.DataDir("Background Images", false);
            Program.SoundsPath = Sett.DataDir("Sounds", false);
            Program.UsersPath = Sett.Dir("Users");
            Program.GuestsPath = Sett.Dir("Guests");
            Program.LockFile = Sett.File("Locked.dat", false);
            Program.UseFile = Sett.File("Use.dat", false);
            Program.AutoUnlockFile = Sett.File("AutoUnlock.txt", false);
            Program.DimOnIdleFile = Sett.File("DimOnIdle.txt", false);
            Program.NoAutoLockFile = Sett.File("NoAutoLock.txt", false);
            // No lock or unlock sound: a machine without a sound card never ends one.
            Program.LockSoundFile = Program.UnlockSoundFile = Program.SoundsPath + "none.wav";
            // Each test gets new settings and a new locker; the hotkey manager and timer are kept
            // between tests.
            Program.Set = new Settings();
            Program.Lock = new Locker();
            Program.Args = new string[0];
            // Turned back on for each test, since the OSD test switches it off.
            Program.LockOnIdleEnabled = true;
            if (!Ready)
            {
                Ready = true;
                Program.HK = new HotkeyManager(true, HotkeyNames);
                Program.TimerOnResume = new Timer();
                // Passed by ref so InitSlim stores the menu in Program's static field.
                MenuX.InitSlim(ref Program.MenuQuick, null, null, new ToolStripMenuItem[0]);
            }
        }

        /// <summary>
        /// Sets the admin password through the password dialogs, as the settings window does.
        /// </summary>
        internal static void SetAdmin(string pass)
        {
            // A new UsersManager starts from no password. The two equal answers then fill the
            // dialogs that SetAdminPass opens.
            Program.Set.Users = new UsersManager();
            using (new Answers(pass, pass))
            {
                Assert.True(Program.Set.Users.SetAdminPass());
            }
        }

        internal static void Delete(params string[] paths)
        {
            foreach (string p in paths)
            {
                if (File.Exists(p))
                {
                    File.Delete(p);
                }
            }
        }

        /// <summary>
        /// Searches public and non-public, static and instance methods by name; static methods take
        /// a null target. If the name is missing, GetMethod returns null and the Invoke call
        /// throws. If the name has overloads, GetMethod throws AmbiguousMatchException.
        /// </summary>
        internal static object Call(Type t, object target, string method, params object[] args) =>
            t.GetMethod(method, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance).Invoke(target, args);

        /// <summary>
        /// Looks only for non-public instance fields on the object's own runtime type.
        /// </summary>
        internal static T Field<T>(object target, string name) =>
            (T)target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(target);

        /// <summary>
        /// Runs the window's messages until the condition holds, 5 s at the most.
        /// </summary>
        internal static bool Pump(Func<bool> until, int ms = 5000)
        {
            // The condition is checked again after the loop, so the result is false if the time
            // ran out first.
            Stopwatch sw = Stopwatch.StartNew();
            while (!until() && sw.ElapsedMilliseconds < ms)
            {
                // DoEvents lets timer ticks, such as the one in Answers, and posted input run on
                // this thread. The sleep keeps the loop from spinning.
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
            return until();
        }

        /// <summary>
        /// A click on the menu's item, as the menu reports it.
        /// </summary>
        internal static void Click(ToolStrip menu, int index) =>
            typeof(ToolStrip).GetMethod("OnItemClicked", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, new object[] { new ToolStripItemClickedEventArgs(menu.Items[index]) });

        /// <summary>
        /// Waits for xdotool to exit, so the input has been sent before the caller starts pumping
        /// messages.
        /// </summary>
        internal static void Press(string keys) => Process.Start("xdotool", keys).WaitForExit();

        internal static void CloseForms<T>() where T : Form
        {
            // The list is copied first, because closing a form removes it from OpenForms.
            foreach (Form f in Application.OpenForms.OfType<T>().ToArray())
            {
                f.Close();
            }
        }
    }

    /// <summary>
    /// Answers the password dialogs in turn (null cancels) and closes each message the program
    /// shows, counting them; other modal windows get the action given.
    /// </summary>
    internal sealed class Answers : IDisposable
    {
        /// <summary>
        /// Answers are used in order, one for each password dialog seen.
        /// </summary>
        readonly Queue<string> Passwords;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so it keeps firing inside a modal dialog's
        /// message loop.
        /// </summary>
        readonly Timer Timer = new Timer { Interval = 100 };
        /// <summary>
        /// Returns true when it dealt with the form, which ends that tick.
        /// </summary>
        readonly Func<Form, bool> Other;

        /// <summary>
        /// Counted for the tests to check after the code under test returns.
        /// </summary>
        internal int Messages, Dialogs;

        internal Answers(Func<Form, bool> other, params string[] passwords)
        {
            Other = other;
            Passwords = new Queue<string>(passwords);
            Timer.Tick += Tick;
            Timer.Start();
        }

        internal Answers(params string[] passwords) : this(null, passwords)
        {
        }

        /// <summary>
        /// Each tick acts on at most one form and then returns. A dialog that opens next is
        /// answered on a later tick.
        /// </summary>
        void Tick(object sender, EventArgs e)
        {
            foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
            {
                // Hidden forms, such as a cover that is not showing, are passed over.
                if (!f.Visible)
                {
                    continue;
                }
                if (f is FormPass p)
                {
                    Dialogs++;
                    // Once the queue is empty, each further dialog gets null and is cancelled.
                    string answer = Passwords.Count > 0 ? Passwords.Dequeue() : null;
                    p.tboxPass.Text = answer ?? string.Empty;
                    // Setting DialogResult on a modal form closes it and returns that result to
                    // the code that showed it.
                    p.DialogResult = answer == null ? DialogResult.Cancel : DialogResult.OK;
                    return;
                }
                // Message boxes are recognised by their type's name, and each one is closed with
                // OK.
                if (f.GetType().FullName.Contains("MessageBox"))
                {
                    Messages++;
                    f.DialogResult = DialogResult.OK;
                    return;
                }
                if (Other != null && Other(f))
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Stopping the timer means no later window is answered.
        /// </summary>
        public void Dispose() => Timer.Dispose();
    }
}
