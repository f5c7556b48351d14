/*
 * Checks start-up behaviour through Program's private members, which are called by name through
 * Fixture. One test covers a second start asking the running instance to open its settings.
 * Another covers the files written on the first start, and a third covers the login startup entry.
 * The tests share Program's static paths and settings, and each puts back what it changes in
 * finally.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IDS;
using IDS.Interface;
using ScreenBlur;
using Xunit;

namespace Tests
{
    /// <summary>
    /// One instance, its messages, the files of the first start and the startup entry.
    /// </summary>
    public class StartTests
    {
        public StartTests() => Fixture.Init();

        [Fact]
        public void A_second_start_has_the_running_instance_open_its_settings()
        {
            // Private Program.ipc is bound as the IPC handler, so messages reach the same code the
            // app uses.
            IPC.Start((FileSystemEventHandler)Delegate.CreateDelegate(typeof(FileSystemEventHandler),
                typeof(Program).GetMethod("ipc", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)));
            try
            {
                Fixture.Call(typeof(Program), null, "otherInstanceRuns");
                // Messages are pumped until a FormSet is open, with 10000 as the limit.
                Assert.True(Fixture.Pump(() => Forms.IsOpen(typeof(FormSet)), 10000));
            }
            finally
            {
                // Settings saving is off only while the forms close, then turned back on.
                Program.CanSaveSettings = false;
                Fixture.CloseForms<FormSet>();
                Program.CanSaveSettings = true;
                // IPC is stopped so a later test can start it again.
                Fixture.Call(typeof(IPC), null, "Stop");
            }
        }

        [Fact]
        public void The_first_start_writes_the_default_files_and_keeps_one_the_user_edited()
        {
            string lockSound = Program.LockSoundFile;
            // The lock sound is pointed into the sounds folder. It and two other default files are
            // deleted so extract has to write them. The close-windows file is given user content
            // to see whether extract keeps it.
            Program.LockSoundFile = Program.SoundsPath + "LockSound.wav";
            Fixture.Delete(Program.AutoUnlockFile, Program.LockSoundFile, Program.FrontImPath + "Bee Nice.png");
            File.WriteAllText(Program.CloseWindowsFile, "mine.exe");
            try
            {
                Fixture.Call(typeof(Program), null, "extract");
                Assert.Equal("mine.exe", File.ReadAllText(Program.CloseWindowsFile));
                // The default unlock file holds one number per line: 15, 30, 45, 60, 90 and 120.
                Assert.Equal("15.30.45.60.90.120".Replace(".", Environment.NewLine), File.ReadAllText(Program.AutoUnlockFile));
                Assert.True(File.Exists(Program.LockSoundFile));
                Assert.True(File.Exists(Program.FrontImPath + "Bee Nice.png"));
            }
            finally
            {
                Fixture.Delete(Program.LockSoundFile);
                Program.LockSoundFile = lockSound;
            }
        }

        [Fact]
        public void Start_on_login_sets_the_startup_entry_and_takes_it_away_with_lock_on_login()
        {
            // The entry is cleared first, so the first click has to add it.
            Reg.SetStartup(false);
            using (FormSet f = new FormSet())
            {
                Fixture.Call(typeof(FormSet), f, "btnStartOnLogin_Click", null, EventArgs.Empty);
                Assert.True(Reg.IsStartupEnabled());
                // With lock on login set, the next click removes the entry and also clears that
                // setting.
                Program.Set.LockOnLogin = true;
                Fixture.Call(typeof(FormSet), f, "btnStartOnLogin_Click", null, EventArgs.Empty);
                Assert.False(Reg.IsStartupEnabled());
                Assert.False(Program.Set.LockOnLogin);
            }
        }
    }
}
