/*
 * Wraps a PrivateFontCollection that is filled from font files or from font data in memory, and
 * then searched for font families. A family can be found by position, by a case-sensitive
 * substring of its name, or by an exact case-insensitive name that may also be a localized name.
 * Every method that touches the collection first creates an empty one if the field is null. The
 * Families array is fetched again on each access.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Text;

internal class FontCatalog : IDisposable
{
    private PrivateFontCollection fonts;

    public int FamilyCount() => this.GetFamilies().Length;

    private FontFamily[] GetFamilies()
    {
        if (this.fonts == null)
        {
            this.fonts = new PrivateFontCollection();
        }
        return this.fonts.Families;
    }

    public FontCatalog() => this.fonts = new PrivateFontCollection();

    public void Dispose()
    {
        if (this.fonts != null)
        {
            this.fonts.Dispose();
        }
    }

    public void AddFontFile(string A_0)
    {
        if (this.fonts == null)
        {
            this.fonts = new PrivateFontCollection();
        }
        this.fonts.AddFontFile(A_0);
    }

    public void AddFontMemory(IntPtr A_0, int A_1)
    {
        if (this.fonts == null)
        {
            this.fonts = new PrivateFontCollection();
        }
        this.fonts.AddMemoryFont(A_0, A_1);
    }

    /// <summary>
    /// Returns the index of the first family, in collection order, whose name contains the given
    /// text. The test is case-sensitive, so "Arial" would match "Arial Narrow" if that family comes
    /// first. Returns -1 when no family matches.
    /// </summary>
    public int FindFamilyIndex(string A_0)
    {
        int length = this.GetFamilies().Length;
        for (int num = 0; num < length; num++)
        {
            if (this.GetFamilies()[num].Name.Contains(A_0))
            {
                return num;
            }
        }
        return -1;
    }

    /// <summary>
    /// Indexes outside 0 to count-1, including the -1 from FindFamilyIndex, return null instead of
    /// throwing.
    /// </summary>
    public FontFamily GetFamilyAt(int A_0)
    {
        if (A_0 < 0 || this.GetFamilies().Length <= A_0)
        {
            return null;
        }
        return this.GetFamilies()[A_0];
    }

    public FontFamily GetFamilyByName(string A_0) => this.GetFamilyAt(this.FindFamilyIndex(A_0));

    /// <summary>
    /// Compares lowercased invariant text for an exact match. For each family the primary Name is
    /// tried before the language ids in the list, so an earlier family's localized name wins over a
    /// later family's primary name. An empty list limits the search to primary names.
    /// </summary>
    public FontFamily FindFamily(string A_0, List<int> A_1)
    {
        string name = A_0.ToLowerInvariant();
        int length = this.GetFamilies().Length;
        for (int num = 0; num < length; num++)
        {
            FontFamily family = this.GetFamilies()[num];
            if (name.Equals(family.Name.ToLowerInvariant()))
            {
                return family;
            }
            if (A_1.Count <= 0)
            {
                continue;
            }
            foreach (int language in A_1)
            {
                string localName = family.GetName(language).ToLowerInvariant();
                if (name.Equals(localName))
                {
                    return family;
                }
            }
        }
        return null;
    }
}
