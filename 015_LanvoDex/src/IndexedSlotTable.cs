/*
 * Stores up to 48 objects under 1-based keys in a Hashtable; reading an empty slot falls back to
 * the nearest filled slot below it.
 */
using System;
using System.Collections;

internal class IndexedSlotTable
{
    internal sprἲ this[int index]
    {
        get
        {
            if (index < 1 || index > 48)
                throw new ArgumentException("1 based indexing");
            object slide = m_Slides[index];
            if (slide != null)
                return (sprἲ)slide;
            // Keeps the last filled slot up to index: with slots 2 and 5 filled, index 7 returns
            // slot 5; with none filled, the result is null.
            for (int i = 1; i <= index; i++)
            {
                if (m_Slides[i] != null)
                    slide = m_Slides[i];
            }
            return (sprἲ)slide;
        }
        set
        {
            if (index < 1)
                throw new ArgumentException("1 based indexing");
            if (index > 48)
                throw new ArgumentException("1 based indexing");
            m_Slides[index] = value;
        }
    }

    private readonly Hashtable m_Slides = new Hashtable();
}
