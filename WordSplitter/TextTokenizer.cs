/*
 * Splits text lazily into tokens: each method trims its input, appends one space so the last token
 * is flushed, and yields the buffered characters whenever it reads a separator. Adjacent
 * separators therefore yield empty strings, so "a  b" gives "a", "", "b".
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public sealed class TextTokenizer
{

    static IEnumerable<string> SplitWords(string text, bool lettersOnly)
    {
        var sb = new StringBuilder();
        // The appended space ends the input with a separator in both modes, since it is neither a
        // letter nor non-whitespace.
        int length = (text = text.Trim() + " ").Length;
        if (lettersOnly)
        {
            for (int letterIndex = 0; letterIndex < length; letterIndex++)
                if (Char.IsLetter(text[letterIndex]))
                    sb.Append(text[letterIndex]);
                else
                {
                    // Any non-letter ends a token, so "a1b" yields "a" then "b".
                    yield return sb.ToString();
                    sb = new StringBuilder();
                }
        }
        else
        {
            for (int charIndex = 0; charIndex < length; charIndex++)
                if (Char.IsWhiteSpace(text[charIndex]))
                {
                    yield return sb.ToString();
                    sb = new StringBuilder();
                }
                else
                    sb.Append(text[charIndex]);
        }
    }

    static IEnumerable<string> SplitSegments(string text)
    {
        var sb = new StringBuilder();
        int length = (text = text.Trim() + " ").Length;
        // Only input starting with the separator also splits on it, and that leading separator
        // yields an empty first token: with '/', "/a/b" gives "", "a", "b".
        if (text.StartsWith(Path.DirectorySeparatorChar.ToString()))
        {
            var separator = Path.DirectorySeparatorChar;
            for (int index = 0; index < length; index++)
                if (Char.IsWhiteSpace(text[index]) || text[index] == separator)
                {
                    yield return sb.ToString();
                    sb = new StringBuilder();
                }
                else sb.Append(text[index]);
        }
        else
            for (int charIndex = 0; charIndex < length; charIndex++)
                if (Char.IsWhiteSpace(text[charIndex]))
                {
                    yield return sb.ToString();
                    sb = new StringBuilder();
                }
                else sb.Append(text[charIndex]);
    }
}
