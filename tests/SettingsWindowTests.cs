/*
 * Checks that edits in the settings window's On use grid and picks in its idle and icon menus end
 * up in the shared Program.Set. Private FormSet handlers and fields are reached by name through
 * Fixture, so the tests call them in the order a real grid or menu would. Each test builds its own
 * FormSet and reads the results back from Program.Set and from the controls.
 */
using System;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using IDS.Interface;
using ScreenBlur;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The settings window's On use grid and its menus.
    /// </summary>
    public class SettingsWindowTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so Fixture.Init runs before every test.
        /// </summary>
        public SettingsWindowTests() => Fixture.Init();

        /// <summary>
        /// Acts like one user edit of column 1: the begin-edit handler, then the new cell value,
        /// then the end-edit handler, which sees that value in the cell.
        /// </summary>
        static void EndEdit(FormSet f, DataGridView grid, int row, object value)
        {
            Fixture.Call(typeof(FormSet), f, "gridUse_CellBeginEdit", grid, new DataGridViewCellCancelEventArgs(1, row));
            grid.Rows[row].Cells[1].Value = value;
            Fixture.Call(typeof(FormSet), f, "gridUse_CellEndEdit", grid, new DataGridViewCellEventArgs(1, row));
        }

        [Fact]
        public void On_use_minutes_round_up_to_5_minute_steps_clamp_and_map_rows_to_days_past_Saturday()
        {
            // The current culture is set to de-DE for the test and put back in finally, so later
            // tests on the thread keep their own culture.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                using (FormSet f = new FormSet())
                {
                    DataGridView grid = Fixture.Field<DataGridView>(f, "gridUse");
                    // 7 minutes becomes 2 five-minute steps, since 7 / 5 = 1.4 rounds up to 2, and
                    // the cell is rewritten as 2 × 5 = 10. Row 0 is stored at index 1.
                    EndEdit(f, grid, 0, "7");
                    Assert.Equal(2, Program.Set.OnUse[1]);
                    Assert.Equal(10, grid.Rows[0].Cells[1].Value);

                    // Row 6 is stored at index 0, as (6 + 1) mod 7 = 0. 2000 minutes clamps to 255
                    // steps, shown as 255 × 5 = 1275.
                    EndEdit(f, grid, 6, "2000");
                    Assert.Equal(255, Program.Set.OnUse[0]);
                    Assert.Equal(1275, grid.Rows[6].Cells[1].Value);

                    // A negative entry clamps to 0 steps.
                    EndEdit(f, grid, 6, "-3");
                    Assert.Equal(0, Program.Set.OnUse[0]);

                    // Text that is not a number leaves the stored 2 in place, and the cell goes
                    // back to 10.
                    EndEdit(f, grid, 0, "ten");
                    Assert.Equal(10, grid.Rows[0].Cells[1].Value);
                    Assert.Equal(2, Program.Set.OnUse[1]);
                }
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Choosing_an_idle_time_turns_lock_when_idle_on_and_Disable_turns_it_off()
        {
            using (FormSet f = new FormSet())
            {
                MenuX menu = Fixture.Field<MenuX>(f, "MenuOnIdle");
                // Item 3 stands for 10 minutes. Choosing it sets the time, turns locking when idle
                // on and checks that item.
                Fixture.Click(menu, 3);
                Assert.Equal(10, Program.Set.LockOnIdleAfter);
                Assert.True(Program.Set.LockOnIdle);
                Assert.True(menu.Item(3).Checked);

                // Item 7 turns locking when idle off and clears the check on item 3.
                Fixture.Click(menu, 7);
                Assert.False(Program.Set.LockOnIdle);
                Assert.False(menu.Item(3).Checked);
            }
        }

        [Fact]
        public void The_icon_menu_sets_the_left_click_action()
        {
            using (FormSet f = new FormSet())
            {
                MenuX menu = Fixture.Field<MenuX>(f, "MenuQuick");
                // Menu item indexes match QuickAction values. Choosing one stores it and leaves
                // only that item checked.
                Fixture.Click(menu, (int)QuickAction.desktopBlackout);
                Assert.Equal(QuickAction.desktopBlackout, Program.Set.IconLeftClick);
                Assert.True(menu.Item((int)QuickAction.desktopBlackout).Checked);
                Assert.False(menu.Item((int)QuickAction.openQuickMenu).Checked);
            }
        }
    }
}
