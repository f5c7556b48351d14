/*
 * A topmost, borderless form that covers every monitor, hides the desktop behind a coloured or
 * image background, and stays open until an unlock path calls CloseNow. Unlock paths are a typed
 * password, a swipe, a scheduled time, or a click while in preview. The constructor loads settings
 * and translated text, builds the action menu and images, and positions controls. Shown then
 * starts logging, the optional schedule menu, the swipe handlers and the one-second timerCont.
 * timerCont re-activates the form, hides an idle cursor, writes the status text and countdown, and
 * powers the monitor down. FormClosing cancels every close until CloseNow has cleared Locked.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Security.Permissions;
using System.Text;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Drawing;
using IDS;
using IDS.API;
using IDS.Interface;
using IDS.IO;
using IDS.Threads;
using IDS.Translate;
namespace ScreenBlur
{
    internal class FormBlur : Form
    {
        /// <summary>
        /// Starts as preview; the constructor overwrites it with the reason it is given.
        /// </summary>
        internal readonly LockReason Reason = LockReason.preview;

        /// <summary>
        /// Fixed in the constructor. In preview nothing is logged, a click on btnUser closes the
        /// form, the mouse is not pulled back, and the customization panel may be shown.
        /// </summary>
        private readonly bool Preview;

        /// <summary>
        /// True only outside preview, when licensed (or DisableLockOnUse on Windows 7 or later),
        /// and only while HideUserButton.txt exists in the settings folder.
        /// </summary>
        private readonly bool HideUserButton;

        /// <summary>
        /// Instance creation time. Elapsed time from here drives the periodic Activate and the
        /// scheduled-unlock countdown.
        /// </summary>
        private readonly DateTime LockTime = DateTime.Now;

        /// <summary>
        /// Translated once in the constructor so the dialog and timer handlers can reuse them
        /// without further Trans lookups.
        /// </summary>
        private readonly string SUPP;

        private readonly string FILES;

        /// <summary>
        /// Built in OpenFileDialog filter form, as description|pattern pairs. The first pair
        /// combines every supported extension.
        /// </summary>
        private readonly string FILTER;

        private readonly string SELECT;

        private readonly string CAPS;

        private readonly string PREVIEW;

        /// <summary>
        /// Rolling buffer of the most recent printable keys, never longer than Program.MaxPassLen.
        /// It is checked for a password after every key.
        /// </summary>
        private readonly StringBuilder Pass = new StringBuilder();

        /// <summary>
        /// Readonly, but assigned in the constructor through the ref argument of MenuX.InitSlim.
        /// </summary>
        private readonly MenuX MenuAction;

        /// <summary>
        /// Set only by SetUnlockSpan. When true, timerCont counts UnlockSpan down and closes the
        /// form when it runs out.
        /// </summary>
        private bool AutoUnlock;

        /// <summary>
        /// Mirrors the effect of this form's Cursor.Hide/Cursor.Show calls so that the two stay
        /// paired.
        /// </summary>
        private bool CursorVisible = true;

        /// <summary>
        /// True while a file or colour dialog is open. It stops DoActivate and the cursor hiding
        /// from fighting the dialog.
        /// </summary>
        private bool DialogVisible;

        /// <summary>
        /// Cleared only in CloseNow. While it is true, FormClosing cancels every close and
        /// Deactivate pulls the form back.
        /// </summary>
        private bool Locked = true;

        /// <summary>
        /// Tracks whether timerCont has turned the monitor off, so that the off call is made once
        /// per idle period.
        /// </summary>
        private bool MonitorIsOn = true;

        /// <summary>
        /// Recomputed on every timerCont tick as Env.IdleTime above 7000. It blocks DoActivate and
        /// triggers the monitor-off step.
        /// </summary>
        private bool UserIdle;

        /// <summary>
        /// Set the first time the form loses activation while locked. After that, ShowCursor
        /// restarts timerMouseMove whenever the cursor reappears.
        /// </summary>
        private bool Deactivated;

        /// <summary>
        /// Cursor position sampled on the previous timerCont tick. An unchanged value means the
        /// mouse is still and the cursor can be hidden.
        /// </summary>
        private Point MousePos = new Point(0, 0);

        /// <summary>
        /// Square centred on the mouse-down point, with a side of twice UnlockOnSwipeLength. Empty
        /// means no swipe is in progress or its start was rejected.
        /// </summary>
        private Rectangle MouseSwipeRect = Rectangle.Empty;

        /// <summary>
        /// One minute and one second, added only to the remaining time shown to the user, never to
        /// the unlock test itself.
        /// </summary>
        private TimeSpan ExtraSpan = new TimeSpan(0, 1, 1);

        private TimeSpan UnlockSpan;

        /// <summary>
        /// Created in Shown only for on-demand locks with at least one configured span. Every use
        /// outside that path checks it for null.
        /// </summary>
        private MenuX MenuUnlock;

        protected override CreateParams CreateParams
        {
            [SecurityPermission(SecurityAction.LinkDemand, Flags = SecurityPermissionFlag.UnmanagedCode)]
            get
            {
                CreateParams createParams = base.CreateParams;
                // WS_EX_COMPOSITED makes Windows paint the window and its children bottom-to-top
                // with double buffering, which cuts flicker when the full-screen background and
                // controls repaint.
                createParams.ExStyle |= Win32.WS_EX_COMPOSITED;
                return createParams;
            }
        }

        /// <summary>
        /// Preview is derived from reason before any control is configured, because button
        /// visibility, panel visibility and the front image source all depend on it.
        /// </summary>
        internal FormBlur(LockReason reason)
        {
            InitializeComponent();
            Font = Sett.Font;
            SUPP = Trans.Get("Supported files");
            FILES = Trans.Get("files");
            // Produces, for example, "Supported files|*.png;*.jpeg;*.jpg;*.bmp|PNG files
            // (*.png)|*.png|…", with the translated word for files in each pair.
            FILTER = SUPP + "|*.png;*.jpeg;*.jpg;*.bmp|PNG " + FILES + " (*.png)|*.png|JPEG " + FILES +
                     " (*.jpeg;*.jpg)|*.jpeg;*.jpg|Bitmap " + FILES + " (*.bmp)|*.bmp";
            SELECT = Trans.Get("Select a PNG, JPEG or Bitmap file");
            CAPS = Trans.Get("Caps Lock is active");
            PREVIEW = Trans.Get("Locked in preview mode") + Str.NL + Trans.Get("Click here to unlock");
            Reason = reason;
            Preview = Reason == LockReason.preview;
            var canHideUserButton = !Preview;
            // && binds tighter than ||, so this reads Licensed || (DisableLockOnUse && Windows 7
            // or later).
            canHideUserButton = canHideUserButton && (Sett.Licensed || Program.Set.DisableLockOnUse && OS.OSVersion >= OS.Version.Seven);
            HideUserButton = canHideUserButton && File.Exists(Sett.File("HideUserButton.txt", false));
            btnUser.Visible = !HideUserButton;
            if (Preview && !HideUserButton)
            {
                btnUser.Text = PREVIEW;
            }

            // The bold font is applied only when the family offers a bold style; otherwise new
            // Font would throw.
            panBlur.Visible = CanCustomize;
            if (CanCustomize && Font.FontFamily.IsStyleAvailable(FontStyle.Bold))
            {
                panBlur.Font = new Font(Font, FontStyle.Bold);
            }

            // The four entries map to cases 0–3 in list order. The handler returns focus to the
            // picture box, as every handler here does, so no button or menu keeps keyboard focus.
            MenuX.InitSlim(ref MenuAction, this, delegate(object sender, ToolStripItemClickedEventArgs e)
            {
                pboxIM.Focus();
                var index = MenuAction.Items.IndexOf(e.ClickedItem);
                // Shown can insert a "Schedule unlock after" item and a separator at the top,
                // which makes the count 6. Indexes then shift by 2, so "Shut down" at index 4
                // becomes case 2. A click on the inserted item gives -2 and matches no case.
                var actionIndex = MenuAction.Items.Count > 4 ? index - 2 : index;
                switch (actionIndex)
                {
                    case 0:
                        Program.Log.SystemSleepRequested();
                        OS.Suspend(PowerState.Suspend, true, false, false);
                        break;
                    case 1:
                        Program.Log.UserLogOffRequested();
                        Run.LogOff(true, false);
                        break;
                    case 2:
                        Program.Log.SystemShutDownRequested();
                        Run.ShutDown(true, false);
                        break;
                    case 3:
                        Program.Log.SystemRestartRequested();
                        Run.Restart(true, false);
                        break;
                }
            }, new[]
            {
                "Sleep",
                "Log off",
                "Shut down",
                "Restart"
            });
            MenuAction.Opening += MenuAction_Opening;
            // Any key closes the menu, so typing returns to the password buffer in
            // FormBlur_KeyPress.
            MenuAction.PreviewKeyDown += MenuAction_PreviewKeyDown;
            // A licensed on-demand lock with an image argument shows that file instead of the
            // saved front image. The argument is cleared so it is used only once.
            if (Sett.Licensed && Reason == LockReason.demand && Program.GotLockIm)
            {
                SetFrontIm(Program.Args[1]);
                Program.Args[1] = Str.Empty;
            }
            else
            {
                UpFrontIm(false);
            }

            UpBackIm(false);
            BackColor = Program.Set.BackColor;
            // Opacity is stored as a percentage, so 84 becomes 0.84.
            Opacity = Program.Set.Opacity / 100.0;
            // The swatches and slider are initialised only when the panel is visible;
            // TbOpacity_ValueChanged ignores this assignment because the slider is not focused.
            if (CanCustomize)
            {
                SetBtnBg(btnBackColor, Program.Set.BackColor);
                SetBtnBg(btnFrontColor, Program.Set.FrontColor);
                tbOpacity.Value = Program.Set.Opacity;
            }

            // This replaces the preview prompt set above. timerCont writes the status or preview
            // text again on its first tick.
            btnUser.Text = Sett.Product;
            UpdateLocations();
        }

        /// <summary>
        /// Customization is offered only in preview, and only when licensed or DisableLockOnUse is
        /// on.
        /// </summary>
        private bool CanCustomize => Preview && (Sett.Licensed || Program.Set.DisableLockOnUse);

        /// <summary>
        /// Passing false lets small cursor jitter around MousePos keep the cursor hidden; see
        /// ShowCursor.
        /// </summary>
        private void FormBlur_MouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor(false);
        }

        private void BtnUser_MouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor(true);
        }

        /// <summary>
        /// In preview the button itself unlocks. Otherwise it opens the power menu under the
        /// button.
        /// </summary>
        private void BtnUser_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            if (Preview)
            {
                CloseNow();
                return;
            }

            MenuAction.ShowOnBottomRight(btnUser);
        }

        /// <summary>
        /// A menu narrower than the button is widened to match, and the right padding stretches
        /// each item. For example, a 200-pixel button and a 120-pixel first item give right padding
        /// 79.
        /// </summary>
        private void MenuAction_Opening(object sender, CancelEventArgs e)
        {
            MenuX.SetPadding(MenuAction);
            if (MenuAction.Width > btnUser.Width)
            {
                return;
            }

            var padding = new Padding(0, 2, btnUser.Width - MenuAction.Items[0].Width - 1, 2);
            MenuAction.MinimumSize = new Size(btnUser.Width, 0);
            foreach (ToolStripItem toolStripItem in MenuAction.Items)
            {
                toolStripItem.Padding = padding;
            }
        }

        private void MenuAction_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            MenuAction.Close();
        }

        /// <summary>
        /// A chosen name starting with "__" clears the background instead of loading it. Any other
        /// file is copied into BgImPath unless it already lives there, recorded in the settings
        /// with layout reset to Tile, and reloaded.
        /// </summary>
        private void BtnBackIm_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            DialogVisible = true;
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = Program.BgImPath;
                openFileDialog.Title = SELECT;
                openFileDialog.Filter = FILTER;
                openFileDialog.AddExtension = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if (File.Exists(openFileDialog.FileName))
                        {
                            if (openFileDialog.SafeFileName.StartsWith("__"))
                            {
                                BackgroundImage?.Dispose();
                                Program.BackIm?.Dispose();
                                BackgroundImage = null;
                                Program.BackIm = null;
                                Program.Set.SelectedBackIm = Str.Empty;
                            }
                            else
                            {
                                string copyPath = Program.BgImPath + openFileDialog.SafeFileName;
                                if (openFileDialog.FileName != copyPath)
                                {
                                    // Without overwrite, File.Copy throws if a file of that name
                                    // already exists; the catch below reports it through UI.Say.
                                    File.Copy(openFileDialog.FileName, copyPath);
                                }

                                Program.Set.SelectedBackIm = openFileDialog.SafeFileName;
                                Program.Set.BackLayout = 0;
                                UpBackIm(true);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex);
                    }
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Names starting with "_" toggle only between Tile (0) and Stretch (2). Other images cycle
        /// through 0–4, matching UpBackLayout.
        /// </summary>
        private void BtnBackImFit_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            if (BackgroundImage == null)
            {
                return;
            }

            if (Program.Set.SelectedBackIm.StartsWith("_"))
            {
                if (Program.Set.BackLayout == 0)
                {
                    Program.Set.BackLayout = 2;
                }
                else
                {
                    Program.Set.BackLayout = 0;
                }
            }
            else if (Program.Set.BackLayout < 4)
            {
                Program.Set.BackLayout++;
            }
            else
            {
                Program.Set.BackLayout = 0;
            }

            UpBackLayout();
        }

        private void BtnBackColor_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            DialogVisible = true;
            using (var colorDialog = new ColorDialog())
            {
                // The chained assignment sets all three dialog flags to true.
                colorDialog.AnyColor = colorDialog.SolidColorOnly = colorDialog.FullOpen = true;
                colorDialog.Color = Program.Set.BackColor;
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    Program.Set.BackColor = colorDialog.Color;
                    BackColor = Program.Set.BackColor;
                    SetBtnBg(btnBackColor, Program.Set.BackColor);
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Swaps the two colours. The back image is then rebuilt through UpBackIm(true), as in
        /// BtnFrontColor_Click, because FrontColor has changed.
        /// </summary>
        private void LabSwap_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            Color backColor = Program.Set.BackColor;
            Program.Set.BackColor = Program.Set.FrontColor;
            Program.Set.FrontColor = backColor;
            BackColor = Program.Set.BackColor;
            SetBtnBg(btnBackColor, Program.Set.BackColor);
            UpBackIm(true);
            SetBtnBg(btnFrontColor, Program.Set.FrontColor);
        }

        /// <summary>
        /// Unlike BtnBackIm_Click, the "__" clear test runs before the existence check.
        /// </summary>
        private void BtnFrontIm_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            DialogVisible = true;
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.InitialDirectory = Program.FrontImPath;
                openFileDialog.Title = SELECT;
                openFileDialog.Filter = FILTER;
                openFileDialog.AddExtension = false;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    try
                    {
                        if (openFileDialog.SafeFileName.StartsWith("__"))
                        {
                            pboxIM.Image?.Dispose();
                            Program.FrontIm?.Dispose();
                            pboxIM.Image = null;
                            Program.FrontIm = null;
                            Program.Set.SelectedFrontIm = Str.Empty;
                        }
                        else if (File.Exists(openFileDialog.FileName))
                        {
                            string copyPath = Program.FrontImPath + openFileDialog.SafeFileName;
                            if (openFileDialog.FileName != copyPath)
                            {
                                File.Copy(openFileDialog.FileName, copyPath);
                            }

                            Program.Set.SelectedFrontIm = openFileDialog.SafeFileName;
                            UpFrontIm(true);
                        }
                    }
                    catch (Exception ex)
                    {
                        UI.Say(ex);
                    }
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Cycles FrontLayout through 0–3, which UpFrontLayout maps to picture box size modes.
        /// </summary>
        private void BtnFrontImFit_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            if (pboxIM.Image == null)
            {
                return;
            }

            if (Program.Set.FrontLayout < 3)
            {
                Program.Set.FrontLayout++;
            }
            else
            {
                Program.Set.FrontLayout = 0;
            }

            UpFrontLayout();
        }

        private void BtnFrontColor_Click(object sender, EventArgs e)
        {
            pboxIM.Focus();
            DialogVisible = true;
            using (var colorDialog = new ColorDialog())
            {
                colorDialog.AnyColor = colorDialog.SolidColorOnly = colorDialog.FullOpen = true;
                colorDialog.Color = Program.Set.FrontColor;
                if (colorDialog.ShowDialog() == DialogResult.OK)
                {
                    Program.Set.FrontColor = colorDialog.Color;
                    UpBackIm(true);
                    SetBtnBg(btnFrontColor, Program.Set.FrontColor);
                }
            }

            DialogVisible = false;
        }

        /// <summary>
        /// Only user drags count. The constructor sets Value while the slider is unfocused, so that
        /// value is not written back. The designer range 68–100 gives Opacity 0.68–1.0.
        /// </summary>
        private void TbOpacity_ValueChanged(object sender, EventArgs e)
        {
            if (!tbOpacity.Focused)
            {
                return;
            }

            Program.Set.Opacity = (byte)tbOpacity.Value;
            Opacity = Program.Set.Opacity / 100.0;
        }

        /// <summary>
        /// Coordinates are relative to the sender (the form or pboxIM), but edges are always
        /// measured against pboxIM's size. A point counts as on the edge when it lies within the
        /// configured margin of any side.
        /// </summary>
        private void Swipe_MouseDown(object sender, MouseEventArgs e)
        {
            int swipe = Program.Set.UnlockOnSwipeLength;
            int swipeX2 = swipe * 2;
            Point mp = e.Location;

            bool isOnEdge() => mp.X < Program.Set.UnlockOnSwipeLeftEdge ||
                               mp.X > pboxIM.Width - Program.Set.UnlockOnSwipeRightEdge ||
                               mp.Y < Program.Set.UnlockOnSwipeTopEdge ||
                               mp.Y > pboxIM.Height - Program.Set.UnlockOnSwipeBottomEdge;

            void setStart()
            {
                // With a swipe length of 100 and a press at (500,400), the rectangle is
                // (400,300,200,200).
                MouseSwipeRect = new Rectangle(mp.X - swipe, mp.Y - swipe, swipeX2, swipeX2);
            }
            // anywhere always starts a swipe. edgeOnly and justStartOnEdge need the press on an
            // edge. justEndOnEdge needs it off the edge. A rejected start leaves the rectangle
            // Empty so MouseUp ignores the release.
            if (Program.Set.UnlockOnSwipeType == SwipeType.anywhere)
            {
                setStart();
                return;
            }

            if (Program.Set.UnlockOnSwipeType == SwipeType.edgeOnly ||
                Program.Set.UnlockOnSwipeType == SwipeType.justStartOnEdge)
            {
                if (isOnEdge())
                {
                    setStart();
                    return;
                }

                MouseSwipeRect = Rectangle.Empty;
                return;
            }

            if (Program.Set.UnlockOnSwipeType == SwipeType.justEndOnEdge)
            {
                if (isOnEdge())
                {
                    MouseSwipeRect = Rectangle.Empty;
                    return;
                }

                setStart();
            }
        }

        /// <summary>
        /// Unlocks when the release lands outside MouseSwipeRect and also satisfies the end rule
        /// for the swipe type.
        /// </summary>
        private void Swipe_MouseUp(object sender, MouseEventArgs e)
        {
            if (MouseSwipeRect == Rectangle.Empty)
            {
                return;
            }

            Point mp = e.Location;

            bool isOnEdge() =>
                mp.X < Program.Set.UnlockOnSwipeLeftEdge ||
                mp.X > pboxIM.Width - Program.Set.UnlockOnSwipeRightEdge ||
                mp.Y < Program.Set.UnlockOnSwipeTopEdge ||
                mp.Y > pboxIM.Height - Program.Set.UnlockOnSwipeBottomEdge;

            void unlock()
            {
                // Rectangle.Contains excludes the right and bottom edges. With the rectangle
                // (400,300,200,200), a release at (600,400) unlocks, but one at (400,400) does
                // not.
                if (MouseSwipeRect.Contains(e.Location))
                {
                    return;
                }

                if (!Preview)
                {
                    Program.Log.ScreenUnlocked();
                }
                CloseNow();
            }
            if (Program.Set.UnlockOnSwipeType == SwipeType.anywhere)
            {
                unlock();
                return;
            }

            // edgeOnly and justEndOnEdge must end on an edge; justStartOnEdge must end off it.
            if (Program.Set.UnlockOnSwipeType == SwipeType.edgeOnly ||
                Program.Set.UnlockOnSwipeType == SwipeType.justEndOnEdge)
            {
                if (!isOnEdge())
                {
                    return;
                }

                unlock();
                return;
            }

            if (Program.Set.UnlockOnSwipeType == SwipeType.justStartOnEdge && !isOnEdge())
            {
                unlock();
            }
        }

        private IContainer components;

        /// <summary>
        /// Its 200 ms ticks keep pulling the cursor back over btnUser; Activation and ShowCursor
        /// enable it, and cursor hiding in timerCont disables it.
        /// </summary>
        private Timer timerMouseMove;

        /// <summary>
        /// Fires 5 s after Shown enables it, and then removes the schedule-unlock option.
        /// </summary>
        private Timer timerUnlock;

        /// <summary>
        /// One-second heartbeat started in Shown and by TimerUpdate_Tick.
        /// </summary>
        public Timer timerCont;

        /// <summary>
        /// Runs every 500 ms once enabled; its handler disables it again and restarts timerCont.
        /// </summary>
        public Timer timerUpdate;

        private Button btnUser;

        private PictureBox pboxIM;

        private Button btnBackColor;

        private Button btnBackIm;

        private Button btnBackImFit;

        private TableLayoutPanel tableBlur;

        private Button btnFrontColor;

        private Button btnFrontImFit;

        private Button btnFrontIm;

        private TrackBar tbOpacity;

        private Label labSwap;

        private Panel panBlur;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The slider spans all seven columns of the third row and is limited to
        /// 68–100. The form is borderless, topmost, hidden from the taskbar and previews keys, so
        /// FormBlur_KeyPress sees every key.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            btnUser = new Button();
            pboxIM = new PictureBox();
            timerCont = new Timer(components);
            timerUpdate = new Timer(components);
            timerMouseMove = new Timer(components);
            timerUnlock = new Timer(components);
            btnBackColor = new Button();
            btnBackIm = new Button();
            btnBackImFit = new Button();
            tableBlur = new TableLayoutPanel();
            tbOpacity = new TrackBar();
            btnFrontImFit = new Button();
            btnFrontIm = new Button();
            labSwap = new Label();
            btnFrontColor = new Button();
            panBlur = new Panel();
            ((ISupportInitialize)pboxIM).BeginInit();
            tableBlur.SuspendLayout();
            ((ISupportInitialize)tbOpacity).BeginInit();
            panBlur.SuspendLayout();
            SuspendLayout();
            // btnUser
            btnUser.AutoSize = true;
            btnUser.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnUser.BackColor = Color.Black;
            btnUser.FlatAppearance.BorderColor = Color.Gray;
            btnUser.FlatAppearance.BorderSize = 2;
            btnUser.FlatAppearance.MouseDownBackColor = Color.Black;
            btnUser.FlatAppearance.MouseOverBackColor = Color.Black;
            btnUser.FlatStyle = FlatStyle.Flat;
            btnUser.ForeColor = Color.White;
            btnUser.Location = new Point(10, 10);
            btnUser.Name = "btnUser";
            btnUser.Size = new Size(35, 34);
            btnUser.TabIndex = 1;
            btnUser.Text = "...";
            btnUser.UseVisualStyleBackColor = false;
            btnUser.Click += BtnUser_Click;
            btnUser.MouseEnter += BtnUser_MouseEnter;
            btnUser.MouseLeave += BtnUser_MouseLeave;
            btnUser.MouseMove += BtnUser_MouseMove;
            // pboxIM
            pboxIM.BackColor = Color.Transparent;
            pboxIM.ErrorImage = null;
            pboxIM.InitialImage = null;
            pboxIM.Location = new Point(0, 0);
            pboxIM.Name = "pboxIM";
            pboxIM.Size = new Size(100, 50);
            pboxIM.TabIndex = 4;
            pboxIM.TabStop = false;
            pboxIM.MouseMove += PboxIM_MouseMove;
            // timerCont
            timerCont.Interval = 1000;
            timerCont.Tick += TimerCont_Tick;
            // timerUpdate
            timerUpdate.Interval = 500;
            timerUpdate.Tick += TimerUpdate_Tick;
            // timerMouseMove
            timerMouseMove.Interval = 200;
            timerMouseMove.Tick += TimerMouseMove_Tick;
            // timerUnlock
            timerUnlock.Interval = 5000;
            timerUnlock.Tick += TimerUnlock_Tick;
            // btnBackColor
            btnBackColor.AutoSize = true;
            btnBackColor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnBackColor.BackColor = Color.Black;
            btnBackColor.FlatAppearance.BorderColor = Color.Gray;
            btnBackColor.FlatAppearance.BorderSize = 2;
            btnBackColor.FlatAppearance.MouseDownBackColor = Color.Black;
            btnBackColor.FlatAppearance.MouseOverBackColor = Color.Black;
            btnBackColor.FlatStyle = FlatStyle.Flat;
            btnBackColor.ForeColor = Color.Black;
            btnBackColor.Location = new Point(100, 8);
            btnBackColor.Name = "btnBackColor";
            btnBackColor.Padding = new Padding(2);
            btnBackColor.Size = new Size(39, 38);
            btnBackColor.TabIndex = 4;
            btnBackColor.Text = "...";
            btnBackColor.UseVisualStyleBackColor = false;
            btnBackColor.Click += BtnBackColor_Click;
            btnBackColor.MouseEnter += BtnBackColor_MouseEnter;
            btnBackColor.MouseLeave += BtnBackColor_MouseLeave;
            // btnBackIm
            btnBackIm.AutoSize = true;
            btnBackIm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnBackIm.BackColor = Color.Black;
            btnBackIm.FlatAppearance.BorderColor = Color.Gray;
            btnBackIm.FlatAppearance.BorderSize = 2;
            btnBackIm.FlatAppearance.MouseDownBackColor = Color.Black;
            btnBackIm.FlatAppearance.MouseOverBackColor = Color.Black;
            btnBackIm.FlatStyle = FlatStyle.Flat;
            btnBackIm.Location = new Point(263, 8);
            btnBackIm.Name = "btnBackIm";
            btnBackIm.Padding = new Padding(2);
            btnBackIm.Size = new Size(39, 38);
            btnBackIm.TabIndex = 8;
            btnBackIm.Text = "...";
            btnBackIm.UseVisualStyleBackColor = false;
            btnBackIm.Click += BtnBackIm_Click;
            btnBackIm.MouseEnter += BtnBackIm_MouseEnter;
            btnBackIm.MouseLeave += BtnBackIm_MouseLeave;
            // btnBackImFit
            btnBackImFit.AutoSize = true;
            btnBackImFit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnBackImFit.BackColor = Color.Black;
            btnBackImFit.FlatAppearance.BorderColor = Color.Gray;
            btnBackImFit.FlatAppearance.BorderSize = 2;
            btnBackImFit.FlatAppearance.MouseDownBackColor = Color.Black;
            btnBackImFit.FlatAppearance.MouseOverBackColor = Color.Black;
            btnBackImFit.FlatStyle = FlatStyle.Flat;
            btnBackImFit.Location = new Point(216, 8);
            btnBackImFit.Name = "btnBackImFit";
            btnBackImFit.Padding = new Padding(0, 2, 0, 2);
            btnBackImFit.Size = new Size(41, 38);
            btnBackImFit.TabIndex = 7;
            btnBackImFit.Text = "<>";
            btnBackImFit.UseVisualStyleBackColor = false;
            btnBackImFit.Click += BtnBackImFit_Click;
            btnBackImFit.MouseEnter += BtnBackImFit_MouseEnter;
            btnBackImFit.MouseLeave += BtnBackImFit_MouseLeave;
            // tableBlur
            tableBlur.AutoSize = true;
            tableBlur.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            tableBlur.BackColor = Color.Black;
            tableBlur.ColumnCount = 7;
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.ColumnStyles.Add(new ColumnStyle());
            tableBlur.Controls.Add(tbOpacity, 0, 2);
            tableBlur.Controls.Add(btnFrontImFit, 1, 0);
            tableBlur.Controls.Add(btnFrontIm, 0, 0);
            tableBlur.Controls.Add(btnBackImFit, 5, 0);
            tableBlur.Controls.Add(btnBackColor, 2, 0);
            tableBlur.Controls.Add(labSwap, 3, 0);
            tableBlur.Controls.Add(btnFrontColor, 4, 0);
            tableBlur.Controls.Add(btnBackIm, 6, 0);
            tableBlur.Dock = DockStyle.Fill;
            tableBlur.ForeColor = Color.White;
            tableBlur.GrowStyle = TableLayoutPanelGrowStyle.FixedSize;
            tableBlur.Location = new Point(2, 2);
            tableBlur.Name = "tableBlur";
            tableBlur.Padding = new Padding(5, 5, 5, 0);
            tableBlur.RowCount = 3;
            tableBlur.RowStyles.Add(new RowStyle());
            tableBlur.RowStyles.Add(new RowStyle(SizeType.Absolute, 20f));
            tableBlur.RowStyles.Add(new RowStyle());
            tableBlur.Size = new Size(310, 144);
            tableBlur.TabIndex = 1;
            tableBlur.SetColumnSpan(tbOpacity, 7);
            // tbOpacity
            tbOpacity.Dock = DockStyle.Fill;
            tbOpacity.LargeChange = 4;
            tbOpacity.Location = new Point(8, 72);
            tbOpacity.Maximum = 100;
            tbOpacity.Minimum = 68;
            tbOpacity.Name = "tbOpacity";
            tbOpacity.Size = new Size(294, 69);
            tbOpacity.SmallChange = 2;
            tbOpacity.TabIndex = 9;
            tbOpacity.TickFrequency = 4;
            tbOpacity.TickStyle = TickStyle.Both;
            tbOpacity.Value = 84;
            tbOpacity.ValueChanged += TbOpacity_ValueChanged;
            // btnFrontImFit
            btnFrontImFit.AutoSize = true;
            btnFrontImFit.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnFrontImFit.BackColor = Color.Black;
            btnFrontImFit.FlatAppearance.BorderColor = Color.Gray;
            btnFrontImFit.FlatAppearance.BorderSize = 2;
            btnFrontImFit.FlatAppearance.MouseDownBackColor = Color.Black;
            btnFrontImFit.FlatAppearance.MouseOverBackColor = Color.Black;
            btnFrontImFit.FlatStyle = FlatStyle.Flat;
            btnFrontImFit.Location = new Point(53, 8);
            btnFrontImFit.Name = "btnFrontImFit";
            btnFrontImFit.Padding = new Padding(0, 2, 0, 2);
            btnFrontImFit.Size = new Size(41, 38);
            btnFrontImFit.TabIndex = 3;
            btnFrontImFit.Text = "<>";
            btnFrontImFit.UseVisualStyleBackColor = false;
            btnFrontImFit.Click += BtnFrontImFit_Click;
            btnFrontImFit.MouseEnter += BtnFrontImFit_MouseEnter;
            btnFrontImFit.MouseLeave += BtnFrontImFit_MouseLeave;
            // btnFrontIm
            btnFrontIm.AutoSize = true;
            btnFrontIm.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnFrontIm.BackColor = Color.Black;
            btnFrontIm.FlatAppearance.BorderColor = Color.Gray;
            btnFrontIm.FlatAppearance.BorderSize = 2;
            btnFrontIm.FlatAppearance.MouseDownBackColor = Color.Black;
            btnFrontIm.FlatAppearance.MouseOverBackColor = Color.Black;
            btnFrontIm.FlatStyle = FlatStyle.Flat;
            btnFrontIm.Location = new Point(8, 8);
            btnFrontIm.Name = "btnFrontIm";
            btnFrontIm.Padding = new Padding(2);
            btnFrontIm.Size = new Size(39, 38);
            btnFrontIm.TabIndex = 2;
            btnFrontIm.Text = "...";
            btnFrontIm.UseVisualStyleBackColor = false;
            btnFrontIm.Click += BtnFrontIm_Click;
            btnFrontIm.MouseEnter += BtnFrontIm_MouseEnter;
            btnFrontIm.MouseLeave += BtnFrontIm_MouseLeave;
            // labSwap
            labSwap.AutoSize = true;
            labSwap.ForeColor = Color.Gray;
            labSwap.Location = new Point(145, 5);
            labSwap.Name = "labSwap";
            labSwap.Padding = new Padding(2, 0, 0, 2);
            labSwap.Size = new Size(20, 22);
            labSwap.TabIndex = 5;
            labSwap.Text = "=";
            labSwap.Click += LabSwap_Click;
            labSwap.MouseEnter += LabSwap_MouseEnter;
            labSwap.MouseLeave += LabSwap_MouseLeave;
            // btnFrontColor
            btnFrontColor.AutoSize = true;
            btnFrontColor.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnFrontColor.BackColor = Color.Black;
            btnFrontColor.FlatAppearance.BorderColor = Color.Gray;
            btnFrontColor.FlatAppearance.BorderSize = 2;
            btnFrontColor.FlatAppearance.MouseDownBackColor = Color.Black;
            btnFrontColor.FlatAppearance.MouseOverBackColor = Color.Black;
            btnFrontColor.FlatStyle = FlatStyle.Flat;
            btnFrontColor.ForeColor = Color.Black;
            btnFrontColor.Location = new Point(171, 8);
            btnFrontColor.Name = "btnFrontColor";
            btnFrontColor.Padding = new Padding(2);
            btnFrontColor.Size = new Size(39, 38);
            btnFrontColor.TabIndex = 6;
            btnFrontColor.Text = "...";
            btnFrontColor.UseVisualStyleBackColor = false;
            btnFrontColor.Click += BtnFrontColor_Click;
            btnFrontColor.MouseEnter += BtnFrontColor_MouseEnter;
            btnFrontColor.MouseLeave += BtnFrontColor_MouseLeave;
            // panBlur
            panBlur.AutoSize = true;
            panBlur.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            panBlur.BackColor = Color.Gray;
            panBlur.Controls.Add(tableBlur);
            panBlur.Location = new Point(10, 100);
            panBlur.Name = "panBlur";
            panBlur.Padding = new Padding(2);
            panBlur.Size = new Size(314, 148);
            panBlur.TabIndex = 5;
            // FormBlur
            AutoScaleDimensions = new SizeF(9f, 20f);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.Black;
            ClientSize = new Size(300, 300);
            ControlBox = false;
            Controls.Add(panBlur);
            Controls.Add(btnUser);
            Controls.Add(pboxIM);
            FormBorderStyle = FormBorderStyle.None;
            KeyPreview = true;
            Name = "FormBlur";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            TopMost = true;
            Deactivate += FormBlur_Deactivate;
            FormClosing += FormBlur_FormClosing;
            Shown += FormBlur_Shown;
            KeyPress += FormBlur_KeyPress;
            MouseMove += FormBlur_MouseMove;
            ((ISupportInitialize)pboxIM).EndInit();
            tableBlur.ResumeLayout(false);
            tableBlur.PerformLayout();
            ((ISupportInitialize)tbOpacity).EndInit();
            panBlur.ResumeLayout(false);
            panBlur.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Shown, not the constructor, is where locking is logged and the timers and menus are
        /// armed, so they start only once the window is on screen.
        /// </summary>
        private void FormBlur_Shown(object sender, EventArgs ev)
        {
            pboxIM.Focus();
            if (!Preview)
            {
                Program.Log.ScreenLocked(Reason);
            }

            // Each span is a minute count. A label shows days only when present: 90 gives "01:30"
            // and 1500 gives "1 day + 01:00".
            string[] autoUnlockSpans = GetAutoUnlockSpans();
            if (Reason == LockReason.demand && autoUnlockSpans.Length > 0)
            {
                MenuX.InitSlim(ref MenuUnlock, this, delegate()
                {
                    for (var i = 0; i < MenuUnlock.Items.Count; i++)
                    {
                        var timeSpan = TimeSpan.FromMinutes(MenuUnlock.ItemIntID(i));
                        var text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00");
                        MenuUnlock.Items[i].Text = timeSpan.Days == 0
                            ? text
                            : timeSpan.Days + " " + Trans.Get(timeSpan.Days == 1 ? "day" : "days") + " + " + text;
                    }
                }, delegate(object s, ToolStripItemClickedEventArgs e)
                {
                    pboxIM.Focus();
                    var timeSpan = TimeSpan.FromMinutes(MenuUnlock.ItemIntID(e));
                    // The countdown starts only if the lock file was written with the end time.
                    if (Program.WriteLockFile(DateTime.Now + timeSpan))
                    {
                        SetUnlockSpan(timeSpan);
                    }
                }, autoUnlockSpans);
                MenuAction.SuspendLayout();
                MenuAction.Items.Insert(0, new ToolStripSeparator());
                MenuAction.Items.Insert(0, new ToolStripMenuItem(Trans.Get("Schedule unlock after"))
                {
                    Padding = MenuX.Pad,
                    DropDown = MenuUnlock
                });
                MenuAction.ResumeLayout();
                // The schedule menu also opens on a right-click anywhere on the form.
                pboxIM.ContextMenuStrip = ContextMenuStrip = MenuUnlock;
                // Arms TimerUnlock_Tick, which withdraws the schedule option a few seconds later.
                timerUnlock.Enabled = true;
            }

            // Swipe handlers go on the form and on pboxIM, since the picture box covers the
            // primary working area and takes its mouse events.
            if (Program.Set.UnlockOnSwipe)
            {
                MouseDown += Swipe_MouseDown;
                MouseUp += Swipe_MouseUp;
                pboxIM.MouseDown += Swipe_MouseDown;
                pboxIM.MouseUp += Swipe_MouseUp;
            }

            timerCont.Enabled = true;
            BringToFront();
            Activate();
            pboxIM.Focus();
        }

        /// <summary>
        /// Once unlocked, losing focus is allowed. Before that, every deactivation tries to take
        /// the foreground back.
        /// </summary>
        private void FormBlur_Deactivate(object sender, EventArgs e)
        {
            if (!Locked)
            {
                return;
            }

            Deactivated = true;
            Activation();
        }

        private void FormBlur_KeyPress(object sender, KeyPressEventArgs e)
        {
            // The Caps Lock warning is appended once, detected by the trailing newline.
            // timerCont's next rewrite of the button text removes it.
            if (Control.IsKeyLocked(Keys.Capital) && !btnUser.Text.EndsWith(Str.NL))
            {
                btnUser.Text += Str.NLL + CAPS + Str.NL;
            }

            // Each printable key drops the oldest character when the buffer is full, appends the
            // new one and checks the result. With MaxPassLen 4 and "abcd", typing e checks "bcde"
            // with length 4.
            var length = Pass.Length;
            if (!char.IsControl(e.KeyChar))
            {
                if (length == Program.MaxPassLen)
                {
                    Pass.Remove(0, 1);
                    length--;
                }

                Pass.Append(e.KeyChar);
                if (Program.Set.Users.Unlock(Pass.ToString(), length + 1, Reason))
                {
                    CloseNow();
                    return;
                }
            }
            else if (e.KeyChar == '\b' && length > 0)
            {
                Pass.Remove(length - 1, 1);
            }
        }

        /// <summary>
        /// The cursor is restored before the Locked check, so it reappears on an allowed close.
        /// </summary>
        private void FormBlur_FormClosing(object sender, FormClosingEventArgs e)
        {
            ShowCursor(true);
            if (!Locked)
            {
                return;
            }

            // During Windows shutdown the close is still cancelled. After a 2 s blocking wait,
            // Env.LockStation is called.
            if (e.CloseReason == CloseReason.WindowsShutDown)
            {
                e.Cancel = true;
                Th.Wait(2000);
                Env.LockStation();
                return;
            }

            e.Cancel = true;
        }

        /// <summary>
        /// Waits until the process responds, then relayouts and hands control back to timerCont. A
        /// failure also resumes timerCont so the heartbeat never stops.
        /// </summary>
        private void TimerUpdate_Tick(object sender, EventArgs e)
        {
            try
            {
                if (Process.GetCurrentProcess().Responding)
                {
                    timerUpdate.Enabled = false;
                    UpdateLocations();
                    timerCont.Enabled = true;
                }
            }
            catch
            {
                timerUpdate.Enabled = false;
                timerCont.Enabled = true;
            }
        }

        private void TimerCont_Tick(object sender, EventArgs e)
        {
            var idleTime = Env.IdleTime;
            // Activation runs before the preview branch, so preview also regains focus.
            UserIdle = idleTime > 7000;
            Activation();
            if (Preview)
            {
                // A preview closes itself once the idle time exceeds ushort.MaxValue (65535).
                if (idleTime > ushort.MaxValue)
                {
                    CloseNow();
                }

                if (HideUserButton)
                {
                    return;
                }

                btnUser.Text = PREVIEW;
                return;
            }

            TimeSpan elapsed = DateTime.Now - LockTime;
            // Seconds is the 0–59 component, so with one-second ticks this fires when it reads 0,
            // 10, …, 50.
            if (elapsed.Seconds % 10 == 0 && !DialogVisible)
            {
                Activate();
            }

            // The cursor is hidden only when it has not moved since the last tick and no menu is
            // open. Hiding it also stops timerMouseMove.
            if (MousePos.Equals(Control.MousePosition) && !MenuAction.Visible &&
                (MenuUnlock == null || !MenuUnlock.Visible))
            {
                if (CursorVisible && !DialogVisible)
                {
                    Cursor.Hide();
                    timerMouseMove.Enabled = CursorVisible = false;
                }
            }
            else
            {
                MousePos = Control.MousePosition;
            }

            var text = Str.Empty;
            switch (Reason)
            {
                case LockReason.demand:
                    text = Trans.Get("Locked on demand");
                    break;
                case LockReason.idle:
                    text = Trans.Get("Locked on idle");
                    break;
                case LockReason.resume:
                    text = Trans.Get("Locked on resume");
                    break;
                case LockReason.login:
                    text = Trans.Get("Locked on login");
                    break;
                case LockReason.restart:
                    text = Trans.Get("Locked on restart");
                    break;
                case LockReason.use:
                    text = Trans.Get("Locked on schedule");
                    break;
            }

            if (AutoUnlock)
            {
                if (UnlockSpan > elapsed)
                {
                    // For a 90-minute span after 30 s, remaining is 1:31:31 and the text reads "1
                    // hour and 31 minutes"; seconds are shown only when no larger unit is present.
                    TimeSpan remaining = UnlockSpan + ExtraSpan - elapsed;
                    var days = remaining.Days;
                    var hours = remaining.Hours;
                    var minutes = remaining.Minutes;
                    var seconds = remaining.Seconds;
                    text = text + Str.NL + Trans.Get("Unlocks in") + " ";
                    if (days > 0 || hours > 0 || minutes > 0)
                    {
                        if (days > 0)
                        {
                            text = text + days + " " + (days == 1 ? Trans.Get("day") : Trans.Get("days"));
                        }

                        if (hours > 0 || minutes > 0)
                        {
                            if (days > 0)
                            {
                                text += ", ";
                            }

                            if (hours > 0)
                            {
                                text = text + hours + " " + (hours == 1 ? Trans.Get("hour") : Trans.Get("hours"));
                            }

                            if ((days > 0 || hours > 0) && minutes > 0)
                            {
                                text = text + " " + Trans.Get("and") + " ";
                            }

                            if (minutes > 0)
                            {
                                text = text + minutes + " " +
                                       (minutes == 1 ? Trans.Get("minute") : Trans.Get("minutes"));
                            }
                        }
                    }
                    else
                    {
                        text = text + seconds + " " +
                               (seconds == 1 ? Trans.Get("second") : Trans.Get("seconds"));
                    }
                }
                else
                {
                    // When the elapsed time reaches the span, the schedule unlock is logged and
                    // the form closes.
                    Program.Log.ScreenUnlockedOnSchedule();
                    CloseNow();
                }
            }

            if (!HideUserButton)
            {
                btnUser.Text = text;
            }

            // The monitor goes off once per idle period. Afterwards its state is re-read: before
            // Vista it is assumed on again when the user is active, and later versions query
            // ScreenWork.IsMonitorOn.
            if (Program.Set.TurnMonitorOff)
            {
                if (MonitorIsOn)
                {
                    if (UserIdle)
                    {
                        ScreenWork.TurnMonitorOff();
                        MonitorIsOn = false;
                        return;
                    }
                }
                else
                {
                    MonitorIsOn = OS.OSVersion < OS.Version.Vista ? !UserIdle : ScreenWork.IsMonitorOn;
                }
            }
        }

        private void TimerMouseMove_Tick(object sender, EventArgs e)
        {
            MoveMouse();
        }

        /// <summary>
        /// Waits while either menu is open. It then empties MenuUnlock and removes the item and
        /// separator Shown inserted, which restores four entries so the action index offset goes
        /// back to 0.
        /// </summary>
        private void TimerUnlock_Tick(object sender, EventArgs e)
        {
            if (MenuUnlock.Visible || MenuAction.Visible)
            {
                return;
            }

            timerUnlock.Enabled = false;
            MenuUnlock.Items.Clear();
            MenuAction.Items.RemoveAt(0);
            MenuAction.Items.RemoveAt(0);
            pboxIM.ContextMenuStrip = ContextMenuStrip = null;
        }

        /// <summary>
        /// Keeps only positive integers, one per line with spaces trimmed, clamped to
        /// short.MaxValue. " 45 " gives "45", "40000" gives "32767", and "0" or text is skipped.
        /// </summary>
        private string[] GetAutoUnlockSpans()
        {
            var list = new List<string>();
            using (StreamReader streamReader = Try.StreamReader(Program.AutoUnlockFile, true))
            {
                if (Data.HasData(streamReader))
                {
                    while (!streamReader.EndOfStream)
                    {
                        int minutes;
                        if (int.TryParse(streamReader.ReadLine().Trim(), out minutes) && minutes > 0)
                        {
                            list.Add((minutes > short.MaxValue ? short.MaxValue : minutes).ToString());
                        }
                    }
                }
            }

            return list.ToArray();
        }

        /// <summary>
        /// An out-of-range value leaves the current size mode unchanged; the same holds in
        /// UpBackLayout.
        /// </summary>
        private void UpFrontLayout()
        {
            switch (Program.Set.FrontLayout)
            {
                case 0:
                    pboxIM.SizeMode = PictureBoxSizeMode.CenterImage;
                    return;
                case 1:
                    pboxIM.SizeMode = PictureBoxSizeMode.Zoom;
                    return;
                case 2:
                    pboxIM.SizeMode = PictureBoxSizeMode.StretchImage;
                    return;
                case 3:
                    pboxIM.SizeMode = PictureBoxSizeMode.Normal;
                    return;
                default:
                    return;
            }
        }

        private void UpFrontIm(bool update)
        {
            if (Str.NotEmpty(Program.Set.SelectedFrontIm))
            {
                UpFrontLayout();
                pboxIM.Image = Program.GetFrontIm(update);
                return;
            }

            pboxIM.Image = null;
        }

        /// <summary>
        /// Copying into a new Bitmap lets the using block dispose the loaded Image, which releases
        /// the file. Any failure falls back to the saved front image; a path that Files.Is rejects
        /// changes nothing.
        /// </summary>
        public void SetFrontIm(string imPath)
        {
            try
            {
                if (Files.Is(imPath))
                {
                    using (Image image = Image.FromFile(imPath))
                    {
                        UpFrontLayout();
                        pboxIM.Image = new Bitmap(image);
                    }
                }
            }
            catch
            {
                UpFrontIm(false);
            }
        }

        private void UpBackLayout()
        {
            switch (Program.Set.BackLayout)
            {
                case 0:
                    BackgroundImageLayout = ImageLayout.Tile;
                    return;
                case 1:
                    BackgroundImageLayout = ImageLayout.None;
                    return;
                case 2:
                    BackgroundImageLayout = ImageLayout.Stretch;
                    return;
                case 3:
                    BackgroundImageLayout = ImageLayout.Zoom;
                    return;
                case 4:
                    BackgroundImageLayout = ImageLayout.Center;
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Refresh repaints the large background immediately rather than waiting for a later paint.
        /// </summary>
        private void UpBackIm(bool update)
        {
            if (Str.NotEmpty(Program.Set.SelectedBackIm))
            {
                UpBackLayout();
                BackgroundImage = Program.GetBackIm(update);
                Refresh();
                return;
            }

            BackgroundImage = null;
        }

        /// <summary>
        /// Matching fore and back colours hide the "..." text, so the button shows as a plain
        /// swatch that does not change on hover or press.
        /// </summary>
        private void SetBtnBg(Button b, Color c)
        {
            b.BackColor = b.ForeColor = c;
            b.FlatAppearance.MouseDownBackColor = b.FlatAppearance.MouseOverBackColor = c;
        }

        private void UpdateLocations()
        {
            Rectangle virtualScreen = SystemInformation.VirtualScreen;
            Rectangle workingArea = Screen.PrimaryScreen.WorkingArea;
            // The form spans the virtual screen, every monitor together, while the picture box,
            // button and panel stay on the primary working area.
            Bounds = virtualScreen;
            pboxIM.Bounds = workingArea;
            if (!HideUserButton)
            {
                btnUser.Location = new Point(workingArea.X + 10, workingArea.Y + 10);
            }

            if (!CanCustomize)
            {
                return;
            }

            // The panel's vertical position uses only the working area height, not its Y. A
            // 1040-pixel-high area puts it at 346.
            panBlur.Location = new Point(workingArea.X + 12, workingArea.Height / 3);
        }

        /// <summary>
        /// A cursor near btnUser or an open menu is left alone. The test box runs from 50 pixels
        /// left to 50 right, and 5 above to 95 below the cursor. Otherwise the cursor is moved 5
        /// pixels inside the button's top-left, or the form's when the button is hidden.
        /// </summary>
        private void MoveMouse()
        {
            if (btnUser.Visible)
            {
                var point = Control.MousePosition;
                var rectangle = new Rectangle(point.X - 50, point.Y - 5, 100, 100);
                if (btnUser.Bounds.IntersectsWith(rectangle))
                {
                    return;
                }

                if (MenuAction.Visible && MenuAction.Bounds.IntersectsWith(rectangle))
                {
                    return;
                }

                if (MenuUnlock != null && MenuUnlock.Visible && MenuUnlock.Bounds.IntersectsWith(rectangle))
                {
                    return;
                }
            }

            Point p = btnUser.Visible ? PointToScreen(btnUser.Location) : Location;

            Mouse.MoveToPosition(p.X + 5, p.Y + 5);
        }

        /// <summary>
        /// Acts only when none of the application's forms is active. The mouse timer starts only
        /// after a successful re-activation outside preview.
        /// </summary>
        private void Activation()
        {
            if (ActiveForm == null && DoActivate() && !Preview)
            {
                timerMouseMove.Enabled = true;
            }
        }

        private bool DoActivate()
        {
            // Skips while the user is idle, a dialog is open, or the foreground window's title
            // starts with the product name.
            if (UserIdle || DialogVisible || FormWork.ForeWindowTitle.StartsWith(Sett.Product))
            {
                return false;
            }

            Th.Wait(50);
            try
            {
                // Escape is sent before re-activating. SendKeys can throw, and any failure is
                // ignored so activation still proceeds. The waits block the UI thread for about
                // 250 ms.
                SendKeys.Send("{ESC}");
            }
            catch
            {
            }

            Th.Wait(100);
            BringToFront();
            Th.Wait(100);
            Activate();
            return true;
        }

        public void CloseNow()
        {
            // Locked must be cleared before Close, or FormClosing would cancel the close.
            Locked = false;
            Files.Delete(Program.LockFile);
            Close();
        }

        public void SetUnlockSpan(TimeSpan unlockSpan)
        {
            // The span is measured from LockTime, not from this call. The menu that calls it is
            // removed a few seconds after Shown.
            UnlockSpan = unlockSpan;
            AutoUnlock = true;
        }

        private void ShowCursor(bool alsoWhenNotMoving)
        {
            // The 9×9 box centred on MousePos means movements of up to 4 pixels do not reveal the
            // cursor unless alsoWhenNotMoving is true.
            Point point = new Point(MousePos.X - 4, MousePos.Y - 4);
            if (CursorVisible)
            {
                return;
            }

            if (!alsoWhenNotMoving && new Rectangle(point, new Size(9, 9)).Contains(Control.MousePosition))
            {
                return;
            }

            Cursor.Show();
            CursorVisible = true;
            // After a deactivation, a visible cursor restarts timerMouseMove so it is pulled back
            // toward btnUser.
            if (Deactivated)
            {
                timerMouseMove.Enabled = true;
            }
        }

        private void PboxIM_MouseMove(object sender, MouseEventArgs e)
        {
            ShowCursor(false);
        }

        /// <summary>
        /// Hover feedback: borders and the swap label turn white on enter and return to gray on
        /// leave, matching the designer's default colours.
        /// </summary>
        private void BtnUser_MouseEnter(object sender, EventArgs e)
        {
            btnUser.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnUser_MouseLeave(object sender, EventArgs e)
        {
            btnUser.FlatAppearance.BorderColor = Color.Gray;
        }

        private void BtnBackIm_MouseEnter(object sender, EventArgs e)
        {
            btnBackIm.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnBackIm_MouseLeave(object sender, EventArgs e)
        {
            btnBackIm.FlatAppearance.BorderColor = Color.Gray;
        }

        private void BtnBackImFit_MouseEnter(object sender, EventArgs e)
        {
            btnBackImFit.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnBackImFit_MouseLeave(object sender, EventArgs e)
        {
            btnBackImFit.FlatAppearance.BorderColor = Color.Gray;
        }

        private void BtnBackColor_MouseEnter(object sender, EventArgs e)
        {
            btnBackColor.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnBackColor_MouseLeave(object sender, EventArgs e)
        {
            btnBackColor.FlatAppearance.BorderColor = Color.Gray;
        }

        private void LabSwap_MouseEnter(object sender, EventArgs e)
        {
            labSwap.ForeColor = Color.White;
        }

        private void LabSwap_MouseLeave(object sender, EventArgs e)
        {
            labSwap.ForeColor = Color.Gray;
        }

        private void BtnFrontIm_MouseEnter(object sender, EventArgs e)
        {
            btnFrontIm.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnFrontIm_MouseLeave(object sender, EventArgs e)
        {
            btnFrontIm.FlatAppearance.BorderColor = Color.Gray;
        }

        private void BtnFrontImFit_MouseEnter(object sender, EventArgs e)
        {
            btnFrontImFit.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnFrontImFit_MouseLeave(object sender, EventArgs e)
        {
            btnFrontImFit.FlatAppearance.BorderColor = Color.Gray;
        }

        private void BtnFrontColor_MouseEnter(object sender, EventArgs e)
        {
            btnFrontColor.FlatAppearance.BorderColor = Color.White;
        }

        private void BtnFrontColor_MouseLeave(object sender, EventArgs e)
        {
            btnFrontColor.FlatAppearance.BorderColor = Color.Gray;
        }
    }
}
