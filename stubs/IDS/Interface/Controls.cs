// Stand-in for the maker's IDS library, written from this program's calls: buttons, check
// buttons, labels, grids and rich text boxes in the program's dark style.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using IDS.Translate;

namespace IDS.Interface
{
    public static class GridColors
    {
        public static readonly Color BackColor = Color.FromArgb(32, 32, 32), HoverColor = Color.FromArgb(64, 64, 64), OnColor = Color.FromArgb(40, 78, 78);
    }

    /// <summary>
    /// Buttons: Add styles them, AddWork gives the buttons of the last Add their work, in order.
    /// </summary>
    public static class Btn
    {
        static Button[] Last = Array.Empty<Button>();

        public static void Add(params Button[] buttons)
        {
            foreach (Button b in buttons)
            {
                b.FlatStyle = FlatStyle.Flat;
                b.FlatAppearance.BorderColor = Color.Gray;
                b.FlatAppearance.MouseOverBackColor = GridColors.HoverColor;
                b.ForeColor = Color.White;
                b.Text = Trans.Get(b.Text);
            }
            Last = buttons;
        }

        public static void Add(Button[] buttons, MethodInvoker[] works)
        {
            Add(buttons);
            AddWork(works);
        }

        public static void AddWork(params MethodInvoker[] works)
        {
            for (Int32 i = 0; i < works.Length && i < Last.Length; i++)
            {
                MethodInvoker w = works[i];
                Last[i].Click += (s, e) => w();
            }
        }

        public static void Enable(params Button[] buttons) => Set(true, buttons);

        public static void Disable(params Button[] buttons) => Set(false, buttons);

        public static void Set(Button b, Boolean enabled) => Set(enabled, b);

        public static void Set(Boolean enabled, params Button[] buttons)
        {
            foreach (Button b in buttons)
            {
                b.Enabled = enabled;
                b.ForeColor = enabled ? Color.White : Color.Gray;
            }
        }

        public static void SetMouseDownBackColor(Color c, params Button[] buttons)
        {
            foreach (Button b in buttons)
            {
                b.FlatAppearance.MouseDownBackColor = c;
            }
        }
    }

    /// <summary>
    /// Check buttons: the state shows as the back colour and, on buttons added with their text, a
    /// box before it. AddWork gives the buttons added since the last AddWork their work, in order.
    /// </summary>
    public static class CBtn
    {
        static readonly List<Button> Pending = new List<Button>();
        static readonly Dictionary<Button, String> Texts = new Dictionary<Button, String>();
        static readonly Dictionary<Button, MethodInvoker> Updaters = new Dictionary<Button, MethodInvoker>();

        public static void Add(params Button[] buttons)
        {
            foreach (Button b in buttons)
            {
                Texts[b] = Trans.Get(b.Text);
            }
            AddWithoutText(buttons);
        }

        public static void AddWithoutText(params Button[] buttons)
        {
            Btn.Add(buttons);
            foreach (Button b in buttons)
            {
                b.Disposed += (s, e) =>
                {
                    Texts.Remove(b);
                    Updaters.Remove(b);
                };
            }
            Pending.AddRange(buttons);
        }

        public static void AddWork(params MethodInvoker[] works)
        {
            for (Int32 i = 0; i < works.Length && i < Pending.Count; i++)
            {
                MethodInvoker w = works[i];
                Pending[i].Click += (s, e) => w();
            }
            Pending.Clear();
        }

        public static void AddUpdater(Button b, MethodInvoker updater)
        {
            Updaters[b] = Updaters.TryGetValue(b, out MethodInvoker u) ? u + updater : updater;
            updater();
        }

        public static void UpdateTexts(Button b)
        {
            if (Updaters.TryGetValue(b, out MethodInvoker u))
            {
                u();
            }
        }

        public static void Set(Button b, Boolean on)
        {
            b.Tag = on;
            b.BackColor = on ? GridColors.OnColor : Color.Transparent;
            if (Texts.TryGetValue(b, out String text))
            {
                b.Text = (on ? "\u2611 " : "\u2610 ") + text;
            }
        }

        public static void Set(Button b, Boolean on, Boolean enabled)
        {
            Set(b, on);
            Btn.Set(b, enabled);
        }
    }

    public static class Lab
    {
        public static void Add(Boolean bold, params Label[] labels)
        {
            foreach (Label l in labels)
            {
                l.ForeColor = Color.Gray;
                l.Text = Trans.Get(l.Text);
                if (bold)
                {
                    l.Font = new Font(l.Font, FontStyle.Bold);
                }
            }
        }
    }

