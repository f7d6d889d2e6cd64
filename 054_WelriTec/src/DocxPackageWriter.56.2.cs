/*
 * Maps strings to result strings by prefix tests, and writes property entries into a
 * caller-supplied MemoryStream for part names and for header and footer entries.
 * WriteHeaderFooterParts walks OrderedPartNames in order, resolves each name through a static
 * lookup table built on first use, and passes it to WriteProperty. WriteAllHeaderFooters2 calls
 * WriteHeaderFooters for six HeaderFooterType values in a fixed order. Each of those calls reads
 * the HeaderFooterMap entry for its type and makes one WriteTextProperty call per key.
 */
using System;
using System.IO;
using WelriTec;
using System.Collections.Generic;
using WelriTec.Fields;
using WelriTec.Documents;


internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Checks A_0 against four prefixes in turn and returns the value paired with the first match,
    /// or a final value when none match; the returned text never includes any part of A_0. A_0 must
    /// not be null, since StartsWith is called on it directly.
    /// </summary>
    private  string TrimHeaderPrefix(string A_0)
    {
        // Key passed to every BookmarkStart.b call in this method, so changing it changes every
        // prefix and result together.
        int num = 16;
        // StartsWith(string) compares using the current culture, and the first matching test wins,
        // so test order matters when one prefix begins with another.
        if (A_0.StartsWith(BookmarkStart.b("", num)))
        {
            return BookmarkStart.b("", num);
        }
        if (A_0.StartsWith(BookmarkStart.b("", num)))
        {
            return BookmarkStart.b("", num);
        }
        if (A_0.StartsWith(BookmarkStart.b("", num)))
        {
            return BookmarkStart.b("", num);
        }
        if (A_0.StartsWith(BookmarkStart.b("", num)))
        {
            return BookmarkStart.b("", num);
        }

        // Reached only when none of the four tests match.
        return BookmarkStart.b("", num);
    }
   /// <summary>
   /// Uses the same prefix scheme as TrimHeaderPrefix but over six tests, lowercasing A_0 before
   /// each comparison so the match ignores the input's case; no match yields string.Empty rather
   /// than a fallback string.
   /// </summary>
   private  string TrimFooterPrefixIgnoreCase(string A_0)
   {
       int num = 12;
       // ToLower also uses the current culture, and the lowered text is what gets compared against
       // each prefix.
       if (A_0.ToLower().StartsWith(BookmarkStart.b("", num)))
       {
           return BookmarkStart.b("", num);
       }
       if (A_0.ToLower().StartsWith(BookmarkStart.b("", num)))
       {
           return BookmarkStart.b("", num);
       }
       if (A_0.ToLower().StartsWith(BookmarkStart.b("", num)))
       {
           return BookmarkStart.b("", num);
       }
       if (A_0.ToLower().StartsWith(BookmarkStart.b("", num)))
       {
           return BookmarkStart.b("", num);
       }
       if (A_0.ToLower().StartsWith(BookmarkStart.b("", num)))
       {
           return BookmarkStart.b("", num);
       }
       if (A_0.ToLower().StartsWith(BookmarkStart.b("", num)))
       {
           return BookmarkStart.b("", num);
       }
       // An empty result lets callers tell that no prefix matched.
       return (string.Empty);
   }
   /// <summary>
   /// Every name in OrderedPartNames produces exactly one WriteProperty call: known names use the
   /// literal chosen by their table index, and all other names use the fallback literal at the end
   /// of the loop.
   /// </summary>
   private  void WriteHeaderFooterParts(MemoryStream A_0)
    {
        int num = 6;
        // The order of OrderedPartNames sets the order of the entries in the stream.
        foreach (string text in this.OrderedPartNames)
        {
            if (text != null)
            {
                // The table is static and is built only when still null, so later calls reuse the
                // same thirteen keys, mapped to 0 through 12.
                if (LookupTables.PartNameIndex == null)
                {
                    LookupTables.PartNameIndex = new Dictionary<string, int>(13)
                    {
                        { BookmarkStart.b("", num), 0 },
                        { BookmarkStart.b("", num), 1 },
                        { BookmarkStart.b("", num), 2 },
                        { BookmarkStart.b("", num), 3 },
                        { BookmarkStart.b("", num), 4 },
                        { BookmarkStart.b("", num), 5 },
                        { BookmarkStart.b("", num), 6 },
                        { BookmarkStart.b("", num), 7 },
                        { BookmarkStart.b("", num), 8 },
                        { BookmarkStart.b("", num), 9 },
                        { BookmarkStart.b("", num), 10 },
                        { BookmarkStart.b("", num), 11 },
                        { BookmarkStart.b("", num), 12 }
                    };
                }
                // A name equal to the key mapped to 3, for example, goes to case 3, which writes
                // with its own literal and then continues to the next name, skipping the fallback
                // write.
                if (LookupTables.PartNameIndex.TryGetValue(text, out int value))
                {
                    switch (value)
                    {
                        case 0:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 1:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 2:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 3:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 4:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 5:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 6:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 7:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 8:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 9:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 10:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 11:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                        case 12:
                            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
                            continue;
                    }
                }
            }
            // Reached for a null name or a name absent from the table; a null name is still passed
            // on to WriteProperty.
            this.WriteProperty(A_0, BookmarkStart.b("", num), text);
        }
    }
   /// <summary>
   /// The groups are written footer before header for even, first-page and odd pages in that order,
   /// so reordering these calls reorders the stream.
   /// </summary>
   private  void WriteAllHeaderFooters2(MemoryStream A_0)
   {
       this.WriteHeaderFooters(HeaderFooterType.FooterEven, A_0);
       HeaderFooterType type = HeaderFooterType.HeaderEven;
       this.WriteHeaderFooters(type, A_0);
       HeaderFooterType nextType = HeaderFooterType.FooterFirstPage;
       this.WriteHeaderFooters(nextType, A_0);
       type = HeaderFooterType.HeaderFirstPage;
       this.WriteHeaderFooters(type, A_0);
       type = HeaderFooterType.FooterOdd;
       this.WriteHeaderFooters(type, A_0);
       nextType = HeaderFooterType.HeaderOdd;
       this.WriteHeaderFooters(nextType, A_0);
   }

   /// <summary>
   /// Returns without writing when the map has no entry for A_0, so types with no headers or
   /// footers add nothing.
   /// </summary>
   private  void WriteHeaderFooters(HeaderFooterType A_0, MemoryStream A_1)
    {
        int num = 9;
        if (!this.HeaderFooterMap.ContainsKey(A_0))
        {
            return;
        }
        Dictionary<string, HeaderFooter> dictionary = this.HeaderFooterMap[A_0];
        // Output order follows Dictionary key enumeration, which that type does not define.
        foreach (string key in dictionary.Keys)
        {
            string text;
            string text2;
            // The three header types share one naming pattern; every other value, the footer types
            // included, takes the default branch.
            switch (A_0)
            {
                case HeaderFooterType.HeaderEven:
                case HeaderFooterType.HeaderFirstPage:
                case HeaderFooterType.HeaderOdd:
                    // The name is a prefix, then the key with every occurrence of one substring
                    // deleted, then a suffix.
                    text = BookmarkStart.b("", num) + key.Replace(BookmarkStart.b("", num), "") + BookmarkStart.b("", num);
                    text2 = BookmarkStart.b("", num);
                    break;
                default:
                    text = BookmarkStart.b("", num) + key.Replace(BookmarkStart.b("", num), "") + BookmarkStart.b("", num);
                    text2 = BookmarkStart.b("", num);
                    break;
            }
            // Writes one text property per key.
            this.WriteTextProperty(A_1, text, text2);
        }
    }
}
