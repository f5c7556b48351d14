// Stand-in for the maker's IDS library, written from this program's calls: messages, the
// notification icon, About, and Language and UI.
using System;
using System.Drawing;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using IDS.API;
using IDS.Translate;

namespace IDS.Interface
{
    public static class UI
    {
        static NotifyIcon Icon;
        static Boolean IconHidden = true;

        /// <summary>
        /// The notification icon; it shows once SetNIcon gives it an icon.
        /// </summary>
        public static NotifyIcon NIcon => Icon ?? (Icon = new NotifyIcon { Text = Sett.Product });

        /// <summary>
        /// Sets the icon; null hides it, and the next icon shows it again.
        /// </summary>
        public static void SetNIcon(Icon icon)
        {
            Boolean show = NIcon.Visible || IconHidden;
            IconHidden = icon == null;
            if (icon != null)
            {
                NIcon.Icon = icon;
            }
            NIcon.Visible = icon != null && show;
        }

        internal static void DisposeNIcon()
        {
            Icon?.Dispose();
            Icon = null;
        }

        public static Int32 ScreenCount => Screen.AllScreens.Length;

        public static Single PrimaryScreenScalingFactor => ScreenWork.GetScreenScalingFactor(Screen.PrimaryScreen.Bounds.Location);

        /// <summary>
        /// Tells the user: an error, a note (colorInfo) or plain text; help marks a help text.
        /// </summary>
        public static void Say(String text, Boolean error = false, Boolean colorInfo = false, Boolean help = false) =>
            MessageBox.Show(text, help ? Sett.Product + " - " + Trans.Get("Help") : Sett.Product, MessageBoxButtons.OK,
            error ? MessageBoxIcon.Error : colorInfo ? MessageBoxIcon.Information : MessageBoxIcon.None);

        /// <summary>
        /// A silent call says nothing.
        /// </summary>
        public static void Say(Boolean silent, String text, Boolean error = false, Boolean colorInfo = false, Boolean help = false)
        {
            if (!silent)
            {
                Say(text, error, colorInfo, help);
            }
        }

        public static void Say(Exception ex) => Say(false, ex);

        public static void Say(Boolean silent, Exception ex, Boolean error = true, String caption = null) =>
            Say(silent, caption == null ? ex.Message : caption + Str.NL + ex.Message, error);

        public static Font TryGetFont(String family, Single size, FontStyle style)
        {
            try
            {
                return new Font(family, size, style);
            }
            catch
            {
                return new Font(FontFamily.GenericSansSerif, size, style);
            }
        }

        public static void SetMoveForm(Form f, params Control[] controls) => SetMoveForm(f, null, controls);

        /// <summary>
        /// A drag on any of the controls moves the window; onMove runs as it starts.
        /// </summary>
        public static void SetMoveForm(Form f, Action onMove, params Control[] controls)
        {
            foreach (Control c in controls)
            {
                Drag(c, null, onMove);
            }
        }

        internal static void SetMoveForm(Control c, Func<Boolean> canStart) => Drag(c, canStart, null);

        static void Drag(Control c, Func<Boolean> canStart, Action onMove)
        {
            Point start = Point.Empty;
            Boolean dragging = false;
            c.MouseDown += (s, e) =>
            {
                if (e.Button == MouseButtons.Left && (canStart == null || canStart()))
                {
                    dragging = true;
                    start = Control.MousePosition;
                    onMove?.Invoke();
                }
            };
            c.MouseMove += (s, e) =>
            {
                Form f = c.FindForm();
                if (dragging && f != null)
                {
                    Point p = Control.MousePosition;
                    f.Location = new Point(f.Left + p.X - start.X, f.Top + p.Y - start.Y);
                    start = p;
                }
            };
            c.MouseUp += (s, e) => dragging = false;
        }

        /// <summary>
        /// The product, its version and the texts of the resources given to Sett.Set: About and
        /// Help, and without help Changes, Credits and Extra; the licensed texts only with a
        /// licence.
        /// </summary>
        public static void ShowAbout(Boolean help)
        {
            StringBuilder sb = new StringBuilder(Sett.Product + " " + Assembly.GetEntryAssembly()?.GetName().Version);
            void add(String name, Boolean licensed = false)
            {
                String text = !licensed || Sett.Licensed ? Sett.Resources?.GetString(name) : null;
                if (text.NotEmpty())
                {
                    sb.Append(Str.NLL + text);
                }
            }
            add("About");
            add("Help");
            add("Help_Licensed", true);
            if (!help)
            {
                add("Changes");
                add("Changes_Licensed", true);
                add("Credits");
                add("Extra");
            }
            Say(sb.ToString(), false, false, help);
        }

        public static void ShowAboutDelayed(Int32 ms, Boolean help)
        {
            Timer t = new Timer { Interval = Math.Max(1, ms) };
            t.Tick += (s, e) =>
            {
                t.Dispose();
                ShowAbout(help);
            };
            t.Start();
        }

        /// <summary>
        /// Language and UI: the program ships in English, so the UI font is what can be chosen;
        /// the program's windows then take it.
        /// </summary>
        public static void ShowSettings()
        {
            using (FontDialog d = new FontDialog { Font = Sett.Font, ShowEffects = false })
            {
                if (d.ShowDialog() == DialogResult.OK)
                {
                    Sett.SetFont(d.Font);
                }
            }
        }
    }
}
