// Stand-in for the maker's IDS library, written from this program's calls: menus.
using System;
using System.Drawing;
using System.Windows.Forms;
using IDS.Translate;

namespace IDS.Interface
{
    /// <summary>
    /// A context menu whose items come from texts (each text is also the item's id), or from
    /// menu items; null stands for a separator. The updater runs as the menu is made and as it
    /// opens.
    /// </summary>
    public class MenuX : ContextMenuStrip
    {
        public static readonly Padding Pad = new Padding(0, 3, 0, 3);

        /// <summary>
        /// A separator in a list of items.
        /// </summary>
        public static readonly ToolStripMenuItem Sep = null;

        public static ToolStripSeparator Separator => new ToolStripSeparator();

        public static void Init(ref MenuX menu, Control owner, params ToolStripMenuItem[] items) => Make(ref menu, owner, null, null, false).AddItems(items);

        public static void Init(ref MenuX menu, Control owner, ToolStripItemClickedEventHandler click, params String[] items) => Init(ref menu, owner, null, click, items);

        public static void Init(ref MenuX menu, Control owner, Action updater, ToolStripItemClickedEventHandler click, params String[] items) =>
            Make(ref menu, owner, updater, click, false).AddItems(items);

        /// <summary>
        /// A menu of count items whose texts the updater sets.
        /// </summary>
        public static void Init(ref MenuX menu, Control owner, Action updater, ToolStripItemClickedEventHandler click, Int32 count) =>
            Make(ref menu, owner, updater, click, false).AddItems(Array.ConvertAll(new String[count], s => NewItem(Str.Empty)));

        public static void InitSlim(ref MenuX menu, Control owner, Action updater, ToolStripMenuItem[] items) => Make(ref menu, owner, updater, null, true).AddItems(items);

        public static void InitSlim(ref MenuX menu, Control owner, ToolStripItemClickedEventHandler click, String[] items) => InitSlim(ref menu, owner, null, click, items);

        public static void InitSlim(ref MenuX menu, Control owner, Action updater, ToolStripItemClickedEventHandler click, String[] items) =>
            Make(ref menu, owner, updater, click, true).AddItems(items);

        static MenuX Make(ref MenuX menu, Control owner, Action updater, ToolStripItemClickedEventHandler click, Boolean slim)
        {
            menu = new MenuX { ShowImageMargin = !slim, Font = owner?.Font ?? Sett.Font, Updater = updater };
            if (click != null)
            {
                menu.ItemClicked += click;
            }
            if (owner != null)
            {
                owner.Disposed += menu.Owner_Disposed;
            }
            return menu;
        }

        Action Updater;

        void Owner_Disposed(Object sender, EventArgs e) => Dispose();

        void AddItems(ToolStripMenuItem[] items)
        {
            foreach (ToolStripMenuItem i in items)
            {
                if (i == null)
                {
                    Items.Add(Separator);
                }
                else
                {
                    i.Text = Trans.Get(i.Text);
                    i.Padding = Pad;
                    Items.Add(i);
                }
            }
            Updater?.Invoke();
        }

        void AddItems(String[] items) => AddItems(Array.ConvertAll(items, s => s == null ? null : NewItem(s)));

        /// <summary>
        /// A key typed while the menu shows reaches the menu's KeyPress handlers first; on this
        /// display a menu sees typed keys only as mnemonics.
        /// </summary>
        protected override Boolean ProcessMnemonic(Char charCode)
        {
            KeyPressEventArgs e = new KeyPressEventArgs(charCode);
            OnKeyPress(e);
            return e.Handled || base.ProcessMnemonic(charCode);
        }

        protected override void OnOpening(System.ComponentModel.CancelEventArgs e)
        {
            Updater?.Invoke();
            base.OnOpening(e);
        }

        public static ToolStripMenuItem NewItem(String text) => new ToolStripMenuItem(Trans.Get(text)) { Tag = text, Padding = Pad };

        public static void SetPadding(MenuX menu)
        {
            foreach (ToolStripItem i in menu.Items)
            {
                i.Padding = Pad;
            }
        }

        /// <summary>
        /// A cut, copy and paste menu on each box.
        /// </summary>
        public static void SetCPP(Control owner, params RichTextBox[] boxes)
        {
            foreach (RichTextBox box in boxes)
            {
                RichTextBox b = box;
                MenuX m = null;
                Make(ref m, owner, null, null, true).AddItems(new[]
                {
                    new ToolStripMenuItem("Cut", null, (s, e) => b.Cut()),
                    new ToolStripMenuItem("Copy", null, (s, e) => b.Copy()),
                    new ToolStripMenuItem("Paste", null, (s, e) => b.Paste())
                });
                b.ContextMenuStrip = m;
            }
        }

        public void SetItem(Int32 index, String text, Boolean check, Boolean translate)
        {
            ToolStripMenuItem i = Item(index);
            i.Text = translate ? Trans.Get(text) : text;
            i.Checked = check;
        }

        public ToolStripMenuItem Item(Int32 index) => Items[index] as ToolStripMenuItem;

        public ToolStripMenuItem Item(ToolStripItemClickedEventArgs e) => e.ClickedItem as ToolStripMenuItem;

        public Int32 ItemIndex(ToolStripItemClickedEventArgs e) => Items.IndexOf(e.ClickedItem);

        /// <summary>
        /// The number that the item's id text holds.
        /// </summary>
        public Int32 ItemIntID(Int32 index) => Int32.Parse((String)Items[index].Tag);

        public Int32 ItemIntID(ToolStripItemClickedEventArgs e) => Int32.Parse((String)e.ClickedItem.Tag);

        /// <summary>
        /// The item's text as the program gave it, before translation.
        /// </summary>
        public String ItemText(Int32 index) => Items[index].Tag as String ?? Items[index].Text;

        public ToolStripMenuItem LastItem
        {
            get
            {
                for (Int32 i = Items.Count - 1; i >= 0; i--)
                {
                    if (Items[i] is ToolStripMenuItem m)
                    {
                        return m;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Checks the item of that text; false where there is none.
        /// </summary>
        public Boolean CheckItem(String text)
        {
            foreach (ToolStripItem i in Items)
            {
                if (i is ToolStripMenuItem m && m.Text == text)
                {
                    return m.Checked = true;
                }
            }
            return false;
        }

        public void UncheckItems(Int32 from = 0)
        {
            for (Int32 i = from; i < Items.Count; i++)
            {
                if (Items[i] is ToolStripMenuItem m)
                {
                    m.Checked = false;
                }
            }
        }

        public void ShowOnBottomLeft(Control c) => Show(c, new Point(0, c.Height));

        public void ShowOnBottomRight(Control c) => Show(c, new Point(c.Width - Math.Max(Width, c.Width), c.Height));
    }
}
