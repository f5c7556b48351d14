// Stand-in for the maker's IDS library, written from this program's calls: text helpers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace IDS
{
    public static class Str
    {
        public const String Empty = "", SP = " ", Space = " ", ArrowDown = " \u25BE";
        public const Char SPC = ' ';
        public const StringComparison Case = StringComparison.OrdinalIgnoreCase;

        public static readonly String NL = Environment.NewLine, NLL = NL + NL, DS = Path.DirectorySeparatorChar.ToString();

        /// <summary>
        /// The system volume, with no separator after it ("C:" on Windows, empty here).
        /// </summary>
        public static readonly String VS = Environment.GetFolderPath(Environment.SpecialFolder.Windows) is String w && w.Length > 0 ? Path.GetPathRoot(w).TrimEnd('\\', '/') : Empty;

        public static Boolean IsEmpty(String s) => String.IsNullOrEmpty(s);

        public static Boolean NotEmpty(this String s) => !String.IsNullOrEmpty(s);

        /// <summary>
        /// Compares two texts, by default with case; null and empty are not told apart.
        /// </summary>
        public static Boolean Equal(String a, String b, Boolean caseSensitive = true) =>
            String.Equals(a ?? Empty, b ?? Empty, caseSensitive ? StringComparison.Ordinal : Case);

        public static Boolean NonEmptyEqual(String a, String b, Boolean caseSensitive = true) => NotEmpty(a) && NotEmpty(b) && Equal(a, b, caseSensitive);

        public static String Join(params String[] parts) => String.Concat(parts);

        /// <summary>
        /// Words of a line at whitespace, as the WordSplitter library gives them, or the parts
        /// between the separators given.
        /// </summary>
        public static String[] Split(String text, params String[] separators) =>
            separators.Length == 0 ? text.SplitToWords().ToArray() : text.Split(separators, StringSplitOptions.None);

        /// <summary>
        /// Splits at the separator and trims each part; true when the text holds exactly two
        /// parts.
        /// </summary>
        public static Boolean SplitTrim(String text, out List<String> parts, String separator)
        {
            parts = (text ?? Empty).Split(new[] { separator }, StringSplitOptions.None).Select(p => p.Trim()).ToList();
            return parts.Count == 2;
        }

        public static Byte[] ToBytes(String text, out Int32 length)
        {
            Byte[] b = Encoding.UTF8.GetBytes(text);
            length = b.Length;
            return b;
        }

        /// <summary>
        /// Undoes Data.Encrypt of a text's bytes.
        /// </summary>
        public static String Decrypt(Byte[] data) => Encoding.UTF8.GetString(IO.Data.Decrypt(data));
    }

    public static class N
    {
        public static Boolean Parse(String text, out Int32 value) => Int32.TryParse(text, out value);

        /// <summary>
        /// The value with a tenth of it added, a gap for placing a window beside an edge.
        /// </summary>
        public static Int32 AddSplit(Int32 value) => value + value / 10;
    }
}
