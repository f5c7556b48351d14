/*
 * Checks hotkeys and idle handling through the real display. Keys and mouse moves are sent with
 * xdotool, the idle timer's private tick handler is called directly by reflection, and the OSD and
 * dim cover are checked through their state. Idle time is built up by sleeping, or set back to
 * about zero by a small mouse move. Answers deals with the forms these calls open so that no test
 * blocks.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using IDS.API;
using IDS.Interface;
using ScreenBlur;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Hotkeys and idle time on the display, and what the program does with them.
    /// </summary>
    public class HostTests
    {
        public HostTests() => Fixture.Init();

        [Fact]
        public void A_hotkey_set_as_the_settings_grid_sets_it_fires_when_pressed_and_a_taken_one_is_refused()
        {
            HotkeyManager hk = Program.HK;
            int fired = 0;
            EventHandler count = (s, e) => fired++;
            // One handler for each place in Fixture.HotkeyNames; only place 2, "Lock", counts
            // presses.
            hk.AddEvents(new EventHandler[] { null, null, count, null, null, null, null, null });
            try
            {
                Assert.True(hk.Register(2, true, false, true, false, Keys.K));
                // The same combination cannot be registered for a second place while place 2 holds
                // it.
                Assert.False(hk.Register(3, true, false, true, false, Keys.K));
                Assert.Equal("Ctrl + Alt + K", hk.Status(2, true));
                Fixture.Press("key ctrl+alt+k");
                // Waits up to 5 s for the hotkey message, and exactly one firing is expected.
                Fixture.Pump(() => fired > 0);
                Assert.Equal(1, fired);
            }
            finally
            {
                // Both places are cleared so the shared manager does not keep Ctrl + Alt + K for
                // later tests.
                hk.Reset(2);
                hk.Reset(3);
            }
        }

        [Fact]
        public void The_idle_tick_locks_once_the_idle_time_passes_the_setting()
        {
            // A lock screen is shown only when an admin password exists, as the no-password test
            // in LockTests shows.
            Fixture.SetAdmin("pass");
            Program.Set.LockOnMovie = true;
            Program.Set.DimOnIdleAfter = 600;
            Program.Set.LockOnIdleAfter = 0;
            // The mouse move sets the idle time back to about zero, so an after-time of 1 is not
            // reached but 0 is.
            Fixture.Press("mousemove_relative 1 1");
            LockReason? shown = null;
            // The callback records why the lock screen opened and closes it at once, so the tick
            // call returns.
            using (new Answers(f =>
            {
                if (f is FormBlur b)
                {
                    shown = b.Reason;
                    b.CloseNow();
                }
                return f is FormBlur;
            }))
            {
                // Lock when idle is off and dim on idle is on: no lock, however long the idle.
                Fixture.Call(typeof(Program), null, "TimerOnIdle_Tick", null, EventArgs.Empty);
                Assert.Null(shown);
                Program.Set.LockOnIdle = true;
                Program.Set.LockOnIdleAfter = 1;
                Fixture.Call(typeof(Program), null, "TimerOnIdle_Tick", null, EventArgs.Empty);
                Assert.Null(shown);
                Program.Set.LockOnIdleAfter = 0;
                Fixture.Call(typeof(Program), null, "TimerOnIdle_Tick", null, EventArgs.Empty);
            }
            Assert.Equal(LockReason.idle, shown);
            // After CloseNow the locker no longer reports a lock.
            Assert.False(Program.Lock.Locked);
        }

        [Fact]
        public void The_Explorer_hotkey_writes_no_lock_file_when_Explorer_was_not_closed()
        {
            // With no users set, the Explorer hotkey handler runs with a null sender and must not
            // leave a lock file.
            Program.Set.Users = new UsersManager();
            Fixture.Delete(Program.LockFile);
            Fixture.Call(typeof(Program), null, "HK_Exp", null, EventArgs.Empty);
            Assert.False(System.IO.File.Exists(Program.LockFile));
        }

        [Fact]
        public void The_OSD_steps_the_pause_10_20_30_minutes_and_back_to_enabled()
        {
            Program.LockOnIdleEnabled = true;
            using (FormOSD osd = new FormOSD(1300))
            {
                // Building the OSD already takes the first step: a 10-minute pause with lock on
                // idle off. Two switches reach 30, and a third goes back to 0 and turns lock on
                // idle on again.
                Assert.Equal((10, false), (Fixture.Field<int>(osd, "EnableAfter"), Program.LockOnIdleEnabled));
                osd.SwitchLockOnIdle();
                osd.SwitchLockOnIdle();
                Assert.Equal((30, false), (Fixture.Field<int>(osd, "EnableAfter"), Program.LockOnIdleEnabled));
                osd.SwitchLockOnIdle();
                Assert.Equal((0, true), (Fixture.Field<int>(osd, "EnableAfter"), Program.LockOnIdleEnabled));
            }
        }

        [Fact]
        public void Dim_on_idle_fades_in_when_idle_and_out_on_a_mouse_move()
        {
            Program.Set.LockOnIdle = false;
            Program.Set.DimOnIdleAfter = 1;
            Program.Set.DimOnIdlePercent = 60;
            // Program's private BlackForm field gets a new FormBlack before the tick, as LockTests
            // does for the blackout.
            System.Reflection.FieldInfo black = typeof(Program).GetField("BlackForm", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
            black.SetValue(null, new FormBlack());
            // 1.5 s without input passes the 1 s set as DimOnIdleAfter.
            System.Threading.Thread.Sleep(1500);
            Fixture.Call(typeof(Program), null, "TimerOnIdle_Tick", null, EventArgs.Empty);
            FormDim dim = (FormDim)Forms.Get(typeof(FormDim));
            Assert.NotNull(dim);
            // The opacity must rise, while messages run, to 0.6, the 60 percent set above.
            Assert.True(Fixture.Pump(() => dim.Opacity >= 0.6));
            Fixture.Press("mousemove_relative 20 20");
            // A real mouse move must close the dim window within the Pump limit.
            Assert.True(Fixture.Pump(() => !Forms.IsOpen(typeof(FormDim))));
        }
    }
}
