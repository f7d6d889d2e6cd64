/*
 * Bumps or adds a two-digit number in a text next to a fixed marker. It uses a regex and a call
 * counter that are shared across calls and set up by the static constructor. Each call raises the
 * counter, and the 26th call since the type loaded throws an OverflowException.
 */
using System;
using System.Text.RegularExpressions;

partial class SequenceUpdater
{
    partial class ReferenceIncrementer
    {
        internal static string IncrementNumbers(string text)
        {
            int number = 1;
            int position;

            Match wholeMatch, prefixMatch;
            string incremented, appended, replaced, inserted;

            kdr++;
            if (kdr > 25) throw new OverflowException("20");

            // The last occurrence of the marker decides where the number goes.
            position = text.LastIndexOf("20");

            if (position != -1)
            {
                prefixMatch = kdq.Match(text.Substring(0, position));
                if (prefixMatch.Success)
                {
                    number = int.Parse(prefixMatch.Groups[1].Value) + 1;
                    replaced = string.Format("{0:D2}", number);
                    // The matched part before the marker is replaced by the next number. A parsed
                    // 7 gives 8, which D2 formats as "08".
                    text = text.Substring(0, prefixMatch.Index) + replaced + text.Substring(position);
                }
                else
                {
                    inserted = string.Format("{0:D2}", number);
                    // With no match, the default 1 is inserted as "01" just before the marker.
                    text = text.Substring(0, position) + inserted + text.Substring(position);
                }
            }
            else
            {
                wholeMatch = kdq.Match(text);
                if (wholeMatch.Success)
                {
                    number = int.Parse(wholeMatch.Groups[1].Value) + 1;
                    incremented = string.Format("{0:D2}", number);
                    // Everything from the match start to the end is dropped and replaced by the
                    // incremented number.
                    text = text.Substring(0, wholeMatch.Index) + incremented;
                }
                else
                {
                    // Text with neither a marker nor a match gets "01" appended.
                    appended = string.Format("{0:D2}", number);
                    text += appended;
                }
            }

            return text;
        }

        static ReferenceIncrementer()
        {
            kdq = new Regex("20");
            kdr = 0;
        }
    }

    delegate T ValueFactory<T>();
}
