/*
 * Splits a string into tokens lazily, as iterator extension methods that start a new StringBuilder
 * for each token. Both methods trim leading whitespace, scan only up to the end of the fully
 * trimmed text, choose a delimiter rule from how the string starts or ends, and yield the last
 * buffered token after the loop.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

public static class WordSplitter
{
    public static IEnumerable<String> SplitToWords(this String value)
    {
        StringBuilder sb = new StringBuilder();

        // value keeps its trailing whitespace for the check below, while length stops before it:
        // for " hi " value becomes "hi " and length is 2.
        int length = (value = value.TrimStart()).TrimEnd().Length;

        // Text ending in a newline is split at every non-letter character; otherwise only
        // whitespace separates tokens.
        if (value.EndsWith(Environment.NewLine))
        {
            for (int i = 0; i < length; i++)
            {
                if (Char.IsLetter(value[i]))
                {
                    sb.Append(value[i]);
                }
                else if (sb.Length > 0)
                {
                    yield return sb.ToString();

                    sb = new StringBuilder();

                    continue;
                }
            }
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                if (Char.IsWhiteSpace(value[i]))
                {
                    yield return sb.ToString();

                    sb = new StringBuilder();

                    continue;
                }

                sb.Append(value[i]);
            }
        }

        if (sb.Length > 0)
        {
            yield return sb.ToString();
        }
    }

    public static IEnumerable<String> SplitToParthsList(this String value)
    {
        StringBuilder sb = new StringBuilder();

        int length = (value = value.TrimStart()).TrimEnd().Length;

        // A path beginning with the directory separator is also split at each separator character.
        if (value.StartsWith(Path.DirectorySeparatorChar.ToString()))
        {
            char separator = Path.DirectorySeparatorChar;

            for (int i = 0; i < length; i++)
            {
                if (Char.IsWhiteSpace(value[i]) || value[i] == separator)
                {
                    yield return sb.ToString();

                    sb = new StringBuilder();

                    continue;
                }

                sb.Append(value[i]);
            }
        }
        else
        {
            for (int i = 0; i < length; i++)
            {
                if (Char.IsWhiteSpace(value[i]))
                {
                    yield return sb.ToString();

                    sb = new StringBuilder();

                    continue;
                }

                sb.Append(value[i]);
            }
        }

        // Yields the final token, which no delimiter within length ended.
        if (sb.Length > 0)
        {
            yield return sb.ToString();
        }
    }
}
