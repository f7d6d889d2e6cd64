/*
 * Writes XML entries through the shared xmlWriter field: custom property names matched against a
 * cached 13-entry table, inner keys for six header and footer types, two lists of custom property
 * strings each led by an optional marker entry, and a root part built by Save. Every Write* helper
 * writes through xmlWriter, so a writer must be assigned before any of them run. Save does this
 * with CreateWriter. Save then resets the id counter, writes a root element with its entries,
 * flushes, and passes the stream to archive.
 */
using WelriTec;
using WelriTec.Documents;
using System;
using System.Collections.Generic;
using System.IO;

internal partial class sprố : IDisposable
{
    /// <summary>
    /// For each string from dpm(), writes one attribute element. A name found in the jem table
    /// picks its switch case. A null name, or one not in the table, reaches the write at the bottom
    /// of the loop.
    /// </summary>
    private void WriteCustomPropertyNames(MemoryStream A_0)
    {
        foreach (string item in dpm())
        {
            if (item != null)
            {
                // The table is built once, when the first non-null name arrives, and every later
                // call reuses it through LookupTables.jem.
                if (LookupTables.jem == null)
                {
                    // The collection initializer calls Add for each pair, so the 13 keys must all
                    // differ or construction throws ArgumentException. The values run from 0 to 12
                    // to match the switch cases below.
                    LookupTables.jem = new Dictionary<string, int>(13)
                    {
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            0
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            1
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            2
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            3
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            4
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            5
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            6
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            7
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            8
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            9
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            10
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            11
                        },
                        {
                            WelriTec.BookmarkStart.b("", 3),
                            12
                        }
                    };
                }
                int index;
                if (LookupTables.jem.TryGetValue(item, out index))
                {
                    // Each case ends in continue, not break, to skip the write at the bottom of
                    // the loop. A break would leave the switch and reach that write as well, so
                    // the name would be written twice.
                    switch (index)
                    {
                        case 0:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 1:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 2:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 3:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 4:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 5:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 6:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 7:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 8:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 9:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 10:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 11:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                        case 12:
                            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
                            continue;
                    }
                }
            }
            // Only a null name or a name missing from the table gets here, because every matched
            // case continues to the next item.
            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 3), item);
        }
    }

    /// <summary>
    /// Calls WriteHeaderFooter for six types in a fixed order, footer before header for even,
    /// first-page and odd pages. This call order is the order of the written elements.
    /// </summary>
    private void WriteHeadersAndFooters(MemoryStream A_0)
    {
        WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterEven, A_0);
        WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderEven, A_0);
        WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterFirstPage, A_0);
        WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderFirstPage, A_0);
        WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.FooterOdd, A_0);
        WriteHeaderFooter(WelriTec.Documents.HeaderFooterType.HeaderOdd, A_0);
    }

    private void WriteHeaderFooter(HeaderFooterType A_0, MemoryStream A_1)
    {
        // A type with no entry in ᝌ() writes nothing.
        if (!ᝌ().ContainsKey(A_0))
        {
            return;
        }
        Dictionary<string, HeaderFooter> dictionary = ᝌ()[A_0];
        // Only the keys of the inner dictionary are written. The HeaderFooter values are never
        // read here.
        foreach (string text2 in dictionary.Keys)
        {
            string text;
            string a_;
            // The three header types take the first branch. Every other type takes the else
            // branch, which from WriteHeadersAndFooters means the three footer types.
            if (A_0 == WelriTec.Documents.HeaderFooterType.HeaderEven
                || A_0 == WelriTec.Documents.HeaderFooterType.HeaderFirstPage
                || A_0 == WelriTec.Documents.HeaderFooterType.HeaderOdd)
            {
                // One substring is removed from the key, and the result is wrapped between a
                // prefix and a suffix: a key K becomes prefix, then K without that substring, then
                // suffix.
                text = WelriTec.BookmarkStart.b("", 6) + text2.Replace(WelriTec.BookmarkStart.b("", 6), "") + WelriTec.BookmarkStart.b("", 6);
                a_ = WelriTec.BookmarkStart.b("", 6);
            }
            else
            {
                text = WelriTec.BookmarkStart.b("", 6) + text2.Replace(WelriTec.BookmarkStart.b("", 6), "") + WelriTec.BookmarkStart.b("", 6);
                a_ = WelriTec.BookmarkStart.b("", 6);
            }
            WriteEscapedElement(A_1, text, a_);
        }
    }

    /// <summary>
    /// Writes two optional groups in order, first the entries of ᝆ() and then those of dpi(). Each
    /// group is skipped when its list is empty, and each may start with a marker attribute element.
    /// </summary>
    private void WriteCustomProperties(MemoryStream A_0)
    {
        if (ᝆ().Count > 0)
        {
            // The marker is left out only when hasOleEmbedded is true and dpm(), the list
            // WriteCustomPropertyNames iterates, already holds the matching name.
            if (!hasOleEmbedded || !dpm().Contains(WelriTec.BookmarkStart.b("", 8)))
            {
                WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
            }
            // The count is read once before the loop, and entries are written in list order.
            int num2 = ᝆ().Count;
            for (int num3 = 0; num3 < num2; num3++)
            {
                WriteEscapedElement(A_0, ᝆ()[num3], WelriTec.BookmarkStart.b("", 8));
            }
        }
        // An empty dpi() list ends the method here, after the ᝆ() group has been written.
        if (dpi().Count <= 0)
        {
            return;
        }
        // This group's marker is written only when the document reports no macros.
        if (!document.IsContainMacro)
        {
            WriteAttributeElement(A_0, WelriTec.BookmarkStart.b("", 8), WelriTec.BookmarkStart.b("", 8));
        }
        int count = dpi().Count;
        for (int c = 0; c < count; c++)
        {
            if (dpi()[c].EndsWith(WelriTec.BookmarkStart.b("", 8)))
            {
                WriteEscapedElement(A_0, dpi()[c], WelriTec.BookmarkStart.b("", 8));
            }
            else
            {
                WriteEscapedElement(A_0, dpi()[c], WelriTec.BookmarkStart.b("", 8));
            }
        }
    }

    /// <summary>
    /// Writes one empty element with two attributes, A_1 and then A_2, through xmlWriter. A_0 is
    /// not used.
    /// </summary>
    private void WriteAttributeElement(MemoryStream A_0, string A_1, string A_2)
    {
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 0));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 0), A_1);
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 0), A_2);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Works like WriteAttributeElement, except that the first attribute value is a fixed prefix
    /// followed by A_1 with one substring replaced. A null A_1 throws NullReferenceException at
    /// Replace.
    /// </summary>
    private void WriteEscapedElement(MemoryStream A_0, string A_1, string A_2)
    {
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 19));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19) + A_1.Replace(WelriTec.BookmarkStart.b("", 19), WelriTec.BookmarkStart.b("", 19)));
        xmlWriter.WriteAttributeString(WelriTec.BookmarkStart.b("", 19), A_2);
        xmlWriter.WriteEndElement();
    }

    /// <summary>
    /// Builds one part in a new MemoryStream. It replaces the writer, resets the id counter, and
    /// writes a root element holding three fixed entries and up to two conditional ones.
    /// </summary>
    private void Save()
    {
        MemoryStream memoryStream = new MemoryStream();
        // Assigning the field here sends the output of every Write* helper to this stream for the
        // rest of the call.
        xmlWriter = CreateWriter(memoryStream);
        // The reset runs before the first NextFormattedId call, so the ids below are counted from
        // it.
        ResetStringIdCounter();
        xmlWriter.WriteStartElement(WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        // Each entry takes its id from NextFormattedId in call order, and a skipped conditional
        // entry takes none. So if there are no custom properties but CustomUIPartContainer is set,
        // the UI entry gets the fourth id.
        WriteCustomProperty(memoryStream, NextFormattedId(), WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        WriteCustomProperty(memoryStream, NextFormattedId(), WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        WriteCustomProperty(memoryStream, NextFormattedId(), WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        // A null collection and an empty one both skip this entry.
        if (document.CustomDocumentProperties != null && document.CustomDocumentProperties.Count > 0)
        {
            WriteCustomProperty(memoryStream, NextFormattedId(), WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        }
        if (document.CustomUIPartContainer != null)
        {
            WriteCustomProperty(memoryStream, NextFormattedId(), WelriTec.BookmarkStart.b("", 0), WelriTec.BookmarkStart.b("", 0));
        }
        // Closes the root element opened before the entries, so every entry sits inside it.
        xmlWriter.WriteEndElement();
        // Flush moves any output the writer still buffers into memoryStream before the stream is
        // passed to archive on the next line.
        xmlWriter.Flush();
        archive.ᜁ(WelriTec.BookmarkStart.b("", 0), memoryStream, false, FileAttributes.Archive);
    }
}
