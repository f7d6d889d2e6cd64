/*
 * Keeps a grid of embedded fonts indexed by format (two rows) and style (four slots per row), with
 * each row allocated in the constructor so lookups never meet a null row. Callers read and write
 * single slots through the enum-indexed accessors, copy the whole grid, merge another table in
 * without overwriting real fonts, or flatten both rows into one eight-slot array.
 */
using WelriTec.Documents;

internal class EmbeddedFontTable
{
    private const int FormatCount = 2;

    private const int StyleCount = 4;

    private readonly EmbeddedFont[][] fonts;

    internal EmbeddedFontTable()
    {
        fonts = new EmbeddedFont[FormatCount][];
        for (int i = 0; i < FormatCount; i++)
        {
            fonts[i] = new EmbeddedFont[StyleCount];
        }
    }

    /// <summary>
    /// Each row array is cloned, so changing a slot on the copy does not reach this table, but the
    /// EmbeddedFont objects themselves are shared by both tables.
    /// </summary>
    internal EmbeddedFontTable Clone3()
    {
        EmbeddedFontTable copy = new EmbeddedFontTable();
        for (int i = 0; i < fonts.Length; i++)
        {
            copy.fonts[i] = (EmbeddedFont[])fonts[i].Clone();
        }
        return copy;
    }

    /// <summary>
    /// Merges A_0 slot by slot: a null source font is skipped, and a font already here is kept
    /// unless it is empty and the incoming one is not. Example: a null slot here takes the source
    /// font even if that font is empty; an empty font here is replaced by a non-empty one; a
    /// non-empty font here is never replaced.
    /// </summary>
    internal void CopyFrom(EmbeddedFontTable A_0)
    {
        for (int format = 0; format < FormatCount; format++)
        {
            EmbeddedFont[] source = A_0.fonts[format];
            for (int style = 0; style < StyleCount; style++)
            {
                EmbeddedFont font = source[style];
                if (font == null)
                {
                    continue;
                }
                EmbeddedFont existing = fonts[format][style];
                if (existing != null && (!existing.IsEmpty() || font.IsEmpty()))
                {
                    continue;
                }
                fonts[format][style] = font;
            }
        }
    }

    internal EmbeddedFont[] GetFontsByFormat(EmbeddedFontFormat A_0)
    {
        return fonts[(int)A_0];
    }

    /// <summary>
    /// Slots 0–3 of the result hold the four styles of format 0 and slots 4–7 those of format 1,
    /// with unfilled slots left null.
    /// </summary>
    internal EmbeddedFont[] CombineRows()
    {
        EmbeddedFont[] array = new EmbeddedFont[8];
        EmbeddedFont[] array2 = fonts[0];
        EmbeddedFont[] array3 = fonts[1];
        if (array2 != null)
        {
            System.Array.Copy(array2, 0, array, 0, 4);
        }
        if (array3 != null)
        {
            System.Array.Copy(array3, 0, array, 4, 4);
        }
        return array;
    }

    /// <summary>
    /// Enum values are used directly as indices, so a format outside 0–1 or a style outside 0–3
    /// throws IndexOutOfRangeException.
    /// </summary>
    internal EmbeddedFont GetFont(EmbeddedFontFormat A_0, EmbeddedFontStyle A_1)
    {
        return fonts[(int)A_0][(int)A_1];
    }

    /// <summary>
    /// The slot is chosen from the font's own format and style, replacing whatever font was stored
    /// there.
    /// </summary>
    internal void SetFont(EmbeddedFont A_0)
    {
        fonts[(int)A_0.GetFormat()][(int)A_0.GetStyle()] = A_0;
    }
}
