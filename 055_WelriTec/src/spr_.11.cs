/*
 * Builds two archive entries, named RelationshipsStrore.namespaceDoc and
 * RelationshipsStrore.CoreProperties, by writing records into a MemoryStream through the writer
 * held in nzz and then handing the stream to nzx. ᜮ calls the record-writing overloads of ᜀ and ᜁ
 * in a fixed order, adding some records only when flags or document containers allow it. The
 * dictionary overload of ᜀ also copies entry bytes into nzx as separate parts and keeps the path
 * it chose for each key in the shared ocl cache. Because nzz and odc are fields that each builder
 * overwrites, the builders must run one at a time.
 */
#region
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using WelriTec.Collections;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Reporting;
#endregion

internal partial class sprᬶ : IDisposable
{
    /// <summary>
    /// Records are emitted in call order: three unconditional ones, the optional ones for ᝑ, oas,
    /// oat, ᝦ and odx, the six header/footer records, ᝥ and ody, the dictionary-driven records, and
    /// then the custom XML, glossary and macro records.
    /// </summary>
    private void ᜮ()
    {
        // odc must be set before nzz.ᜃ reads odc[RelationshipsStrore.elementDocument] two lines
        // below.
        odc = nzy.DocxNameSpace.ᜃ()[RelationshipsStrore.namespaceDoc];
        var stream = new MemoryStream();
        // nzz is replaced here, so any writer that an earlier builder left in the field is no
        // longer used.
        nzz = ᜂ(stream);
        nzz.ᜃ(RelationshipsStrore.namespaceDoc, odc[RelationshipsStrore.elementDocument]);
        ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        if (ᝑ())
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        if (oas)
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        if (oat)
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        if (ᝦ())
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        if (odx())
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        ᜃ(stream);

        if (ᝥ())
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        if (ody())
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        ᜀ(stream, odr());
        ᜀ(stream, ᝤ());
        // External records are written only when oca is set and ᝡ() holds at least one entry; an
        // empty dictionary adds nothing.
        if (oca && ᝡ().Count > 0)
        {
            ᜁ(stream, ᝡ());
        }

        ᜀ(ᝣ());
        ᜀ(stream, ᝧ());
        if (nzy.CustomXMLContainer != null)
        {
            // The keys are copied into an array first, and each one is then looked up again in the
            // container by key.
            var array = new string[nzy.CustomXMLContainer.ᜃ().Count];
            nzy.CustomXMLContainer.ᜃ().Keys.CopyTo(array, 0);
            for (var i = 0; i < array.Length; i++)
            {
                var text = nzy.CustomXMLContainer.ᜃ()[array[i]].ᜂ();
                // A key whose value from ᜂ() already contains attributeDoc is skipped; any other
                // value gets one record whose last argument is attributeDoc followed by that text.
                if (text.Contains(RelationshipsStrore.attributeDoc))
                {
                    continue;
                }

                ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc + text);
            }
        }

        if (nzy.IsSaveTemplate && nzy.GlossaryContainer != null)
        {
            var array = new string[nzy.GlossaryContainer.ᜃ().Count];
            nzy.GlossaryContainer.ᜃ().Keys.CopyTo(array, 0);
            for (var i = 0; i < array.Length; i++)
            {
                string text = array[i];
                // The keys are compared in lower case, so the glossary record is added at most
                // once, for the first matching key, even if several keys differ only in case.
                if (text.ToLower() == RelationshipsStrore.namespaceDocCompatibility)
                {
                    ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
                    break;
                }
            }
        }

        if (nzy.IsContainMacro && nzy.IsMacroEnabled)
        {
            ᜀ(stream, ᜆ(), RelationshipsStrore.elementDocument, RelationshipsStrore.attributeDoc);
        }

