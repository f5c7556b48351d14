// Stand-in for the maker's IDS library, written from this program's calls: the program ships in
// English only, so a text translates to itself.
using System;
using System.Windows.Forms;

namespace IDS.Translate
{
    public static class Trans
    {
        public static String Get(String text) => text;

        public static String[] GetTexts(params String[] texts) => Array.ConvertAll(texts, Get);

        public static void Set(params Control[] controls)
        {
            foreach (Control c in controls)
            {
                c.Text = Get(c.Text);
            }
        }
    }
}
