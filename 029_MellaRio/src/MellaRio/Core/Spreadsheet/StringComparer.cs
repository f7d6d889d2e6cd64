/*
 * Orders two strings ordinally by UTF-16 code unit, so "B" sorts before "a".
 */
using System;
using System.Collections;

namespace MellaRio.Core.Spreadsheet
{
    public class StringComparer : System.Collections.IComparer
    {
        public int Compare(Object x, Object y)
        {
            string tx = x as String;
            string ty = y as String;

            // A null or non-string argument counts as equal to anything.
            if (tx == null || ty == null)
                return 0;

            return string.CompareOrdinal(tx, ty);
        }
    }
}
