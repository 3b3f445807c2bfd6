/*
 * Lazily cuts a string into consecutive pieces of the given widths.
 */
using System.Collections.Generic;

namespace PayrollLegacyConverter;

// split a string into parts using fixed lengths
public static class StringExtensions
{
    public static IEnumerable<string> SplitByLengths(this string @string, params int[] lengths)
    {
        var start = 0;

        foreach (var length in lengths)
        {
            yield return @string.Substring(start, length);

            start += length;
        }

        // The remainder is always yielded, empty when the widths cover the whole string, so
        // callers get one more element than there are widths.
        yield return @string.Substring(start);
    }
}
