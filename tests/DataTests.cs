/*
 * Checks the program's saved data from end to end. Each test writes values through Program.Set or
 * writes a file by hand. It then calls the program's reader or writer and compares the values or
 * bytes that come back. The tests share the static Program.Set and Program.HK, so several put
 * fresh objects in their place and then restore or delete what they touched. Private Program
 * methods are reached by reflection through Fixture.Call.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IDS;
using IDS.API;
using IDS.Interface;
using IDS.IO;
using ScreenBlur;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Settings, the admin password, the lock file and the program's text files, as the program
    /// writes and reads them.
    /// </summary>
    public class DataTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so Init runs before every test and gives each
        /// one a new Settings and Locker.
        /// </summary>
        public DataTests() => Fixture.Init();

        [Fact]
        public void Settings_written_are_read_back()
        {
            // Values are set on the shared Settings and written. A new Settings is then installed,
            // so the read can only get what the file holds, not what is in memory.
            Settings s = Program.Set;
            s.LockOnIdle = s.UnlockOnResume = s.TemporaryPasswords = true;
            s.LockOnIdleAfter = 10;
            s.SelectedFrontIm = "Front.png";
            s.BackColor = Color.FromArgb(255, 1, 2, 3);
            s.IconLeftClick = QuickAction.lockScreen;
            s.WhileLocked = LockAction.hideWindows;
            // OnUse holds seven entries and only index 3 is set, so the read-back must show 12
            // there and zeros in the other six.
            s.OnUse[3] = 12;
            Assert.True(s.Write());

            Settings r = Program.Set = new Settings();
            Assert.True(r.Read());
            // Flags that were never set must come back false, so the read turns on only what was
            // written.
            Assert.True(r.LockOnIdle && r.UnlockOnResume && r.TemporaryPasswords && !r.LockOnLogin && !r.HideIcon);
            Assert.Equal(10, r.LockOnIdleAfter);
            Assert.Equal("Front.png", r.SelectedFrontIm);
            // Compared by ARGB value, so only the four channels count, not how each Color was
            // built.
            Assert.Equal(Color.FromArgb(255, 1, 2, 3).ToArgb(), r.BackColor.ToArgb());
            Assert.Equal(QuickAction.lockScreen, r.IconLeftClick);
            Assert.Equal(LockAction.hideWindows, r.WhileLocked);
            Assert.Equal(new byte[] { 0, 0, 0, 12, 0, 0, 0 }, r.OnUse);
        }

        [Fact]
        public void A_version_0_settings_file_has_its_hotkeys_migrated_and_is_written_again_as_version_1()
        {
            // Hotkeys.dat is removed so the keys found afterwards can only come from this version
            // 0 settings file.
            Fixture.Delete(Sett.File("Hotkeys.dat"));
            using (BinaryWriter bw = Data.BW)
            {
                // Each field is written in the order the version 0 reader expects. The trailing 0
                // marks the file as version 0, and the check after the read expects it to have
                // become 1.
                Assert.True(Try.Write(bw, () =>
                {
                    bw.Write((byte)1);
                    bw.Write((byte)2);
                    bw.Write("Front.png");
                    bw.Write("Back.png");
                    bw.Write(Color.Red.ToArgb());
                    bw.Write(Color.Blue.ToArgb());
                    bw.Write((byte)90);
                    bw.Write((byte)QuickAction.desktopBlackout);
                    bw.Write(0);
                    bw.Write(0);
                    bw.Write((ushort)0);
                    bw.Write((ushort)0);
                    bw.Write((byte)15);
                    bw.Write((byte)LockAction.minimizeWindows);
                    bw.Write(Data.ToBytes(2, new[] { true, false, true }));
                    // Version 0 hotkeys: Quick, Lock, ...; only Lock is set, as Ctrl + Alt + L.
                    bw.Write((byte)2);
                    bw.Write(Data.ToBytes(2, new[] { false, true, true, false, true, false }));
                    bw.Write((byte)Keys.L);
                }, Program.SettingsFile, true, 0));
            }

            // The shared manager is kept so the finally block can put it back for the tests that
            // follow.
            HotkeyManager hk = Program.HK;
            try
            {
                Assert.True(Program.Set.Read());
                Assert.Equal(15, Program.Set.LockOnIdleAfter);
                Assert.True(Program.Set.LockOnLogin && Program.Set.LockOnIdle && !Program.Set.LockOnResume);
                Assert.Equal(QuickAction.desktopBlackout, Program.Set.IconLeftClick);
                // Opening the file again reads its version header. A value of 1 shows that the
                // read wrote the file again in the newer format.
                using (Try.BR(Program.SettingsFile, out int version, 1))
                {
                    Assert.Equal(1, version);
                }
                // Keys registered during the read are released, so the manager below can take the
                // same combination.
                Program.HK.UnregisterHotkeys();

                // A second manager reads the hotkeys again. Index 2 is "Lock" in
                // Fixture.HotkeyNames, and index 0, "Quick", was written with no keys.
                HotkeyManager read = new HotkeyManager(true, Fixture.HotkeyNames);
                // Released at once so this manager does not keep the keys taken for later tests.
                read.UnregisterHotkeys();
                Hotkey lockKey = read.Hotkeys[2];
                Assert.True(lockKey.Ctrl && lockKey.Alt && !lockKey.Shift && !lockKey.Win);
                Assert.Equal(Keys.L, lockKey.KeyCode);
                Assert.False(read.Hotkeys[0].GotKeys);
            }
            finally
            {
                Program.HK = hk;
                Fixture.Delete(Sett.File("Hotkeys.dat"));
            }
        }

        [Fact]
        public void Dim_on_idle_is_clamped_and_an_empty_file_gives_30_seconds()
        {
            // Both values are clamped: 5 rises to 10 and 150 falls to 100. The next file checks
            // the other ends, where 900 falls to 600 and 15 rises to 20, giving ranges of 10–600
            // and 20–100.
            File.WriteAllText(Program.DimOnIdleFile, "5\n150\n");
            Program.Set.ReadDimOnIdle();
            Assert.Equal((10, 100), (Program.Set.DimOnIdleAfter, Program.Set.DimOnIdlePercent));

            File.WriteAllText(Program.DimOnIdleFile, "900\n15\n");
            Program.Set.ReadDimOnIdle();
            Assert.Equal((600, 20), (Program.Set.DimOnIdleAfter, Program.Set.DimOnIdlePercent));

            // An empty file has no first line, so the idle time falls back to 30. The percent is
            // not checked in this case.
            File.WriteAllText(Program.DimOnIdleFile, "");
            Program.Set.ReadDimOnIdle();
            Assert.Equal(30, Program.Set.DimOnIdleAfter);
            // Removed so later tests start without a dim-on-idle file.
            Fixture.Delete(Program.DimOnIdleFile);
        }

        [Fact]
        public void Windows_to_close_are_read_in_groups_and_written_back_with_the_ones_added()
        {
            // The last group, the whole of a process that has titles, adds no empty title.
            File.WriteAllText(Program.CloseWindowsFile, "taskmgr.exe\nCreate New Task\n\nnotepad.exe\n\ncalc.exe\nCalc\nOther\n\ntaskmgr.exe\n");
            // Blank lines separate the groups, and each group's first line is the process. The
            // three groups come back joined with "|" only to compare them here.
            Assert.True(Program.Set.ReadWindowsToClose(false));
            Assert.Equal(new[] { "taskmgr.exe|Create New Task", "notepad.exe", "calc.exe|Calc|Other" },
                Program.Set.WindowsToClose.Select(l => string.Join("|", l)));

            // Adding "Third" to calc.exe's group appends it there. Adding a title to notepad.exe,
            // listed with no titles, must leave that group as it was, as the written file shows.
            Program.Set.AddWindowToClose("calc.exe", "Third", true);
            Program.Set.AddWindowToClose("notepad.exe", "Untitled", true);
            Program.Set.WriteWindowsToClose();
            // The expected text uses Environment.NewLine, so the writer ends its lines with the
            // platform's newline. After the write, the changed flag must be clear.
            Assert.Equal("taskmgr.exe\nCreate New Task\n\nnotepad.exe\n\ncalc.exe\nCalc\nOther\nThird\n".Replace("\n", Environment.NewLine),
                File.ReadAllText(Program.CloseWindowsFile));
            Assert.False(Program.WindowsToCloseChanged);
        }

        [Fact]
        public void The_admin_password_is_set_twice_over_and_unlocks_at_the_end_of_typed_text()
        {
            // With no users file this is a first set of the admin password.
            Fixture.Delete(Program.UsersFile);
            // Three dialogs are expected for the three answers, and the password that unlocks
            // afterwards is "other", not "first".
            using (Answers a = new Answers("first", "other", "other"))
            {
                Assert.True(Program.Set.Users.SetAdminPass());
                Assert.Equal(3, a.Dialogs);
            }
            Assert.True(File.Exists(Program.UsersFile));

            // A new Settings makes Users come only from the file just written.
            Program.Set = new Settings();
            Program.Set.Users.Read();
            Assert.True(Program.Set.Users.GotAdminPass);
            // Unlock gets the whole typed text and its length. It matches the password at the end
            // of the text, with case: "otheR" fails and the bare tail "her" fails.
            string typed = "xx other";
            Assert.True(Program.Set.Users.Unlock(typed, typed.Length, LockReason.demand));
            typed = "xx otheR";
            Assert.False(Program.Set.Users.Unlock(typed, typed.Length, LockReason.demand));
            Assert.False(Program.Set.Users.Unlock("her", 3, LockReason.demand));

            // A new password followed by a cancel must leave it unset and show exactly one
            // message.
            using (Answers a = new Answers("third", null))
            {
                Assert.False(Program.Set.Users.SetAdminPass());
                Assert.Equal(1, a.Messages);
            }
        }

        [Fact]
        public void The_lock_file_holds_the_unlock_time_and_an_empty_one_means_a_restart_lock()
        {
            // A fixed time is used so it can be compared exactly after the Int64 round trip
            // through FromBinary.
            DateTime unlock = new DateTime(2030, 1, 2, 3, 4, 5);
            Assert.True(Program.WriteLockFile(unlock));
            // The out value is the file's header. It is 0 for a timed lock, and an Int64 time
            // follows it.
            using (BinaryReader br = Try.BR(Program.LockFile, out int flag))
            {
                Assert.Equal(0, flag);
                Assert.Equal(unlock, DateTime.FromBinary(br.ReadInt64()));
            }
            // DateTime.MinValue instead writes a nonzero header, the lock that holds until a
            // restart.
            Assert.True(Program.WriteLockFile(DateTime.MinValue));
            using (Try.BR(Program.LockFile, out int flag))
            {
                Assert.NotEqual(0, flag);
            }
            Fixture.Delete(Program.LockFile);
        }

        [Fact]
        public void Unlock_on_swipe_reads_its_length_type_and_edges_clamped()
        {
            string file = Sett.File("UnlockOnSwipe.txt", false);
            // Line one is the length, line two the type and line three the four edges. Expected:
            // 3000 becomes 2000, -5 becomes 0, 2000 becomes 1000, 300 and 40 stay, and type 2 is
            // justEndOnEdge.
            File.WriteAllText(file, "3000\n2\n-5 2000 300 40\n");
            Program.Set.UnlockOnSwipe = true;
            // A private static method, so it is called with no target.
            Fixture.Call(typeof(Program), null, "SetUnlockOnSwipe");
            Assert.Equal(2000, Program.Set.UnlockOnSwipeLength);
            Assert.Equal(SwipeType.justEndOnEdge, Program.Set.UnlockOnSwipeType);
            Assert.Equal(new[] { 0, 1000, 300, 40 }, new[] { Program.Set.UnlockOnSwipeTopEdge, Program.Set.UnlockOnSwipeBottomEdge,
                Program.Set.UnlockOnSwipeLeftEdge, Program.Set.UnlockOnSwipeRightEdge });

            // A length of 10 rises to 50 and the out-of-range type 7 gives anywhere. The edges
            // line is absent here.
            File.WriteAllText(file, "10\n7\n");
            Fixture.Call(typeof(Program), null, "SetUnlockOnSwipe");
            Assert.Equal(50, Program.Set.UnlockOnSwipeLength);
            Assert.Equal(SwipeType.anywhere, Program.Set.UnlockOnSwipeType);

            Fixture.Delete(file);
            // With the file gone, unlock on swipe is turned off.
            Fixture.Call(typeof(Program), null, "SetUnlockOnSwipe");
            Assert.False(Program.Set.UnlockOnSwipe);
        }
    }
}
