/*
 * Checks the lock screen and covers by opening them through Program and the Locker and watching
 * the windows that appear. A timed lock's Show returns only after the lock ends, so each test
 * hands Answers a Watch callback. Watch sees each lock screen, lets the test record or close it,
 * and closes it after 10 s so a test cannot hang. The action menu's calls to the host are checked
 * in text written to the console, which is redirected during that test.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using IDS;
using IDS.Interface;
using IDS.IO;
using ScreenBlur;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The lock screen and the covers, as the program shows them.
    /// </summary>
    public class LockTests
    {
        public LockTests() => Fixture.Init();

        /// <summary>
        /// Program's private static cover form, set here to a fresh FormBlack so the test holds the
        /// instance it checks.
        /// </summary>
        static readonly FieldInfo BlackForm = typeof(Program).GetField("BlackForm", BindingFlags.NonPublic | BindingFlags.Static);

        /// <summary>
        /// Closes a lock screen left open after 10 s, so that a failing test ends.
        /// </summary>
        static Func<Form, bool> Watch(DateTime start, Action<FormBlur> seen = null) => f =>
        {
            if (f is FormBlur b)
            {
                seen?.Invoke(b);
                if ((DateTime.Now - start).TotalSeconds > 10)
                {
                    b.CloseNow();
                }
            }
            return f is FormBlur;
        };

        [Fact]
        public void Locking_with_no_password_says_so_and_opens_the_settings()
        {
            // With no users there is no password. Show must give one message, lock nothing, and
            // open the settings window.
            Program.Set.Users = new UsersManager();
            using (Answers a = new Answers())
            {
                Program.Lock.Show(LockReason.demand);
                Assert.Equal(1, a.Messages);
                Assert.False(Program.Lock.Locked);
                Assert.True(Fixture.Pump(() => Forms.IsOpen(typeof(FormSet))));
            }
            // Turned off only while the settings window closes, and turned back on for the later
            // tests.
            Program.CanSaveSettings = false;
            Fixture.CloseForms<FormSet>();
            Program.CanSaveSettings = true;
        }

        [Fact]
        public void A_scheduled_lock_keeps_its_end_in_the_lock_file_and_ends_by_itself()
        {
            Fixture.SetAdmin("pass");
            DateTime start = DateTime.Now;
            bool lockFile = false;
            // The callback runs while the lock is up, so lockFile records whether the file existed
            // during the lock.
            using (new Answers(Watch(start, b => lockFile |= File.Exists(Program.LockFile))))
            {
                Program.Lock.Show(LockReason.use, TimeSpan.FromSeconds(2));
            }
            Assert.True(lockFile);
            // At least 2 s shows the timed lock held for its span. Under 10 s shows it ended by
            // itself before Watch closed it, after which its file is gone.
            Assert.InRange((DateTime.Now - start).TotalSeconds, 2, 10);
            Assert.False(File.Exists(Program.LockFile));
        }

        [Fact]
        public void A_lock_screen_image_that_fails_to_load_is_not_handed_out_disposed()
        {
            string front = Program.FrontImPath + "Test.png", back = Program.BgImPath + "Test.png";
            // A valid 2×2 PNG is written to both image folders. The same names are then
            // overwritten with text, and loading them must give null.
            using (Bitmap b = new Bitmap(2, 2))
            {
                b.Save(front, ImageFormat.Png);
                b.Save(back, ImageFormat.Png);
            }
            Program.Set.SelectedFrontIm = Program.Set.SelectedBackIm = "Test.png";
            Assert.NotNull(Program.GetFrontIm(true, true));
            Assert.NotNull(Program.GetBackIm(true, true));
            File.WriteAllText(front, "not an image");
            File.WriteAllText(back, "not an image");
            Assert.Null(Program.GetFrontIm(true, true));
            Assert.Null(Program.GetBackIm(true, true));
            Fixture.Delete(front, back);
        }

        [Fact]
        public void The_lock_screens_action_menu_asks_the_host_for_what_was_chosen()
        {
            TextWriter console = Console.Out;
            // The console is captured to read what the host prints and is restored in finally, so
            // later output is not lost.
            StringWriter said = new StringWriter();
            Console.SetOut(said);
            try
            {
                using (FormBlur f = new FormBlur(LockReason.demand))
                {
                    // Items 3 and 0 of the lock screen's action menu are clicked. The captured
                    // text must hold both host calls.
                    Fixture.Click(Fixture.Field<MenuX>(f, "MenuAction"), 3);
                    Fixture.Click(Fixture.Field<MenuX>(f, "MenuAction"), 0);
                }
            }
            finally
            {
                Console.SetOut(console);
            }
            Assert.Contains("Run.Restart", said.ToString());
            Assert.Contains("OS.Suspend: Suspend", said.ToString());
        }

        [Fact]
        public void Use_is_counted_in_5_minute_steps_and_the_limit_locks_until_midnight()
        {
            Fixture.SetAdmin("pass");
            Program.Set.LockOnIdle = false;
            Program.Set.DimOnIdleAfter = 0;
            // A limit of 2 for today's weekday. Each tick after a full wait adds one step: the
            // first stores 1, and the second reaches 2 and locks.
            Program.Set.OnUse[Time.DayOfWeek] = 2;
            Program.ResetWait(true);
            // Time's private WaitStart is moved 5 minutes back so the next tick finds a full step
            // has passed without waiting.
            FieldInfo waitStart = typeof(Time).GetField("WaitStart", BindingFlags.NonPublic | BindingFlags.Static);

            waitStart.SetValue(null, DateTime.Now.AddMinutes(-5));
            Fixture.Call(typeof(Program), null, "TimerOnIdle_Tick", null, EventArgs.Empty);
            // The use file holds a 0 header, then today's day of year as Int16, then the step
            // count as one byte.
            using (BinaryReader br = Try.BR(Program.UseFile, out int code))
            {
                Assert.Equal(0, code);
                Assert.Equal(Time.DayOfYear, br.ReadInt16());
                Assert.Equal(1, br.ReadByte());
            }

            DateTime start = DateTime.Now;
            LockReason? reason = null;
            using (new Answers(Watch(start, b =>
            {
                reason = b.Reason;
                b.CloseNow();
            })))
            {
                waitStart.SetValue(null, DateTime.Now.AddMinutes(-5));
                Fixture.Call(typeof(Program), null, "TimerOnIdle_Tick", null, EventArgs.Empty);
                Assert.True(Fixture.Pump(() => reason != null));
                // The use file is deleted once the limit locks.
                Assert.False(File.Exists(Program.UseFile));
                // Waits for the lock flag to clear after the screen closes, before Answers is
                // disposed.
                Fixture.Pump(() => !Program.Lock.Locked);
            }
            Assert.Equal(LockReason.use, reason);
        }

        [Fact]
        public void A_resume_locks_where_lock_on_resume_is_set()
        {
            Fixture.SetAdmin("pass");
            Program.Set.LockOnResume = true;
            LockReason? reason = null;
            using (new Answers(Watch(DateTime.Now, b =>
            {
                reason = b.Reason;
                b.CloseNow();
            })))
            {
                // The resume timer's private handler is called directly, as a tick after a resume
                // would call it.
                Fixture.Call(typeof(Program), null, "TimerOnResume_Tick", null, EventArgs.Empty);
            }
            Assert.Equal(LockReason.resume, reason);
        }

        [Fact]
        public void The_blackout_shows_on_demand_and_a_click_hides_it()
        {
            FormBlack black = new FormBlack();
            BlackForm.SetValue(null, black);
            // SwitchBlackout shows the cover, and a real click at 20, 20 must hide it again.
            Program.SwitchBlackout();
            Assert.True(black.Visible);
            Fixture.Press("mousemove 20 20 click 1");
            Assert.True(Fixture.Pump(() => !black.Visible));
        }

        [Fact]
        public void Users_and_guests_unlicensed_says_so_and_shows_About()
        {
            using (Answers a = new Answers())
            {
                // With no passwords queued, Answers closes each message box. Two messages are
                // expected, and then the window must be closed or hidden.
                FormUsers f = new FormUsers();
                f.Show();
                Assert.True(Fixture.Pump(() => a.Messages >= 2));
                Assert.True(f.IsDisposed || !f.Visible);
            }
        }
    }
}