    public static class Grid
    {
        public static readonly DataGridViewCellStyle GrayTextStyle = new DataGridViewCellStyle { ForeColor = Color.Gray },
        GreenTextStyle = new DataGridViewCellStyle { ForeColor = Color.LightGreen },
        RedTextStyle = new DataGridViewCellStyle { ForeColor = Color.FromArgb(255, 70, 70) },
        DefaultStyleR = new DataGridViewCellStyle { BackColor = GridColors.BackColor, ForeColor = Color.White, Alignment = DataGridViewContentAlignment.MiddleRight },
        HoverBackStyleR = new DataGridViewCellStyle { BackColor = GridColors.HoverColor, ForeColor = Color.White, Alignment = DataGridViewContentAlignment.MiddleRight };

        /// <summary>
        /// Styles the grid and gives it its rows, whose values the updater sets; with move, a drag
        /// where there is no cell moves the window. A container is the panel the grid pops up in:
        /// it is sized to the grid and hidden until the program shows it.
        /// </summary>
        public static void Add(DataGridView grid, Boolean move = false, Boolean canSort = false, Int32 rows = 0, MethodInvoker updater = null,
        Control container = null, Boolean readOnly = false, Int32 modifyPadding = -1)
        {
            grid.BackgroundColor = GridColors.BackColor;
            grid.DefaultCellStyle.BackColor = GridColors.BackColor;
            grid.DefaultCellStyle.ForeColor = Color.White;
            grid.DefaultCellStyle.SelectionBackColor = GridColors.HoverColor;
            grid.BorderStyle = BorderStyle.None;
            grid.RowHeadersVisible = grid.AllowUserToAddRows = grid.AllowUserToDeleteRows = false;
            grid.ReadOnly = readOnly;
            foreach (DataGridViewColumn c in grid.Columns)
            {
                c.SortMode = canSort ? DataGridViewColumnSortMode.Automatic : DataGridViewColumnSortMode.NotSortable;
            }
            if (modifyPadding >= 0)
            {
                grid.DefaultCellStyle.Padding = new Padding(modifyPadding);
            }
            if (rows > 0)
            {
                grid.Rows.Add(rows);
            }
            updater?.Invoke();
            FitColumns(grid);
            if (container != null)
            {
                UpdateSize(container, grid);
                container.Visible = false;
            }
            if (move)
            {
                UI.SetMoveForm(grid, () => grid.HitTest(grid.PointToClient(Control.MousePosition).X, grid.PointToClient(Control.MousePosition).Y).Type == DataGridViewHitTestType.None);
            }
        }

        /// <summary>
        /// Columns sized to their cells take that width, and a filling column the rest.
        /// </summary>
        static void FitColumns(DataGridView grid)
        {
            DataGridViewColumn fill = null;
            Int32 used = 0;
            foreach (DataGridViewColumn c in grid.Columns)
            {
                if (c.AutoSizeMode == DataGridViewAutoSizeColumnMode.Fill)
                {
                    fill = c;
                }
                else if (c.Visible)
                {
                    used += c.Width = c.AutoSizeMode != DataGridViewAutoSizeColumnMode.AllCells ? c.Width :
                    grid.Rows.Cast<DataGridViewRow>().Select(r => TextRenderer.MeasureText(Convert.ToString(r.Cells[c.Index].Value), grid.Font).Width + 16).Concat(new[] { c.MinimumWidth }).Max();
                }
            }
            if (fill != null)
            {
                fill.AutoSizeMode = DataGridViewAutoSizeColumnMode.None;
                fill.Width = Math.Max(fill.MinimumWidth, grid.ClientSize.Width - used - SystemInformation.VerticalScrollBarWidth);
            }
        }

        /// <summary>
        /// Sizes the grid to its rows and columns, and the container to hold it.
        /// </summary>
        public static void UpdateSize(Control container, DataGridView grid)
        {
            Int32 h = (grid.ColumnHeadersVisible ? grid.ColumnHeadersHeight : 0) + grid.Rows.Cast<DataGridViewRow>().Sum(r => r.Height) + 2;
            Int32 w = grid.Columns.Cast<DataGridViewColumn>().Where(c => c.Visible).Sum(c => c.Width) + 2;
            grid.MinimumSize = new Size(w, h);
            container.PerformLayout();
        }
    }

    public static class RTBox
    {
        public static void Set(params RichTextBox[] boxes)
        {
            foreach (RichTextBox b in boxes)
            {
                b.BackColor = GridColors.BackColor;
                b.ForeColor = Color.White;
                b.BorderStyle = BorderStyle.None;
            }
        }

        /// <summary>
        /// The box's lines, without the blank ones where asked.
        /// </summary>
        public static String[] GetTextLines(RichTextBox box, Boolean skipBlank) =>
            box.Lines.Where(l => !skipBlank || l.Trim().Length > 0).ToArray();
    }
}
