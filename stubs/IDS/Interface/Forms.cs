// Stand-in for the maker's IDS library, written from this program's calls: the program's windows.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace IDS.Interface
{
    public enum SaveBounds
    {
        None,
        Bounds,
        Small
    }

    public static class Forms
    {
        /// <summary>
        /// Builds the window: its controls, the UI font, its title (empty for the product's name,
        /// null to keep its own), and its place (and size, with Bounds) kept in Sett.FormsFile.
        /// </summary>
        public static void Set(Form f, Action init, String title, SaveBounds save = SaveBounds.Bounds, Boolean taskbar = true)
        {
            init();
            f.Font = Sett.Font;
            if (title != null)
            {
                f.Text = title.Length == 0 ? Sett.Product : title;
            }
            if (Sett.AppIcon != null)
            {
                f.Icon = Sett.AppIcon;
            }
            f.ShowInTaskbar = taskbar;
            if (save != SaveBounds.None)
            {
                f.Load += (s, e) => ReadBounds(f, save);
                f.FormClosed += (s, e) => WriteBounds(f, save);
            }
        }

        static void ReadBounds(Form f, SaveBounds save)
        {
            try
            {
                Int32[] v = File.ReadAllText(Sett.FormsFile(f)).Split(' ').Select(Int32.Parse).ToArray();
                System.Drawing.Rectangle r = new System.Drawing.Rectangle(v[0], v[1], v[2], v[3]);
                if (SystemInformation.VirtualScreen.IntersectsWith(r))
                {
                    f.StartPosition = FormStartPosition.Manual;
                    f.Location = r.Location;
                    if (save == SaveBounds.Bounds)
                    {
                        f.Size = r.Size;
                    }
                }
            }
            catch
            {
            }
        }

        static void WriteBounds(Form f, SaveBounds save)
        {
            try
            {
                if (f.WindowState == FormWindowState.Normal)
                {
                    System.Drawing.Rectangle r = f.Bounds;
                    File.WriteAllText(Sett.FormsFile(f), r.X + " " + r.Y + " " + r.Width + " " + r.Height);
                }
            }
            catch
            {
            }
        }

        public static Form Get(Type t) => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType() == t);

        public static Boolean IsOpen(Type t) => Get(t) != null;

        public static Boolean IsOpen(Type t, out Form f) => (f = Get(t)) != null;

        /// <summary>
        /// Brings the open window of that type forward; false where there is none or it is hidden.
        /// </summary>
        public static Boolean Activate(Type t, out Form f, Boolean restore)
        {
            f = Get(t);
            if (f == null || !f.Visible)
            {
                return false;
            }
            if (restore && f.WindowState == FormWindowState.Minimized)
            {
                f.WindowState = FormWindowState.Normal;
            }
            f.BringToFront();
            f.Activate();
            return true;
        }

        /// <summary>
        /// Closes every open window of that type; true where there was one.
        /// </summary>
        public static Boolean Close(Type t)
        {
            Form[] open = Application.OpenForms.Cast<Form>().Where(f => f.GetType() == t).ToArray();
            foreach (Form f in open)
            {
                f.Close();
            }
            return open.Length > 0;
        }

        public static Form Show(Type t, Boolean activate)
        {
            Form f = (Form)Activator.CreateInstance(t, true);
            f.Show();
            if (activate)
            {
                f.Activate();
            }
            return f;
        }
    }
}
