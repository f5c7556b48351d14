/*
 * Builds and runs the settings window of the screen-lock program. The constructor joins plain
 * buttons, toggle buttons, drop-down menus and two grids to handlers. Those handlers write
 * straight into Program.Set, Program.HK and Program.Log. The state they share is the on-use pop-up
 * panUse, the per-day minute table Program.Set.OnUse (kept in 5-minute units), the UseSet and Min
 * fields, and the hotkey capture state held by Program.HK. Most actions first hide panUse. Moving
 * or deactivating the form also ends any hotkey capture. On close the settings are written, and
 * DialogResult then decides: Yes shows the lock, No quits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using IDS;

namespace ScreenBlur {
  class FormSet : Form {

    /// <summary>
    /// Drop-down menus opened under their buttons. Each one is created through Interface.MenuX.Init
    /// in the constructor and must exist before any handler uses it.
    /// </summary>
    readonly Interface.MenuX MenuOnIdle, MenuSet, MenuQuick, MenuHide, MenuOnResume;
    readonly ToolStripMenuItem btnStartOnLogin, btnProtectSet, btnAskPassToQuit, btnEnableLogs;
    readonly ToolStripMenuItem btnUI, btnAbout;

    /// <summary>
    /// Adds WS_EX_COMPOSITED to the window's extended style, so Windows paints the form and its
    /// child controls together with double buffering.
    /// </summary>
    protected override CreateParams CreateParams { [System.Security.Permissions.SecurityPermissionAttribute(System.Security.Permissions.SecurityAction.LinkDemand, Flags = System.Security.Permissions.SecurityPermissionFlag.UnmanagedCode)] get { var r = base.CreateParams; r.ExStyle |= Win32.WS_EX_COMPOSITED; return r; } }

    #region Init

    /// <summary>
    /// Minutes shown in a gridUse cell when editing begins. gridUse_CellEndEdit puts this value
    /// back if the typed text is not an integer.
    /// </summary>
    int Min;

    /// <summary>
    /// Minutes that btnSetUse applies to every day. It starts at 30. Every later value comes from
    /// an edited cell, so it is then a multiple of 5.
    /// </summary>
    int UseSet = 30;

    internal FormSet() {
      Interface.Forms.Set(this, InitializeComponent, Str.Empty);

      // The buttons and their work delegates are given in the same order. Adding or moving a
      // button means changing both lists the same way.
      Interface.Btn.Add(btnUsers, btnSetPass, btnLock, btnPreview, btnLogs, btnSet, btnQuit, btnOK);
      Interface.Btn.AddWork(() => w_Users(), () => w_SetPass(), () => w_Lock(), () => w_Preview(), () => w_Logs(), () => w_Set(), () => w_Quit(), () => w_OK());

      // The 5 texted and 6 untexted toggle buttons match the 11 work delegates on the next lines
      // by position, in the same order.
      Interface.CBtn.Add(btnOnLogin, btnDisableUse, btnMonitor, btnSleep, btnMute);
      Interface.CBtn.AddWithoutText(btnOnIdle, btnOnResume, btnOnUse, btnSetUse, btnHide, btnIcon);
      Interface.CBtn.AddWork(() => w_OnLogin(), () => w_DisableUse(), () => w_Monitor(), () => w_Sleep(), () => w_Mute(), () => w_OnIdle(), () => w_OnResume(), () => w_OnUse(), () => w_SetUse(), () => w_Hide(), () => w_Icon());
      Interface.CBtn.AddUpdater(btnOnUse, () => btnOnUse.Text = Translate.Trans.Get("On use") + Str.ArrowDown);
      Interface.CBtn.AddUpdater(btnSetUse, () => btnSetUse.Text = UseSet + " " + Translate.Trans.Get("minutes"));
      Interface.CBtn.AddUpdater(btnIcon, () => btnIcon.Text = Translate.Trans.Get("Notification icon") + Str.ArrowDown);

      panUse.BackColor = Program.DarkGreenColor;

      Interface.CBtn.Set(btnMonitor, Program.Set.TurnMonitorOff);
      Interface.CBtn.Set(btnSleep, Program.Set.SleepOnIdle);
      Interface.CBtn.Set(btnMute, Program.Set.MuteSound);
      // Any choice other than index 0, "Hide nothing", shows this toggle as on.
      Interface.CBtn.Set(btnHide, Program.Set.WhileLocked > 0);
      Interface.CBtn.Set(btnIcon, !Program.Set.HideIcon);

      Interface.Lab.Add(false, labAuto, labLock, labHotkey);
   
      gridUse.Columns[0].HeaderText = Translate.Trans.Get("Day");
      gridUse.Columns[1].HeaderText = Translate.Trans.Get("After (minutes)");

      #region Set

      btnStartOnLogin = new ToolStripMenuItem("Start on login");
      btnProtectSet = new ToolStripMenuItem("Protect settings");
      btnAskPassToQuit = new ToolStripMenuItem("Ask password to quit");
      btnEnableLogs = new ToolStripMenuItem("Enable logging");
      btnUI = new ToolStripMenuItem("Language and UI");
      btnAbout = new ToolStripMenuItem("About") { ShortcutKeys = Keys.F1 };

      btnStartOnLogin.Click += new EventHandler(btnStartOnLogin_Click);
      btnProtectSet.Click += new EventHandler(btnProtectSet_Click);
      btnAskPassToQuit.Click += new EventHandler(btnAskPassToQuit_Click);
      btnEnableLogs.Click += new EventHandler(btnEnableLogs_Click);
      btnUI.Click += new EventHandler(btnUI_Click);
      btnAbout.Click += new EventHandler(btnAbout_Click);
      // The Set menu depends on the build. A store build leaves out "Start on login". An
      // unlicensed build leaves out protection, the quit password and logging.
      if (Sett.Licensed) {
        if (Sett.IsStoreApp) {
          Interface.MenuX.Init(ref MenuSet, this, btnProtectSet, btnAskPassToQuit, btnEnableLogs,
                               Interface.MenuX.Sep,
                               btnUI, btnAbout);
        }
        else {
          Interface.MenuX.Init(ref MenuSet, this, btnStartOnLogin,
                               Interface.MenuX.Sep,
                               btnProtectSet, btnAskPassToQuit, btnEnableLogs,
                               Interface.MenuX.Sep,
                               btnUI, btnAbout);
        }
      }
      else {
        Interface.MenuX.Init(ref MenuSet, this, btnStartOnLogin,
                             Interface.MenuX.Sep,
                             btnUI, btnAbout);
      }

      #endregion

      #region OnIdle

      // The first lambda refreshes the button text and the check marks; the second handles clicks.
      // The trailing values pair with the items by position: minutes at indexes 0-4, a null at
      // index 5, "0" for the movie item at 6, and "-1" for Disable at 7. The click handler reads 0
      // as the movie toggle, any positive value as minutes, and a negative value as disable.
      Interface.MenuX.Init(ref MenuOnIdle, this, () => {
        string w = Translate.Trans.Get("When idle for"),
             min = Str.Space + Translate.Trans.Get("minute"),
             mins = Str.Space + Translate.Trans.Get("minutes");
        if (Program.Set.LockOnIdle) {
          btnOnIdle.Text = w + Str.Space + Program.Set.LockOnIdleAfter + (Program.Set.LockOnIdleAfter == 1 ? min : mins) + Str.ArrowDown;
        }
        else {
          btnOnIdle.Text = Translate.Trans.Get("When idle") + Str.ArrowDown;
        }
        MenuOnIdle.SetItem(0, w + " 1" + min, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 1, false);
        MenuOnIdle.SetItem(1, w + " 2" + mins, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 2, false);
        MenuOnIdle.SetItem(2, w + " 5" + mins, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 5, false);
        MenuOnIdle.SetItem(3, w + " 10" + mins, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 10, false);
        MenuOnIdle.SetItem(4, w + " 15" + mins, Program.Set.LockOnIdle && Program.Set.LockOnIdleAfter == 15, false);
        MenuOnIdle.SetItem(6, @"Not when movies run full-screen (in focus)", !Program.Set.LockOnMovie, true);
        MenuOnIdle.SetItem(7, @"Disable", !Program.Set.LockOnIdle, true);
      }, (sender, e) => {
        var menu = e.ClickedItem as ToolStripMenuItem;
        if (menu != null) {
          int v = MenuOnIdle.ItemIntID(e);
          if (v == 0) {
            // Flips LockOnMovie. The item is checked when movies are excluded, which is when
            // LockOnMovie is false. Returning early leaves the minute checks as they are.
            menu.Checked = !(Program.Set.LockOnMovie = !Program.Set.LockOnMovie);
            return;
          }
          // With 8 items, max is 5, so only the minute items at indexes 0-4 are cleared. The
          // separator, the movie item and Disable are left alone.
          for (int index = 0, max = MenuOnIdle.Items.Count - 3; index < max; index++) {
            (MenuOnIdle.Items[index] as ToolStripMenuItem).Checked = false;
          }
          menu.Checked = true;
          // A minute choice, for example v = 5, stores 5, shows "When idle for 5 minutes" and
          // unchecks Disable. Choosing Disable (v = -1) keeps only Disable checked.
          if (v > 0) {
            Program.Set.LockOnIdleAfter = (byte)v;
            btnOnIdle.Text = Translate.Trans.Get("When idle for") + Str.Space + Program.Set.LockOnIdleAfter + Str.Space + (Program.Set.LockOnIdleAfter == 1 ? Translate.Trans.Get("minute") : Translate.Trans.Get("minutes")) + Str.ArrowDown;
            (MenuOnIdle.Items[MenuOnIdle.Items.Count - 1] as ToolStripMenuItem).Checked = false;
          }
          else {
            btnOnIdle.Text = Translate.Trans.Get("When idle") + Str.ArrowDown;
          }
          // LockOnIdle is true only when a minute value was chosen.
          Interface.CBtn.Set(btnOnIdle, Program.Set.LockOnIdle = v > 0);
        }
      }, "1", "2", "5", "10", "15", null, "0", "-1");

      #endregion

      #region Quick

      // In a licensed build, index 0 toggles hiding the icon and index 1 is a separator. The
      // actions start at index 2, so QuickAction = index - 2; for example, "Lock screen" at index
      // 4 maps to QuickAction 2. The unlicensed menu has no offset.
      if (Sett.Licensed) {
        Interface.MenuX.Init(ref MenuQuick, this, (sender, e) => {
          int v = MenuQuick.ItemIndex(e);
          if (v == 0) {
            // Toggles HideIcon, mirrors it on btnIcon and refreshes the tray icon.
            MenuQuick.Item(0).Checked = Program.Set.HideIcon = !Program.Set.HideIcon;
            Interface.CBtn.Set(btnIcon, !Program.Set.HideIcon);
            Program.UpTrayIcon();
          }
          else if (v > 1) {
            Program.Set.IconLeftClick = (QuickAction)(v - 2);
            // Moves the check to the item for the new action, using the same offset of 2.
            MenuQuick.UncheckItems(2);
            MenuQuick.Item((int)Program.Set.IconLeftClick + 2).Checked = true;
          }
        }, "Hide if hotkeys are set",
            null,
            "(do nothing on left click)",
            "Open quick menu",
            "Lock screen",
            "Desktop blackout",
            "Turn off monitor",
            "Put computer to sleep",
            "Temporarily disable Lock when idle",
            "Open settings");
      }
      else {
        Interface.MenuX.Init(ref MenuQuick, this, (sender, e) => {
          Program.Set.IconLeftClick = (QuickAction)MenuQuick.ItemIndex(e);
          MenuQuick.UncheckItems(0);
          MenuQuick.Item((int)Program.Set.IconLeftClick).Checked = true;
        },
            "(do nothing on left click)",
            "Open quick menu",
            "Lock screen",
            "Desktop blackout",
            "Turn off monitor",
            "Put computer to sleep",
            "Temporarily disable Lock when idle",
            "Open settings");
      }
      // Sets the first check with the same offset the click handlers use, 2 when licensed and 0
      // otherwise.
      MenuQuick.Item((int)Program.Set.IconLeftClick + (Sett.Licensed ? 2 : 0)).Checked = true;

      #endregion

      #region Hide

      // The item index is used directly as the LockAction value. Index 0, "Hide nothing", turns
      // btnHide off.
      Interface.MenuX.Init(ref MenuHide, this, (sender, e) => {
        Program.Set.WhileLocked = (LockAction)MenuHide.ItemIndex(e);
        MenuHide.UncheckItems(0);
        MenuHide.Item((int)Program.Set.WhileLocked).Checked = true;
        Interface.CBtn.Set(btnHide, Program.Set.WhileLocked != 0);
        UpHideText();
      }, "Hide nothing",
         "Minimize windows",
         "Hide windows",
         "Close File Explorer");
      // Keeps btnHide's text equal to the translated name of the current choice whenever the
      // toggle texts are refreshed.
      Interface.CBtn.AddUpdater(btnHide, new MethodInvoker(() => UpHideText()));
      MenuHide.Item((int)Program.Set.WhileLocked).Checked = true;

      #endregion

      #region Resume

      // LockOnResume and UnlockOnResume are never both true after a click. "Do nothing" at index 2
      // clears both of them.
      Interface.MenuX.Init(ref MenuOnResume, this, () => {
        btnOnResume.Text = Translate.Trans.Get("On resume") + Str.ArrowDown;
        MenuOnResume.SetItem(0, @"Lock (if lock on use is disabled)", Program.Set.LockOnResume, true);
        MenuOnResume.SetItem(1, @"Unlock (if not locked on use)", Program.Set.UnlockOnResume, true);
        MenuOnResume.SetItem(2, @"Do nothing", !Program.Set.LockOnResume && !Program.Set.UnlockOnResume, true);
      }, (sender, e) => {
        switch (MenuOnResume.ItemIndex(e)) {
          case 0: Program.Set.LockOnResume = true; Program.Set.UnlockOnResume = false; break;
          case 1: Program.Set.LockOnResume = false; Program.Set.UnlockOnResume = true; break;
          default: Program.Set.LockOnResume = false; Program.Set.UnlockOnResume = false; break;
        }
        // The toggle shows as on if either resume action is set.
        Interface.CBtn.Set(btnOnResume, Program.Set.LockOnResume | Program.Set.UnlockOnResume);
        MenuOnResume.UncheckItems(0);
        (e.ClickedItem as ToolStripMenuItem).Checked = true;
      }, 3);

      #endregion

      // The hotkey grid has Program.HK.Count rows. The row index is the hotkey id passed to
      // Status, StartSetup, Register and Reset. Column 1 shows the current key, and column 2 ("X")
      // is the reset cell that gridHotkeys_CellClick handles.
      Interface.Grid.Add(gridHotkeys, false, false, Program.HK.Count, new MethodInvoker(() => {
        gridHotkeys.Rows[0].SetValues(Translate.Trans.Get("Open quick menu"), Program.HK.Status(0, true), "X");
        gridHotkeys.Rows[1].SetValues(Translate.Trans.Get("Open settings"), Program.HK.Status(1, true), "X");
        gridHotkeys.Rows[2].SetValues(Translate.Trans.Get("Lock screen"), Program.HK.Status(2, true), "X");
        gridHotkeys.Rows[3].SetValues(Translate.Trans.Get("Desktop blackout"), Program.HK.Status(3, true), "X");
        gridHotkeys.Rows[4].SetValues(Translate.Trans.Get("Turn off monitor"), Program.HK.Status(4, true), "X");
        gridHotkeys.Rows[5].SetValues(Translate.Trans.Get("Put computer to sleep"), Program.HK.Status(5, true), "X");
        gridHotkeys.Rows[6].SetValues(Translate.Trans.Get("Temporarily disable Lock when idle"), Program.HK.Status(6, true), "X");
        gridHotkeys.Rows[7].SetValues(Translate.Trans.Get("Close or start File Explorer"), Program.HK.Status(7, true), "X");
      }), null, true);
      // The leave handler ignores its arguments, so calling it with nulls resets the style of
      // every row at startup.
      gridHotkeys_CellMouseLeave(null, null);

      // Rows are rotated to start on Time.FirstDayOfWeek, and OnUse values are stored in 5-minute
      // units. For example, with FirstDayOfWeek = 1 the rows run Monday to Sunday, and the last
      // row shows OnUse[0] * 5.
      Interface.Grid.Add(gridUse, true, false, 7, new MethodInvoker(() => {
        string[] days = Translate.Trans.GetTexts("Sunday", "Monday", "Tuesday", "Wednesday", "Thursday", "Friday", "Saturday");
        int i = Time.FirstDayOfWeek;
        for (int n = 0; n < 7; n++) {
          gridUse.Rows[n].SetValues(days[i], Program.Set.OnUse[i] * 5);
          if (i == 6) { i = 0; } else { i++; }
        }
        gridUse.Columns[0].HeaderText = Translate.Trans.Get("Day");
        gridUse.Columns[1].HeaderText = Translate.Trans.Get("After (minutes)");
      }), panUse, false);

      // Outside a store build, the menu item reflects the registry. LockOnLogin is forced off when
      // startup is not enabled.
      if (!Sett.IsStoreApp) {
        btnStartOnLogin.Enabled = Sett.CanStartup;
        btnStartOnLogin.Checked = Reg.IsStartupEnabled();
        if (!btnStartOnLogin.Checked) { Program.Set.LockOnLogin = false; }
      }
      // The protection checks are set only when an admin password exists. The quit-password check
      // is shown only while protection is on.
      if (UpLockBtns()) {
        if (btnProtectSet.Checked = Program.Set.ProtectSet) {
          btnAskPassToQuit.Checked = Program.Set.AskPassToQuit;
        }
      }
      if (Sett.Licensed) { MenuQuick.Item(0).Checked = Program.Set.HideIcon; }
      Interface.Btn.Set(btnUsers, Program.Set.Users.GotAdminPass);
      // The Users button is hidden when HideUsersButton.txt exists at the path Sett.File gives.
      btnUsers.Visible = IO.Files.Missing(Sett.File("HideUsersButton.txt"));
      btnLogs.Visible = Program.Log.Enabled;
      btnEnableLogs.Checked = Program.Log.Enabled;
    }

    /// <summary>
    /// Maps a gridUse row to its OnUse day index, (FirstDayOfWeek + row) mod 7. For example,
    /// FirstDayOfWeek 1 and row 6 give 7, which becomes 0.
    /// </summary>
    int OnUseIndex(int listIndex) {
      int r = Time.FirstDayOfWeek + listIndex;
      return r >= 7 ? r -= 7 : r;
    }

    #endregion

    #region Events

    private void FormSet_Shown(object sender, EventArgs e) {
      Activate();
      tableMain.Focus();
      Interface.UI.SetMoveForm(this, () => HidePanUse(), tableTop, tableMain, tableOK, tableSet, tableLock, tableHotkeys);
      Interface.Grid.UpdateSize(panUse, gridUse);
      // Auto-sizes once per run, only when no saved layout file exists for this form. AutoSize is
      // turned on to measure the form, then turned off again and the measured size kept, so the
      // user can still resize.
      if (Program.AutoSizeFormSet && IO.Files.Missing(Sett.FormsFile(this))) {
        AutoSize = true;
        Size s = Size;
        Program.AutoSizeFormSet = AutoSize = false;
        Size = s;
      }
      // Hooking this only here means placement changes made before the form is shown do not run
      // the handler.
      LocationChanged += new EventHandler(FormSet_LocationChanged);
    }

    /// <summary>
    /// KeyPreview is set, so this runs before any child control sees the key. While a hotkey row is
    /// being captured, Esc cancels and lone Ctrl, Shift or Alt presses are skipped. A key counts
    /// only with at least one modifier and only if it is not a Windows key. Hotkeys 0 and 1 also
    /// refresh the tray icon after registering.
    /// </summary>
    private void FormSet_KeyDown(object sender, KeyEventArgs e) {
      int hk;
      if (Program.HK.SettingUp(out hk)) {
        if (e.KeyCode == Keys.Escape) { StopSetHotkey(); return; }
        Keys key = (e.KeyCode & Keys.KeyCode);
        if (key == Keys.ControlKey || key == Keys.ShiftKey || key == Keys.Menu) { return; }
        bool ctrl = (e.Modifiers & Keys.Control) == Keys.Control,
          shift = (e.Modifiers & Keys.Shift) == Keys.Shift,
          alt = (e.Modifiers & Keys.Alt) == Keys.Alt;
        if ((ctrl | shift | alt) && key != 0 && key != Keys.LWin && key != Keys.RWin) {
          if (Program.HK.Register(hk, ctrl, shift, alt, false, key) && hk < 2) { Program.UpTrayIcon(); }
          // Capture ends after any accepted combination, even if Register returned false.
          StopSetHotkey();
        }
      }
      else if (e.KeyCode == Keys.F1 && !Program.Lock.Locked) {
        Interface.UI.ShowAbout(true);
      }
    }

    /// <summary>
    /// Moving the window closes the on-use pop-up and cancels hotkey capture.
    /// </summary>
    private void FormSet_LocationChanged(object sender, EventArgs e) {
      this.HidePanUse();
      this.StopSetHotkey();
    }

    /// <summary>
    /// Losing focus does the same as moving the window.
    /// </summary>
    private void FormSet_Deactivate(object sender, EventArgs e) {
      this.HidePanUse();
      this.StopSetHotkey();
    }

    /// <summary>
    /// base.OnFormClosing raises the FormClosing event. FormSet_FormClosing, which saves the
    /// settings, therefore runs only when Program.CanSaveSettings is true.
    /// </summary>
    protected override void OnFormClosing(FormClosingEventArgs e) { if (Program.CanSaveSettings) { base.OnFormClosing(e); } }

    /// <summary>
    /// e.Cancel stays true if Write throws. It is cleared only after a successful write.
    /// </summary>
    private void FormSet_FormClosing(object sender, FormClosingEventArgs e) {
      e.Cancel = true;
      Program.Set.Write(true);
      e.Cancel = false;
    }

    /// <summary>
    /// OK needs no extra step. Yes hides the window and shows the lock later; No quits the program.
    /// </summary>
    private void FormSet_FormClosed(object sender, FormClosedEventArgs e) {
      switch (DialogResult) {
        case DialogResult.Yes: { this.Hide(); Program.Lock.ShowDelayed(LockReason.demand); } break; // Yes to Lock
        case DialogResult.No: Program.Quit(true); break; // No to Quit
      }
    }

    #endregion

    #region Set

    /// <summary>
    /// Enables the auto-lock toggles, protection items, Preview and Lock according to whether an
    /// admin password exists, and returns that fact. In the btnOnUse line, | binds tighter than
    /// &amp;&amp;, so the test reads got &amp;&amp; (IsStoreApp | useOnUse).
    /// </summary>
    bool UpLockBtns() {
      bool got = Program.Set.Users.GotAdminPass;
      Interface.CBtn.Set(btnOnLogin, Program.Set.LockOnLogin, Sett.IsStoreAppOrCanStartup & got);
      Interface.CBtn.Set(btnOnResume, Program.Set.LockOnResume | Program.Set.UnlockOnResume, got);
      Interface.CBtn.Set(btnOnIdle, Program.Set.LockOnIdle, got);
      bool useOnUse = Sett.CanStartup && (Sett.Licensed || !Program.Set.DisableLockOnUse);
      Interface.CBtn.Set(btnOnUse, Program.Set.LockOnUse, got && Sett.IsStoreApp | useOnUse);
      btnProtectSet.Enabled = got;
      btnAskPassToQuit.Enabled = got && Program.Set.ProtectSet;
      Interface.Btn.Set(got, btnPreview, btnLock);
      return got;
    }

    private void HidePanUse() { panUse.Visible = false; tableHotkeys.Focus(); }

    private void w_Users() {
      HidePanUse();
      using (var f = new FormUsers()) { f.ShowDialog(); }
    }

    private void w_SetPass() {
      HidePanUse();
      // Turns startup on only after a password was set. UpLockBtns runs either way to refresh
      // which controls are enabled.
      if (Program.Set.Users.SetAdminPass()) { EnableStartup(); }
      UpLockBtns();
    }

    /// <summary>
    /// The settings window is minimized around the preview lock and then restored and brought to
    /// the front.
    /// </summary>
    private void w_Preview() { // Preview Lock
      HidePanUse();
      WindowState = FormWindowState.Minimized;
      Program.Lock.Show(LockReason.preview);
      WindowState = FormWindowState.Normal;
      Activate();
    }

    private void w_Logs() {
      HidePanUse();
      Form logs;
      // Brings an open log form forward when one is found. A new modal log form is shown only when
      // none exists.
      if (!Interface.Forms.Activate(typeof(FormLog), out logs, true) && logs == null) {
        using (var f = new FormLog()) { f.ShowDialog(); }
      }
    }

    private void w_Set() { HidePanUse(); MenuSet.ShowOnBottomLeft(btnSet); }

    private void w_OK() { DialogResult = DialogResult.OK; Close(); }

    private void w_Lock() { tableMain.Focus(); DialogResult = DialogResult.Yes; Close(); } // Yes to Lock

    private void w_Quit() { DialogResult = DialogResult.No; Close(); } // No to Quit

    /// <summary>
    /// Asks the registry for the opposite state and flips the check only if that succeeds. Turning
    /// startup off also turns off lock on login.
    /// </summary>
    private void btnStartOnLogin_Click(object sender, EventArgs e) {
      if (Reg.SetStartup(!btnStartOnLogin.Checked)) {
        btnStartOnLogin.Checked = !btnStartOnLogin.Checked;
        if (!btnStartOnLogin.Checked) { Interface.CBtn.Set(btnOnLogin, Program.Set.LockOnLogin = false); }
      }
    }

    /// <summary>
    /// Turning protection on needs the admin password; store builds add a warning to the prompt.
    /// Turning it off asks nothing. Unlicensed builds force protection off and disable the item.
    /// The quit password is allowed only while protection is on, and is cleared when protection
    /// goes off.
    /// </summary>
    private void btnProtectSet_Click(object sender, EventArgs e) {
      if (!Program.Set.ProtectSet && !Program.Set.Users.AskAdminPass(Translate.Trans.Get("To protect the settings, your password is required") + (Sett.IsStoreApp ? Str.Join("." + Str.NL + Translate.Trans.Get("Do this if you must but don't forget your password")) : Str.Empty))) {
        return;
      }
      if (Sett.Licensed) {
        btnProtectSet.Checked = Program.Set.ProtectSet = !Program.Set.ProtectSet;
      }
      else {
        btnProtectSet.Enabled = btnProtectSet.Checked = Program.Set.ProtectSet = false;
      }
      btnAskPassToQuit.Enabled = Program.Set.ProtectSet;
      if (!Program.Set.ProtectSet) { btnAskPassToQuit.Checked = Program.Set.AskPassToQuit = false; }
    }

    private void btnAskPassToQuit_Click(object sender, EventArgs e) {
      btnAskPassToQuit.Checked = Program.Set.AskPassToQuit = !Program.Set.AskPassToQuit;
    }

    private void btnEnableLogs_Click(object sender, EventArgs e) {
      btnEnableLogs.Checked = Program.Log.Enabled = !Program.Log.Enabled;
      btnLogs.Visible = Program.Log.Enabled;
    }

    private void btnUI_Click(object sender, EventArgs e) { Interface.UI.ShowSettings(); }

    private void btnAbout_Click(object sender, EventArgs e) { Interface.UI.ShowAbout(false); }

    #endregion

    #region OnUse

    /// <summary>
    /// Turning lock on login on needs EnableStartup to succeed. Turning it off always works.
    /// </summary>
    private void w_OnLogin() { HidePanUse(); if (!Program.Set.LockOnLogin && !EnableStartup()) { return; } Interface.CBtn.Set(btnOnLogin, Program.Set.LockOnLogin = !Program.Set.LockOnLogin); }

    private void w_OnResume() { HidePanUse(); MenuOnResume.ShowOnBottomLeft(btnOnResume); }

    /// <summary>
    /// Sets all 7 days to 0 in both the grid and OnUse. Using the row index as the day index is
    /// harmless here because every value is the same.
    /// </summary>
    private void w_DisableUse() {
      tableUse.Focus();
      gridUse.SuspendLayout();
      for (int n = 0; n < 7; n++) { gridUse.Rows[n].Cells[1].Value = Program.Set.OnUse[n] = 0; }
      gridUse.ResumeLayout();
      Interface.CBtn.Set(btnOnUse, Program.Set.LockOnUse);
    }

    private void w_Monitor() { HidePanUse(); Interface.CBtn.Set(btnMonitor, Program.Set.TurnMonitorOff = !Program.Set.TurnMonitorOff); }

    private void w_Sleep() { HidePanUse(); Interface.CBtn.Set(btnSleep, Program.Set.SleepOnIdle = !Program.Set.SleepOnIdle); }

    private void w_Mute() { HidePanUse(); Interface.CBtn.Set(btnMute, Program.Set.MuteSound = !Program.Set.MuteSound); }

    private void w_OnIdle() { HidePanUse(); MenuOnIdle.ShowOnBottomLeft(btnOnIdle); }

    /// <summary>
    /// Opens the pop-up only with an admin password and when the app is a store build or can start
    /// up. A second click closes it again.
    /// </summary>
    private void w_OnUse() {
      tableSet.Focus();
      if (Program.Set.Users.GotAdminPass && Sett.IsStoreAppOrCanStartup) {
        if (panUse.Visible) { panUse.Visible = false; return; }
        // Converts the button position from tableSet to screen to form coordinates. The pop-up is
        // placed just below the button, with its right edge 3 pixels past the button's right edge.
        Point p = this.PointToClient(tableSet.PointToScreen(btnOnUse.Location));
        panUse.Location = new Point(p.X - panUse.Width + btnOnUse.Width + 3, p.Y + btnOnUse.Height + 3);
        panUse.Visible = true;
      }
    }

    private void w_SetUse() {
      tableUse.Focus();
      gridUse.SuspendLayout();
      // Applies UseSet to every day. For example, 30 minutes is stored as 6.
      for (int n = 0; n < 7; n++) { gridUse.Rows[n].Cells[1].Value = UseSet; Program.Set.OnUse[n] = (byte)(UseSet / 5); }
      gridUse.ResumeLayout();
      Interface.CBtn.Set(btnOnUse, Program.Set.LockOnUse);
      if (Program.Set.LockOnUse) { EnableStartup(); }
    }

    void w_Hide() { HidePanUse(); MenuHide.ShowOnBottomLeft(btnHide); }

    private void w_Icon() { HidePanUse(); MenuQuick.ShowOnBottomLeft(btnIcon); }

    private void UpHideText() {
      btnHide.Text = Translate.Trans.Get(MenuHide.ItemText((int)Program.Set.WhileLocked)) + Str.ArrowDown;
    }

    /// <summary>
    /// Ends any hotkey capture and shows the status text that EndSetup returns in the row being
    /// captured.
    /// </summary>
    private void StopSetHotkey() {
      int hk;
      if (Program.HK.SettingUp(out hk)) { gridHotkeys.Rows[hk].Cells[1].Value = Program.HK.EndSetup(hk); }
    }

    /// <summary>
    /// Column 0 does nothing. In column 1, clicking the row being captured ends capture; clicking
    /// another row ends the current capture and starts one on that row. Column 2 resets the hotkey,
    /// and rows 0 and 1 also refresh the tray icon.
    /// </summary>
    private void gridHotkeys_CellClick(object sender, DataGridViewCellEventArgs e) {
      panUse.Visible = false;
      if (e.ColumnIndex > 0) {
        gridHotkeys.SuspendLayout();
        int row = e.RowIndex;
        if (e.ColumnIndex == 1) { // Edit
          int hk;
          if (Program.HK.SettingUp(out hk)) { // setup
            gridHotkeys.Rows[hk].Cells[1].Value = Program.HK.EndSetup(hk);
            if (hk != row) { gridHotkeys.Rows[row].Cells[1].Value = Program.HK.StartSetup(row); }
          }
          else { // start setup
            gridHotkeys.Rows[row].Cells[1].Value = Program.HK.StartSetup(row);
          }
        }
        else if (e.ColumnIndex == 2) { // Reset
          StopSetHotkey();
          Program.HK.Reset(row);
          gridHotkeys.Rows[row].Cells[1].Value = Program.HK.Status(row, true);
          if (e.RowIndex < 2) { Program.UpTrayIcon(); }
        }
        gridHotkeys.ResumeLayout();
      }
    }

    /// <summary>
    /// Highlights the key and reset cells of the hovered row only when the pointer is over column 1
    /// or 2.
    /// </summary>
    private void gridHotkeys_CellMouseEnter(object sender, DataGridViewCellEventArgs e) {
      if (e.ColumnIndex > 0) {
        var r = gridHotkeys.Rows[e.RowIndex];
        r.Cells[1].Style = r.Cells[2].Style = Interface.Grid.HoverBackStyleR;
      }
    }

    /// <summary>
    /// Resets every row, not just the one left. This lets the constructor call it with null
    /// arguments.
    /// </summary>
    private void gridHotkeys_CellMouseLeave(object sender, DataGridViewCellEventArgs e) {
      for (int index = 0; index < Program.HK.Count; index++) {
        var r = gridHotkeys.Rows[index];
        if (r.Cells[1].Style != Interface.Grid.DefaultStyleR) {
          r.Cells[1].Style = r.Cells[2].Style = Interface.Grid.DefaultStyleR;
        }
      }
    }

    /// <summary>
    /// Succeeds only when the out flag lic is true and startup is on or could be turned on. On
    /// success, non-store builds also check the "Start on login" menu item.
    /// </summary>
    bool EnableStartup() {
      bool r = Reg.IsStartupEnabled(out bool lic);
      if (lic && (r || Reg.SetStartup(true))) {
        if (!Sett.IsStoreApp) { btnStartOnLogin.Checked = true; }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Saves the current minutes in Min, then blanks the cell so typing starts empty.
    /// </summary>
    private void gridUse_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e) {
      Min = int.Parse(gridUse.Rows[e.RowIndex].Cells[1].Value.ToString());
      gridUse.Rows[e.RowIndex].Cells[1].Value = Str.Empty;
    }

    /// <summary>
    /// Limits the value to 0-1275 (255 * 5) and rounds it up to 5-minute steps. For example, 7
    /// gives (7 + 4) / 5 = 2, shown as 10, and 1275 gives 255. Any nonzero result also becomes
    /// UseSet. Text that is not an integer puts Min back. OnUseIndex maps the rotated row to its
    /// day.
    /// </summary>
    private void gridUse_CellEndEdit(object sender, DataGridViewCellEventArgs e) {
      int bmax = byte.MaxValue * 5,
          onuse = -1;
      string v = gridUse.Rows[e.RowIndex].Cells[1].Value == null ? Str.Empty : gridUse.Rows[e.RowIndex].Cells[1].Value.ToString();
      if (int.TryParse(v, out onuse)) {
        if (onuse > bmax) { onuse = bmax; }
        if (onuse < 0) { onuse = 0; }
        byte b = (byte)((onuse + 4) / 5);
        Program.Set.OnUse[OnUseIndex(e.RowIndex)] = b;
        if (b > 0) { UseSet = b * 5; Interface.CBtn.UpdateTexts(btnSetUse); }
        gridUse.Rows[e.RowIndex].Cells[1].Value = b * 5;
        Interface.CBtn.Set(btnOnUse, Program.Set.LockOnUse);
      }
      else { gridUse.Rows[e.RowIndex].Cells[1].Value = Min; }
      if (Program.Set.LockOnUse) { EnableStartup(); }
    }

    private void tableUse_Click(object sender, EventArgs e) { tableUse.Focus(); }

    #endregion

    #region Designer

    protected override void Dispose(bool disposing) { if (disposing && (components != null)) { components.Dispose(); } base.Dispose(disposing); }

    /// <summary>
    /// Builds the designer layout. It wires the grid edit, click and hover handlers and the form's
    /// Shown, KeyDown, Deactivate, FormClosing and FormClosed events. It sets KeyPreview, and sets
    /// DialogResult OK, Yes and No on btnOK, btnLock and btnQuit.
    /// </summary>
    private void InitializeComponent() {
      this.tableTop = new System.Windows.Forms.TableLayoutPanel();
      this.btnSetPass = new System.Windows.Forms.Button();
      this.btnSet = new System.Windows.Forms.Button();
      this.btnLogs = new System.Windows.Forms.Button();
      this.btnPreview = new System.Windows.Forms.Button();
      this.tableOK = new System.Windows.Forms.TableLayoutPanel();
      this.btnOK = new System.Windows.Forms.Button();
      this.btnLock = new System.Windows.Forms.Button();
      this.btnQuit = new System.Windows.Forms.Button();
      this.tableMain = new System.Windows.Forms.TableLayoutPanel();
      this.tableSet = new System.Windows.Forms.TableLayoutPanel();
      this.btnOnIdle = new System.Windows.Forms.Button();
      this.btnOnResume = new System.Windows.Forms.Button();
      this.btnOnLogin = new System.Windows.Forms.Button();
      this.labAuto = new System.Windows.Forms.Label();
      this.btnOnUse = new System.Windows.Forms.Button();
      this.tableLock = new System.Windows.Forms.TableLayoutPanel();
      this.btnHide = new System.Windows.Forms.Button();
      this.btnMute = new System.Windows.Forms.Button();
      this.labLock = new System.Windows.Forms.Label();
      this.btnSleep = new System.Windows.Forms.Button();
      this.btnMonitor = new System.Windows.Forms.Button();
      this.tableHotkeys = new System.Windows.Forms.TableLayoutPanel();
      this.gridHotkeys = new System.Windows.Forms.DataGridView();
      this.colHk = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colSet = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colDis = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.btnIcon = new System.Windows.Forms.Button();
      this.labHotkey = new System.Windows.Forms.Label();
      this.panUse = new System.Windows.Forms.Panel();
      this.tableUse = new System.Windows.Forms.TableLayoutPanel();
      this.gridUse = new System.Windows.Forms.DataGridView();
      this.colDay = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.colMins = new System.Windows.Forms.DataGridViewTextBoxColumn();
      this.btnDisableUse = new System.Windows.Forms.Button();
      this.btnSetUse = new System.Windows.Forms.Button();
      this.btnUsers = new System.Windows.Forms.Button();
      this.tableTop.SuspendLayout();
      this.tableOK.SuspendLayout();
      this.tableMain.SuspendLayout();
      this.tableSet.SuspendLayout();
      this.tableLock.SuspendLayout();
      this.tableHotkeys.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridHotkeys)).BeginInit();
      this.panUse.SuspendLayout();
      this.tableUse.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridUse)).BeginInit();
      this.SuspendLayout();
      // 
      // tableTop
      // 
      this.tableTop.AutoSize = true;
      this.tableTop.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableTop.ColumnCount = 6;
      this.tableTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableTop.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableTop.Controls.Add(this.btnSet, 5, 0);
      this.tableTop.Controls.Add(this.btnLogs, 4, 0);
      this.tableTop.Controls.Add(this.btnPreview, 3, 0);
      this.tableTop.Controls.Add(this.btnUsers, 0, 0);
      this.tableTop.Controls.Add(this.btnSetPass, 1, 0);
      this.tableTop.Dock = System.Windows.Forms.DockStyle.Top;
      this.tableTop.Location = new System.Drawing.Point(0, 0);
      this.tableTop.Name = "tableTop";
      this.tableTop.Padding = new System.Windows.Forms.Padding(10);
      this.tableTop.RowCount = 1;
      this.tableTop.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableTop.Size = new System.Drawing.Size(778, 68);
      this.tableTop.TabIndex = 0;
      // 
      // btnSetPass
      // 
      this.btnSetPass.AutoSize = true;
      this.btnSetPass.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnSetPass.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnSetPass.Location = new System.Drawing.Point(94, 13);
      this.btnSetPass.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
      this.btnSetPass.Name = "btnSetPass";
      this.btnSetPass.Padding = new System.Windows.Forms.Padding(5);
      this.btnSetPass.Size = new System.Drawing.Size(128, 42);
      this.btnSetPass.TabIndex = 1;
      this.btnSetPass.Text = "Set password";
      // 
      // btnSet
      // 
      this.btnSet.AutoSize = true;
      this.btnSet.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnSet.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnSet.Location = new System.Drawing.Point(718, 13);
      this.btnSet.Name = "btnSet";
      this.btnSet.Padding = new System.Windows.Forms.Padding(5);
      this.btnSet.Size = new System.Drawing.Size(47, 42);
      this.btnSet.TabIndex = 4;
      this.btnSet.Text = "三";
      this.btnSet.UseVisualStyleBackColor = false;
      // 
      // btnLogs
      // 
      this.btnLogs.AutoSize = true;
      this.btnLogs.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnLogs.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnLogs.Location = new System.Drawing.Point(644, 13);
      this.btnLogs.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnLogs.Name = "btnLogs";
      this.btnLogs.Padding = new System.Windows.Forms.Padding(5);
      this.btnLogs.Size = new System.Drawing.Size(66, 42);
      this.btnLogs.TabIndex = 3;
      this.btnLogs.Text = "Logs";
      this.btnLogs.UseVisualStyleBackColor = false;
      // 
      // btnPreview
      // 
      this.btnPreview.AutoSize = true;
      this.btnPreview.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnPreview.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnPreview.Location = new System.Drawing.Point(551, 13);
      this.btnPreview.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnPreview.Name = "btnPreview";
      this.btnPreview.Padding = new System.Windows.Forms.Padding(5);
      this.btnPreview.Size = new System.Drawing.Size(85, 42);
      this.btnPreview.TabIndex = 2;
      this.btnPreview.Text = "Preview";
      this.btnPreview.UseVisualStyleBackColor = false;
      // 
      // tableOK
      // 
      this.tableOK.AutoSize = true;
      this.tableOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableOK.ColumnCount = 4;
      this.tableOK.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableOK.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableOK.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableOK.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableOK.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableOK.Controls.Add(this.btnOK, 3, 0);
      this.tableOK.Controls.Add(this.btnLock, 1, 0);
      this.tableOK.Controls.Add(this.btnQuit, 0, 0);
      this.tableOK.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.tableOK.Location = new System.Drawing.Point(0, 476);
      this.tableOK.Name = "tableOK";
      this.tableOK.Padding = new System.Windows.Forms.Padding(10);
      this.tableOK.RowCount = 1;
      this.tableOK.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableOK.Size = new System.Drawing.Size(778, 68);
      this.tableOK.TabIndex = 0;
      // 
      // btnOK
      // 
      this.btnOK.AutoSize = true;
      this.btnOK.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOK.Location = new System.Drawing.Point(622, 13);
      this.btnOK.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
      this.btnOK.Name = "btnOK";
      this.btnOK.Padding = new System.Windows.Forms.Padding(50, 5, 50, 5);
      this.btnOK.Size = new System.Drawing.Size(143, 42);
      this.btnOK.TabIndex = 7;
      this.btnOK.Text = "OK";
      this.btnOK.UseVisualStyleBackColor = false;
      // 
      // btnLock
      // 
      this.btnLock.AutoSize = true;
      this.btnLock.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnLock.DialogResult = System.Windows.Forms.DialogResult.Yes;
      this.btnLock.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnLock.Location = new System.Drawing.Point(81, 13);
      this.btnLock.Margin = new System.Windows.Forms.Padding(5, 3, 3, 3);
      this.btnLock.Name = "btnLock";
      this.btnLock.Padding = new System.Windows.Forms.Padding(5);
      this.btnLock.Size = new System.Drawing.Size(117, 42);
      this.btnLock.TabIndex = 6;
      this.btnLock.Text = "Lock screen";
      this.btnLock.UseVisualStyleBackColor = false;
      // 
      // btnQuit
      // 
      this.btnQuit.AutoSize = true;
      this.btnQuit.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnQuit.DialogResult = System.Windows.Forms.DialogResult.No;
      this.btnQuit.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnQuit.Location = new System.Drawing.Point(13, 13);
      this.btnQuit.Name = "btnQuit";
      this.btnQuit.Padding = new System.Windows.Forms.Padding(5);
      this.btnQuit.Size = new System.Drawing.Size(60, 42);
      this.btnQuit.TabIndex = 5;
      this.btnQuit.Text = "Quit";
      this.btnQuit.UseVisualStyleBackColor = false;
      // 
      // tableMain
      // 
      this.tableMain.AutoSize = true;
      this.tableMain.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableMain.ColumnCount = 3;
      this.tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
      this.tableMain.Controls.Add(this.tableSet, 1, 0);
      this.tableMain.Controls.Add(this.tableLock, 1, 1);
      this.tableMain.Controls.Add(this.tableHotkeys, 0, 2);
      this.tableMain.Dock = System.Windows.Forms.DockStyle.Top;
      this.tableMain.Location = new System.Drawing.Point(0, 68);
      this.tableMain.Name = "tableMain";
      this.tableMain.RowCount = 3;
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.Size = new System.Drawing.Size(778, 372);
      this.tableMain.TabIndex = 1;
      // 
      // tableSet
      // 
      this.tableSet.AutoSize = true;
      this.tableSet.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableSet.ColumnCount = 4;
      this.tableSet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableSet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableSet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableSet.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableSet.Controls.Add(this.btnOnIdle, 2, 1);
      this.tableSet.Controls.Add(this.btnOnResume, 1, 1);
      this.tableSet.Controls.Add(this.btnOnLogin, 0, 1);
      this.tableSet.Controls.Add(this.labAuto, 0, 0);
      this.tableSet.Controls.Add(this.btnOnUse, 3, 1);
      this.tableSet.Location = new System.Drawing.Point(145, 3);
      this.tableSet.Name = "tableSet";
      this.tableSet.RowCount = 2;
      this.tableSet.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableSet.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableSet.Size = new System.Drawing.Size(368, 68);
      this.tableSet.TabIndex = 0;
      // 
      // btnOnIdle
      // 
      this.btnOnIdle.AutoSize = true;
      this.btnOnIdle.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnOnIdle.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOnIdle.Location = new System.Drawing.Point(197, 33);
      this.btnOnIdle.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnOnIdle.Name = "btnOnIdle";
      this.btnOnIdle.Size = new System.Drawing.Size(91, 32);
      this.btnOnIdle.TabIndex = 5;
      this.btnOnIdle.Text = "When idle";
      this.btnOnIdle.UseVisualStyleBackColor = false;
      // 
      // btnOnResume
      // 
      this.btnOnResume.AutoSize = true;
      this.btnOnResume.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnOnResume.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOnResume.Location = new System.Drawing.Point(90, 33);
      this.btnOnResume.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnOnResume.Name = "btnOnResume";
      this.btnOnResume.Size = new System.Drawing.Size(99, 32);
      this.btnOnResume.TabIndex = 6;
      this.btnOnResume.Text = "On resume";
      this.btnOnResume.UseVisualStyleBackColor = false;
      // 
      // btnOnLogin
      // 
      this.btnOnLogin.AutoSize = true;
      this.btnOnLogin.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnOnLogin.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOnLogin.Location = new System.Drawing.Point(3, 33);
      this.btnOnLogin.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnOnLogin.Name = "btnOnLogin";
      this.btnOnLogin.Size = new System.Drawing.Size(79, 32);
      this.btnOnLogin.TabIndex = 4;
      this.btnOnLogin.Text = "On login";
      this.btnOnLogin.UseVisualStyleBackColor = false;
      // 
      // labAuto
      // 
      this.labAuto.AutoSize = true;
      this.tableSet.SetColumnSpan(this.labAuto, 4);
      this.labAuto.Location = new System.Drawing.Point(3, 0);
      this.labAuto.Name = "labAuto";
      this.labAuto.Padding = new System.Windows.Forms.Padding(5);
      this.labAuto.Size = new System.Drawing.Size(85, 30);
      this.labAuto.TabIndex = 7;
      this.labAuto.Text = "Auto lock";
      // 
      // btnOnUse
      // 
      this.btnOnUse.AutoSize = true;
      this.btnOnUse.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnOnUse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnOnUse.Location = new System.Drawing.Point(296, 33);
      this.btnOnUse.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
      this.btnOnUse.Name = "btnOnUse";
      this.btnOnUse.Size = new System.Drawing.Size(72, 32);
      this.btnOnUse.TabIndex = 5;
      this.btnOnUse.Text = "On use";
      this.btnOnUse.UseVisualStyleBackColor = false;
      // 
      // tableLock
      // 
      this.tableLock.AutoSize = true;
      this.tableLock.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableLock.ColumnCount = 4;
      this.tableLock.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLock.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLock.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLock.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableLock.Controls.Add(this.btnHide, 2, 1);
      this.tableLock.Controls.Add(this.btnMute, 1, 1);
      this.tableLock.Controls.Add(this.labLock, 0, 0);
      this.tableLock.Controls.Add(this.btnSleep, 1, 1);
      this.tableLock.Controls.Add(this.btnMonitor, 0, 1);
      this.tableLock.Location = new System.Drawing.Point(145, 77);
      this.tableLock.Name = "tableLock";
      this.tableLock.RowCount = 3;
      this.tableLock.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLock.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableLock.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableLock.Size = new System.Drawing.Size(488, 88);
      this.tableLock.TabIndex = 1;
      // 
      // btnHide
      // 
      this.btnHide.AutoSize = true;
      this.btnHide.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnHide.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnHide.Location = new System.Drawing.Point(377, 33);
      this.btnHide.Margin = new System.Windows.Forms.Padding(3, 3, 0, 3);
      this.btnHide.Name = "btnHide";
      this.btnHide.Size = new System.Drawing.Size(111, 32);
      this.btnHide.TabIndex = 8;
      this.btnHide.Text = "Hide nothing";
      this.btnHide.UseVisualStyleBackColor = false;
      // 
      // btnMute
      // 
      this.btnMute.AutoSize = true;
      this.btnMute.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnMute.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnMute.Location = new System.Drawing.Point(264, 33);
      this.btnMute.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnMute.Name = "btnMute";
      this.btnMute.Size = new System.Drawing.Size(105, 32);
      this.btnMute.TabIndex = 4;
      this.btnMute.Text = "Mute sound";
      this.btnMute.UseVisualStyleBackColor = false;
      // 
      // labLock
      // 
      this.labLock.AutoSize = true;
      this.tableLock.SetColumnSpan(this.labLock, 4);
      this.labLock.Location = new System.Drawing.Point(3, 0);
      this.labLock.Name = "labLock";
      this.labLock.Padding = new System.Windows.Forms.Padding(5);
      this.labLock.Size = new System.Drawing.Size(110, 30);
      this.labLock.TabIndex = 7;
      this.labLock.Text = "While it locks";
      // 
      // btnSleep
      // 
      this.btnSleep.AutoSize = true;
      this.btnSleep.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnSleep.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnSleep.Location = new System.Drawing.Point(144, 33);
      this.btnSleep.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnSleep.Name = "btnSleep";
      this.btnSleep.Size = new System.Drawing.Size(112, 32);
      this.btnSleep.TabIndex = 5;
      this.btnSleep.Text = "Sleep on idle";
      this.btnSleep.UseVisualStyleBackColor = false;
      // 
      // btnMonitor
      // 
      this.btnMonitor.AutoSize = true;
      this.btnMonitor.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnMonitor.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnMonitor.Location = new System.Drawing.Point(3, 33);
      this.btnMonitor.Margin = new System.Windows.Forms.Padding(3, 3, 5, 3);
      this.btnMonitor.Name = "btnMonitor";
      this.btnMonitor.Size = new System.Drawing.Size(133, 32);
      this.btnMonitor.TabIndex = 6;
      this.btnMonitor.Text = "Turn off monitor";
      this.btnMonitor.UseVisualStyleBackColor = false;
      // 
      // tableHotkeys
      // 
      this.tableHotkeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableHotkeys.AutoSize = true;
      this.tableHotkeys.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableHotkeys.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40))))) ;
      this.tableHotkeys.ColumnCount = 2;
      this.tableMain.SetColumnSpan(this.tableHotkeys, 3);
      this.tableHotkeys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableHotkeys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableHotkeys.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableHotkeys.Controls.Add(this.gridHotkeys, 0, 1);
      this.tableHotkeys.Controls.Add(this.btnIcon, 1, 0);
      this.tableHotkeys.Controls.Add(this.labHotkey, 0, 0);
      this.tableHotkeys.Location = new System.Drawing.Point(30, 168);
      this.tableHotkeys.Margin = new System.Windows.Forms.Padding(30, 0, 30, 0);
      this.tableHotkeys.Name = "tableHotkeys";
      this.tableHotkeys.Padding = new System.Windows.Forms.Padding(3, 2, 3, 0);
      this.tableHotkeys.RowCount = 2;
      this.tableHotkeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableHotkeys.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableHotkeys.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
      this.tableHotkeys.Size = new System.Drawing.Size(718, 204);
      this.tableHotkeys.TabIndex = 2;
      // 
      // gridHotkeys
      // 
      this.gridHotkeys.AllowUserToAddRows = false;
      this.gridHotkeys.AllowUserToDeleteRows = false;
      this.gridHotkeys.AllowUserToResizeColumns = false;
      this.gridHotkeys.AllowUserToResizeRows = false;
      this.gridHotkeys.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.gridHotkeys.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.gridHotkeys.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32))))) ;
      this.gridHotkeys.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.gridHotkeys.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
      this.gridHotkeys.ColumnHeadersHeight = 34;
      this.gridHotkeys.ColumnHeadersVisible = false;
      this.gridHotkeys.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colHk,
            this.colSet,
            this.colDis});
      this.tableHotkeys.SetColumnSpan(this.gridHotkeys, 2);
      this.gridHotkeys.EditMode = System.Windows.Forms.DataGridViewEditMode.EditProgrammatically;
      this.gridHotkeys.Location = new System.Drawing.Point(6, 43);
      this.gridHotkeys.MultiSelect = false;
      this.gridHotkeys.Name = "gridHotkeys";
      this.gridHotkeys.RowHeadersVisible = false;
      this.gridHotkeys.RowHeadersWidth = 62;
      this.gridHotkeys.RowTemplate.Height = 28;
      this.gridHotkeys.ScrollBars = System.Windows.Forms.ScrollBars.None;
      this.gridHotkeys.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.gridHotkeys.ShowCellToolTips = false;
      this.gridHotkeys.Size = new System.Drawing.Size(706, 158);
      this.gridHotkeys.StandardTab = true;
      this.gridHotkeys.TabIndex = 12;
      this.gridHotkeys.CellClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridHotkeys_CellClick);
      this.gridHotkeys.CellMouseEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridHotkeys_CellMouseEnter);
      this.gridHotkeys.CellMouseLeave += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridHotkeys_CellMouseLeave);
      // 
      // colHk
      // 
      this.colHk.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
      this.colHk.HeaderText = "";
      this.colHk.MinimumWidth = 8;
      this.colHk.Name = "colHk";
      this.colHk.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // colSet
      // 
      this.colSet.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.colSet.HeaderText = "";
      this.colSet.MinimumWidth = 8;
      this.colSet.Name = "colSet";
      this.colSet.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colSet.Width = 8;
      // 
      // colDis
      // 
      this.colDis.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.colDis.HeaderText = "";
      this.colDis.MinimumWidth = 8;
      this.colDis.Name = "colDis";
      this.colDis.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colDis.Width = 8;
      // 
      // btnIcon
      // 
      this.btnIcon.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.btnIcon.AutoSize = true;
      this.btnIcon.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnIcon.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnIcon.Location = new System.Drawing.Point(579, 5);
      this.btnIcon.Name = "btnIcon";
      this.btnIcon.Size = new System.Drawing.Size(133, 32);
      this.btnIcon.TabIndex = 13;
      this.btnIcon.Text = "Notification icon";
      this.btnIcon.UseVisualStyleBackColor = false;
      // 
      // labHotkey
      // 
      this.labHotkey.AutoSize = true;
      this.labHotkey.Location = new System.Drawing.Point(6, 2);
      this.labHotkey.Name = "labHotkey";
      this.labHotkey.Padding = new System.Windows.Forms.Padding(5);
      this.labHotkey.Size = new System.Drawing.Size(77, 30);
      this.labHotkey.TabIndex = 8;
      this.labHotkey.Text = "Hotkeys";
      // 
      // panUse
      // 
      this.panUse.AutoSize = true;
      this.panUse.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.panUse.Controls.Add(this.tableUse);
      this.panUse.Location = new System.Drawing.Point(300, 300);
      this.panUse.Name = "panUse";
      this.panUse.Padding = new System.Windows.Forms.Padding(1);
      this.panUse.Size = new System.Drawing.Size(248, 223);
      this.panUse.TabIndex = 3;
      // 
      // tableUse
      // 
      this.tableUse.AutoSize = true;
      this.tableUse.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.tableUse.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(40)))), ((int)(((byte)(40)))), ((int)(((byte)(40))))) ;
      this.tableUse.ColumnCount = 3;
      this.tableUse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableUse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableUse.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
      this.tableUse.Controls.Add(this.gridUse, 0, 0);
      this.tableUse.Controls.Add(this.btnDisableUse, 0, 1);
      this.tableUse.Controls.Add(this.btnSetUse, 2, 1);
      this.tableUse.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableUse.Location = new System.Drawing.Point(1, 1);
      this.tableUse.Name = "tableUse";
      this.tableUse.Padding = new System.Windows.Forms.Padding(10);
      this.tableUse.RowCount = 2;
      this.tableUse.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableUse.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableUse.Size = new System.Drawing.Size(246, 221);
      this.tableUse.TabIndex = 1;
      this.tableUse.Click += new System.EventHandler(this.tableUse_Click);
      // 
      // gridUse
      // 
      this.gridUse.AllowUserToAddRows = false;
      this.gridUse.AllowUserToDeleteRows = false;
      this.gridUse.AllowUserToResizeColumns = false;
      this.gridUse.AllowUserToResizeRows = false;
      this.gridUse.Anchor = System.Windows.Forms.AnchorStyles.Right;
      this.gridUse.AutoSizeRowsMode = System.Windows.Forms.DataGridViewAutoSizeRowsMode.AllCells;
      this.gridUse.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(32)))), ((int)(((byte)(32)))), ((int)(((byte)(32))))) ;
      this.gridUse.BorderStyle = System.Windows.Forms.BorderStyle.None;
      this.gridUse.ClipboardCopyMode = System.Windows.Forms.DataGridViewClipboardCopyMode.Disable;
      this.gridUse.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.None;
      this.gridUse.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
      this.gridUse.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colDay,
            this.colMins});
      this.tableUse.SetColumnSpan(this.gridUse, 3);
      this.gridUse.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
      this.gridUse.EnableHeadersVisualStyles = false;
      this.gridUse.Location = new System.Drawing.Point(13, 13);
      this.gridUse.Margin = new System.Windows.Forms.Padding(3, 3, 3, 10);
      this.gridUse.Name = "gridUse";
      this.gridUse.RowHeadersVisible = false;
      this.gridUse.RowHeadersWidth = 62;
      this.gridUse.RowTemplate.Height = 28;
      this.gridUse.ScrollBars = System.Windows.Forms.ScrollBars.None;
      this.gridUse.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
      this.gridUse.ShowCellToolTips = false;
      this.gridUse.Size = new System.Drawing.Size(220, 150);
      this.gridUse.StandardTab = true;
      this.gridUse.TabIndex = 3;
      this.gridUse.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.gridUse_CellBeginEdit);
      this.gridUse.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridUse_CellEndEdit);
      // 
      // colDay
      // 
      this.colDay.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.colDay.HeaderText = "Day";
      this.colDay.MinimumWidth = 100;
      this.colDay.Name = "colDay";
      this.colDay.ReadOnly = true;
      this.colDay.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      // 
      // colMins
      // 
      this.colMins.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
      this.colMins.HeaderText = "After (minutes)";
      this.colMins.MinimumWidth = 100;
      this.colMins.Name = "colMins";
      this.colMins.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
      this.colMins.Width = 118;
      // 
      // btnDisableUse
      // 
      this.btnDisableUse.AutoSize = true;
      this.btnDisableUse.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnDisableUse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnDisableUse.Location = new System.Drawing.Point(14, 176);
      this.btnDisableUse.Margin = new System.Windows.Forms.Padding(4, 3, 10, 3);
      this.btnDisableUse.Name = "btnDisableUse";
      this.btnDisableUse.Size = new System.Drawing.Size(74, 32);
      this.btnDisableUse.TabIndex = 6;
      this.btnDisableUse.Text = "Disable";
      this.btnDisableUse.UseVisualStyleBackColor = false;
      // 
      // btnSetUse
      // 
      this.btnSetUse.AutoSize = true;
      this.btnSetUse.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnSetUse.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnSetUse.Location = new System.Drawing.Point(133, 176);
      this.btnSetUse.Margin = new System.Windows.Forms.Padding(10, 3, 4, 3);
      this.btnSetUse.Name = "btnSetUse";
      this.btnSetUse.Size = new System.Drawing.Size(99, 32);
      this.btnSetUse.TabIndex = 5;
      this.btnSetUse.Text = "30 minutes";
      this.btnSetUse.UseVisualStyleBackColor = false;
      // 
      // btnUsers
      // 
      this.btnUsers.AutoSize = true;
      this.btnUsers.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
      this.btnUsers.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      this.btnUsers.Location = new System.Drawing.Point(13, 13);
      this.btnUsers.Name = "btnUsers";
      this.btnUsers.Padding = new System.Windows.Forms.Padding(5);
      this.btnUsers.Size = new System.Drawing.Size(73, 42);
      this.btnUsers.TabIndex = 5;
      this.btnUsers.Text = "Users";
      // 
      // FormSet
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(9F, 20F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(48)))), ((int)(((byte)(48)))), ((int)(((byte)(48))))) ;
      this.ClientSize = new System.Drawing.Size(778, 544);
      this.Controls.Add(this.panUse);
      this.Controls.Add(this.tableOK);
      this.Controls.Add(this.tableMain);
      this.Controls.Add(this.tableTop);
      this.DoubleBuffered = true;
      this.ForeColor = System.Drawing.Color.White;
      this.KeyPreview = true;
      this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
      this.MinimumSize = new System.Drawing.Size(600, 180);
      this.Name = "FormSet";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "ScreenBlur";
      this.Deactivate += new System.EventHandler(this.FormSet_Deactivate);
      this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormSet_FormClosing);
      this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.FormSet_FormClosed);
      this.Shown += new System.EventHandler(this.FormSet_Shown);
      this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormSet_KeyDown);
      this.tableTop.ResumeLayout(false);
      this.tableTop.PerformLayout();
      this.tableOK.ResumeLayout(false);
      this.tableOK.PerformLayout();
      this.tableMain.ResumeLayout(false);
      this.tableMain.PerformLayout();
      this.tableSet.ResumeLayout(false);
      this.tableSet.PerformLayout();
      this.tableLock.ResumeLayout(false);
      this.tableLock.PerformLayout();
      this.tableHotkeys.ResumeLayout(false);
      this.tableHotkeys.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridHotkeys)).EndInit();
      this.panUse.ResumeLayout(false);
      this.panUse.PerformLayout();
      this.tableUse.ResumeLayout(false);
      this.tableUse.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.gridUse)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    /// <summary>
    /// Controls created in InitializeComponent and used by the handlers above.
    /// </summary>
    System.ComponentModel.IContainer components;
    TableLayoutPanel tableTop;
    Button btnSetPass;
    Button btnSet;
    Button btnLogs;
    TableLayoutPanel tableOK;
    Button btnLock;
    Button btnQuit;
    Button btnOK;
    Button btnPreview;
    TableLayoutPanel tableMain;
    TableLayoutPanel tableSet;
    Button btnOnLogin;
    Button btnOnResume;
    Label labAuto;
    TableLayoutPanel tableLock;
    Button btnSleep;
    Button btnMonitor;
    Button btnMute;
    Label labLock;
    Button btnHide;
    Button btnOnIdle;
    DataGridView gridHotkeys;
    TableLayoutPanel tableHotkeys;
    Label labHotkey;
    Button btnIcon;
    Button btnOnUse;
    Panel panUse;
    TableLayoutPanel tableUse;
    Button btnDisableUse;
    DataGridView gridUse;
    Button btnSetUse;
    DataGridViewTextBoxColumn colDay;
    DataGridViewTextBoxColumn colMins;
    DataGridViewTextBoxColumn colHk;
    DataGridViewTextBoxColumn colSet;
    DataGridViewTextBoxColumn colDis;
    private Button btnUsers;
  }
}