        // The writer is finished here, before the filled stream is passed to nzx.
        nzz.ᜁ();
        nzz.ᜅ();
        nzx.ᜁ(RelationshipsStrore.namespaceDoc, stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// Builds the CoreProperties entry the same way, with a single dictionary pass over ᝆ().
    /// </summary>
    private void ᜭ()
    {
        odc = nzy.DocxNameSpace.ᜃ()[RelationshipsStrore.CoreProperties];
        var stream = new MemoryStream();
        nzz = ᜂ(stream);
        nzz.ᜃ(RelationshipsStrore.CoreProperties, odc[RelationshipsStrore.CoreProperties]);
        ᜀ(stream, ᝆ());

        nzz.ᜁ();
        nzz.ᜅ();
        nzx.ᜁ(RelationshipsStrore.CoreProperties, stream, false, FileAttributes.Archive);
    }

    /// <summary>
    /// A null dictionary writes nothing; otherwise each key becomes a record whose third argument
    /// is externalRelationship and whose last argument is that key's value.
    /// </summary>
    private void ᜁ(MemoryStream stream, Dictionary<string, string> relationships)
    {
        if (relationships != null)
        {
            var empty = string.Empty;
            var enumerator = relationships.Keys.GetEnumerator();
            while (enumerator.MoveNext())
            {
                var text = enumerator.Current;
                empty = relationships[text];
                ᜀ(stream, text, RelationshipsStrore.externalRelationship, empty);
            }
        }
    }

    /// <summary>
    /// Shares the ocl cache across calls, so entries whose bytes map to the same key from ahh.ᜀ
    /// point to one part path, and that part is stored in nzx only once.
    /// </summary>
    private void ᜀ(MemoryStream stream, Dictionary<string, sprḺ> entries)
    {
        if (entries == null)
        {
            return;
        }

        string text = "sprgradflag";
        if (ocl == null)
        {
            ocl = new Dictionary<string, string>();
        }

        string value = string.Empty;
        var enumerator = entries.Keys.GetEnumerator();
        while (enumerator.MoveNext())
        {
            var text2 = enumerator.Current;
            var glossaryEntry = entries[text2];
            // A null entry still gets a record, with the path "sprObjInf"; stripping "sprgradflag"
            // leaves that string unchanged.
            if (glossaryEntry == null)
            {
                value = "sprObjInf";
                ᜀ(stream, text2, text, value.Replace(text, ""));
                continue;
            }

            var key = ahh.ᜀ(glossaryEntry.ᜄ());
            if (ocl.ContainsKey(key))
            {
                value = ocl[key];
            }
            else if (glossaryEntry.ᜄ() != null)
            {
                var text4 = "word/";
                var text5 = ".cs";
                if (glossaryEntry.ᜆ())
                {
                    text5 = "charts";
                }

                // For example, the key "img1sprgradflag" gives "word/img1.cs", or
                // "word/img1charts" when ᜆ() is true.
                value = text4 + text2.Replace(text, "") + text5;
                ocl.Add(key, value);
                // The bytes are added to nzx only when nzx.ᜆ returns -1 for this path.
                if (nzx.ᜆ(value.Replace(text, string.Empty)) == -1)
                {
                    nzx.ᜁ(value, new MemoryStream(glossaryEntry.ᜄ()), false, FileAttributes.Archive);
                }
            }

            ᜀ(stream, text2, text, value.Replace(text, ""));
        }
    }

    /// <summary>
    /// Writes one record for each of the six header and footer types, always in this order: even,
    /// then first page, then odd, with the footer before the header in each pair.
    /// </summary>
    private void ᜃ(MemoryStream stream)
    {
        ᜁ(HeaderFooterType.FooterEven, stream);
        ᜁ(HeaderFooterType.HeaderEven, stream);
        ᜁ(HeaderFooterType.FooterFirstPage, stream);
        ᜁ(HeaderFooterType.HeaderFirstPage, stream);
        ᜁ(HeaderFooterType.FooterOdd, stream);
        ᜁ(HeaderFooterType.HeaderOdd, stream);
    }
}
