/*
 * Checks the string extensions SplitToWords and SplitToParthsList, including how they handle
 * repeated blanks, newlines, leading separators and leading blanks.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace Tests
{
    public class WordSplitterTests
    {
        [Fact]
        public void SplitToWords_splits_a_line_at_whitespace_and_a_newline_line_at_non_letters()
        {
            // Without a newline, each single space splits, so two spaces give an empty word. With
            // a newline, runs of non-letters split, so ", " gives no empty word.
            Assert.Equal(new[] { "ab", "", "cd" }, "ab  cd".SplitToWords().ToArray());
            Assert.Equal(new[] { "ab", "cd" }, ("ab, cd" + Environment.NewLine).SplitToWords().ToArray());
        }

        [Fact]
        public void SplitToParthsList_gives_an_empty_first_part_for_a_leading_separator()
        {
            string s = Path.DirectorySeparatorChar.ToString();
            // A leading separator gives an empty first part. When there is none, the text splits
            // at blanks and keeps separators inside parts.
            Assert.Equal(new[] { "", "a", "b" }, (s + "a" + s + "b").SplitToParthsList().ToArray());
            Assert.Equal(new[] { "a" + s + "b", "c" }, ("a" + s + "b c").SplitToParthsList().ToArray());
        }

        [Fact]
        public void Leading_blanks_neither_cut_off_the_end_nor_hide_a_leading_separator()
        {
            string s = Path.DirectorySeparatorChar.ToString();
            // Leading blanks are dropped before splitting.
            Assert.Equal(new[] { "ab", "cd" }, "  ab cd".SplitToWords().ToArray());
            Assert.Equal(new[] { "", "a", "b" }, ("  " + s + "a" + s + "b").SplitToParthsList().ToArray());
        }
    }
}
