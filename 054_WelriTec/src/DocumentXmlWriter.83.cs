/*
 * Writes a series of small XML elements through the shared xmlWriter field, each carrying two
 * attributes built from part names, extensions, embedding names and header/footer names.
 * WriteElementIndex, WriteDocumentParts and WriteHeaderFooterSection gather names from the
 * GetExtensions, GetEmbeddingNames, GetPartNames and GetHeaderFooterMap accessors. For each name
 * they pick a second attribute value. They then emit either WriteElement, which passes both values
 * through unchanged, or WriteAttributeElement, which rewrites the first value before writing.
 * Elements appear in the order the loops visit them, so reordering calls changes the output order.
 */
using System;
using System.Collections.Generic;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;
using System.IO;
using WelriTec.Fields;
using System.Linq;

internal partial class DocumentXmlWriter : IDisposable
{
    /// <summary>
    /// Static lookup from a known extension to a case number from 0 to 12, shared by every
    /// instance; it stays null until WriteElementIndex first meets a non-null extension and then
    /// builds it once.
    /// </summary>
    private static Dictionary<string, int> extensionIndex;

    /// <summary>
    /// Tests A_0 against four prefixes in order and returns the value paired with the first that
    /// matches, or a fallback value; because the first match wins, a longer prefix must be tested
    /// before any shorter prefix it begins with.
    /// </summary>
    private string ResolveStyleName(string A_0)
    {
        if (A_0.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
        }
        if (A_0.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
        }
        if (A_0.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
        }
        if (A_0.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 13)))
        {
            return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
        }
        return Spire.CompoundFile.Doc.ClipboardData.b("", 13);
    }
    /// <summary>
    /// Emits one WriteElement per entry of GetExtensions, choosing the first attribute by looking
    /// the extension up in extensionIndex; the extension itself is always the second attribute.
    /// </summary>
    private void WriteElementIndex(MemoryStream A_0)
    {
        string a;
        foreach (string aa in GetExtensions())
        {
            a = aa;
            // A null extension gets its own element and skips the lookup, since
            // Dictionary.TryGetValue throws on a null key.
            if (a == null)
            {
                WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                continue;
            }
            if (extensionIndex == null)
            {
                // Capacity 13 matches the thirteen entries added, so the table never resizes while
                // it is filled.
                Dictionary<string, int> d = new Dictionary<string, int>(13);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 0);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 1);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 2);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 3);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 4);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 5);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 6);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 7);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 8);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 9);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 10);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 11);
                d.Add(Spire.CompoundFile.Doc.ClipboardData.b("", 7), 12);
                extensionIndex = d;
            }
            int b;
            // A listed extension selects its case; for example, one mapped to 3 is written with
            // the value from case 3 followed by the extension.
            if (extensionIndex.TryGetValue(a, out b))
            {
                switch (b)
                {
                    case 0:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 1:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 2:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 3:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 4:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 5:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 6:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 7:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 8:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 9:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 10:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 11:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    case 12:
                        WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
                        break;
                    default:
                        break;
                }
            }
            else
            {
                // Extensions missing from the table fall back to a shared default first attribute
                // instead of being dropped.
                WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 7), a);
            }
        }
    }
    /// <summary>
    /// The call order fixes the output order: even footer, even header, first-page footer,
    /// first-page header, odd footer, odd header; a type with no entries in the map writes nothing.
    /// </summary>
    private void WriteHeadersAndFooters(MemoryStream A_0)
    {
        WriteHeaderFooterSection(HeaderFooterType.FooterEven, A_0);
        WriteHeaderFooterSection(HeaderFooterType.HeaderEven, A_0);
        WriteHeaderFooterSection(HeaderFooterType.FooterFirstPage, A_0);
        WriteHeaderFooterSection(HeaderFooterType.HeaderFirstPage, A_0);
        WriteHeaderFooterSection(HeaderFooterType.FooterOdd, A_0);
        WriteHeaderFooterSection(HeaderFooterType.HeaderOdd, A_0);
    }
    /// <summary>
    /// For one header/footer type, writes one WriteAttributeElement per name key in that type's map
    /// entry. Returns at once when the map has no entry for the type, which avoids a
    /// KeyNotFoundException from the indexer below.
    /// </summary>
    private void WriteHeaderFooterSection(HeaderFooterType A_0, MemoryStream A_1)
    {
        // Every string lookup in this method uses the same index.
        int bt = 19;
        string s;
        string a;
        if (!GetHeaderFooterMap().ContainsKey(A_0))
        {
            return;
        }
        Dictionary<string, HeaderFooter> d = GetHeaderFooterMap()[A_0];
        foreach (string b in d.Keys)
        {
            // The three header types share one way of building the name and attribute value; every
            // other type, which in practice is a footer, uses the else branch.
            if (A_0 == HeaderFooterType.HeaderEven || A_0 == HeaderFooterType.HeaderFirstPage || A_0 == HeaderFooterType.HeaderOdd)
            {
                // The name is a prefix, then the key with one substring removed wherever it
                // occurs, then a suffix.
                s = Spire.CompoundFile.Doc.ClipboardData.b("", bt) + b.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", bt), "") + Spire.CompoundFile.Doc.ClipboardData.b("", bt);
                a = Spire.CompoundFile.Doc.ClipboardData.b("", bt);
            }
            else
            {
                s = Spire.CompoundFile.Doc.ClipboardData.b("", bt) + b.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", bt), "") + Spire.CompoundFile.Doc.ClipboardData.b("", bt);
                a = Spire.CompoundFile.Doc.ClipboardData.b("", bt);
            }
            WriteAttributeElement(A_1, s, a);
        }
    }
    /// <summary>
    /// Writes entries for embeddings first and then for other parts, each group opened by a single
    /// WriteElement and followed by one WriteAttributeElement per name.
    /// </summary>
    private void WriteDocumentParts(MemoryStream A_0)
    {
        if (GetEmbeddingNames().Count > 0)
        {
            // The opening element for embeddings is skipped only when embedsOle is set and
            // GetExtensions already contains this value.
            if (!embedsOle || !GetExtensions().Contains(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
            {
                WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 5), Spire.CompoundFile.Doc.ClipboardData.b("", 5));
            }
            for (int a = 0, b = GetEmbeddingNames().Count; a < b; a++)
            {
                WriteAttributeElement(A_0, GetEmbeddingNames()[a], Spire.CompoundFile.Doc.ClipboardData.b("", 5));
            }
        }
        if (GetPartNames().Count > 0)
        {
            // The opening element for parts is written only when the document does not contain
            // macros.
            if (!msg.IsContainMacro)
            {
                WriteElement(A_0, Spire.CompoundFile.Doc.ClipboardData.b("", 5), Spire.CompoundFile.Doc.ClipboardData.b("", 5));
            }
            for (int a = 0, b = GetPartNames().Count; a < b; a++)
            {
                // The second attribute depends on whether the part name ends with a given suffix.
                if (!GetPartNames()[a].EndsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 5)))
                {
                    WriteAttributeElement(A_0, GetPartNames()[a], Spire.CompoundFile.Doc.ClipboardData.b("", 5));
                    continue;
                }
                WriteAttributeElement(A_0, GetPartNames()[a], Spire.CompoundFile.Doc.ClipboardData.b("", 5));
            }
        }
    }
    /// <summary>
    /// Writes one empty element with A_1 and then A_2 as attributes, so an enclosing element must
    /// already be open on xmlWriter.
    /// </summary>
    private void WriteElement(MemoryStream A_0, string A_1, string A_2)
    {
        int a = 1;
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", a));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", a), A_1);
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", a), A_2);
        xmlWriter.WriteEndElement();
    }
    private void WriteAttributeElement(MemoryStream A_0, string A_1, string A_2)
    {
        int a = 1;
        xmlWriter.WriteStartElement(Spire.CompoundFile.Doc.ClipboardData.b("", a));
        // string.Replace substitutes every occurrence, so a name with two matches has both
        // rewritten before the fixed prefix is prepended.
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", a), Spire.CompoundFile.Doc.ClipboardData.b("", a) + A_1.Replace(Spire.CompoundFile.Doc.ClipboardData.b("", a), Spire.CompoundFile.Doc.ClipboardData.b("", a)));
        xmlWriter.WriteAttributeString(Spire.CompoundFile.Doc.ClipboardData.b("", a), A_2);
        xmlWriter.WriteEndElement();
    }
}
