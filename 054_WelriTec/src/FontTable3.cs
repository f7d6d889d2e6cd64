/*
 * Stores embedded fonts in a fixed 2-by-4 grid, indexed by format and then by style, both enum
 * values cast to int. Fonts are placed by SetFont, read by GetFont, GetRow or Flatten, and merged
 * in from another table by CopyFrom.
 */
using System;
using WelriTec.Documents;

internal class FontTable3
{
    private const int FormatCount = 2;
    private const int StyleCount = 4;
    private readonly EmbeddedFont[][] fonts;
    internal FontTable3()
    {
        fonts = new EmbeddedFont[2][];
        for (int i = 0; i < 2; i++)
        {
            fonts[i] = new EmbeddedFont[4];
        }
    }
    /// <summary>
    /// Each row array is cloned, so slots change independently, but the EmbeddedFont objects
    /// themselves are shared.
    /// </summary>
    internal FontTable3 Clone3()
    {
        FontTable3 copy = new FontTable3();
        for (int i = 0; i < fonts.Length; i++)
        {
            copy.fonts[i] = (EmbeddedFont[])fonts[i].Clone();
        }

        return copy;
    }
    /// <summary>
    /// A slot takes other's font only if that font is non-null and the slot is empty, or the
    /// current font's ryj() is true and the incoming one's is false.
    /// </summary>
    internal void CopyFrom(FontTable3 other)
    {
        for (int i = 0; i < 2; i++)
        {
            EmbeddedFont[] row = other.fonts[i];
            for (int j = 0; j < 4; j++)
            {
                EmbeddedFont font = row[j];
                if (font == null)
                {
                    continue;
                }

                EmbeddedFont existing = fonts[i][j];
                if (existing == null || (existing.ryj() && !font.ryj()))
                {
                    fonts[i][j] = font;
                }
            }
        }
    }
    /// <summary>
    /// Returns the table's own row array, so writes into it change this table.
    /// </summary>
    internal EmbeddedFont[] GetRow(EmbeddedFontFormat format)
    {
        return fonts[(int)format];
    }
    /// <summary>
    /// Slot index is format*4 + style; for example, format 1 and style 2 land at index 6.
    /// </summary>
    internal EmbeddedFont[] Flatten()
    {
        EmbeddedFont[] array = new EmbeddedFont[8];
        EmbeddedFont[] firstRow = fonts[0];
        EmbeddedFont[] secondRow = fonts[1];
        if (firstRow != null)
        {
            Array.Copy(firstRow, 0, array, 0, 4);
        }

        if (secondRow != null)
        {
            Array.Copy(secondRow, 0, array, 4, 4);
        }

        return array;
    }
    internal EmbeddedFont GetFont(EmbeddedFontFormat format, EmbeddedFontStyle style)
    {
        return fonts[(int)format][(int)style];
    }
    internal void SetFont(EmbeddedFont font)
    {
        fonts[(int)font.ryh()][(int)font.ryi()] = font;
    }
}
