/*
 * Collects the workbook's fonts into a list with no duplicates and records where each original
 * font ended up. Each font is compared with the fonts already kept, using IsFormatEqual and
 * LineMode; a match reuses that font's position, and otherwise the font is appended. Lookup maps
 * each font's Index() to its position in Items.
 */
using System.Collections;

internal class RecordIndex2
{
    internal ArrayList Items;
    internal Hashtable Lookup;

    /// <summary>
    /// Initializes a new instance
    /// </summary>
    internal RecordIndex2()
    {
        Items = new ArrayList();
        Lookup = new Hashtable();
    }

    /// <summary>
    /// For example, fonts A (Index 0), B (Index 1, equal to A) and C (Index 2) give Items [A, C]
    /// and Lookup {0:0, 1:0, 2:1}.
    /// </summary>
    internal static RecordIndex2 BuildIndex(Workbook2 workbook)
    {
        RecordIndex2 abjb = new RecordIndex2();
        ArrayList abja = workbook.Sheets().GetFonts();
        IEnumerator enumerator = abja.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                FontInfo2 abiw = (FontInfo2)enumerator.Current;
                bool abiv = false;
                for (int abiu = 0; abiu < abjb.Items.Count; abiu++)
                {
                    FontInfo2 abit = (FontInfo2)abjb.Items[abiu];
                    if (!abiw.IsFormatEqual(abit) || abiw.LineMode != abit.LineMode)
                    {
                        continue;
                    }

                    abiv = true;
                    // If two fonts share an Index(), the first mapping is kept, because
                    // Hashtable.Add would throw on an existing key.
                    if (!abjb.Lookup.Contains(abiw.Index()))
                    {
                        abjb.Lookup.Add(abiw.Index(), abiu);
                    }

                    break;
                }

                if (abiv)
                {
                    continue;
                }

                int int_0 = abjb.Items.Add(abiw);
                if (!abjb.Lookup.Contains(abiw.Index()))
                {
                    abjb.Lookup.Add(abiw.Index(), int_0);
                }
            }
        }
        finally
        {
            // Disposes the enumerator when it supports IDisposable, as a foreach loop would.
            System.IDisposable disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        return abjb;
    }
}
