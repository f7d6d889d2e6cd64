/*
 * Serializes parts of a DOCX-style package into memory streams and hands each finished stream to
 * adis.afjq under its part name. Each Write*Part method follows the same sequence: look up the
 * part's namespace map, create a MemoryStream and an XML writer, call vcr with the part name and
 * namespace, write relationship entries, call vcq and vct, then store the stream. The namespaceMap
 * and writer fields are shared and overwritten by every such method, so these methods must run one
 * after another, never interleaved. WriteDirectory walks a ContentNode tree recursively, building
 * path prefixes as it descends.
 */
using System;
using System.Collections.Generic;
using System.IO;

#pragma warning disable

internal partial class DocxPackageWriter :
    
    IDisposable
{
    /// <summary>
    /// Recursively stores item streams under a prefix built from each node's gct(); for example, a
    /// prefix "x/" and a node name "a/" give "x/a/", and each item name is appended to that.
    /// </summary>
    private void WriteDirectory(ContentNode A_0, string A_1)
    {
        // A_1 is a local copy, so the extended prefix reaches only this call and its children;
        // sibling nodes in the caller's loop still receive the caller's unchanged prefix.
        A_1 += A_0.gct();
        foreach (ContentItem imageBytes in A_0.gcq().Values)
        {
            string str = A_1 + imageBytes.isl();
            if (imageBytes.isl().StartsWith(""))
            {
                // Checking before adding keeps admj() free of duplicate paths when the same path
                // appears under several nodes.
                if (!admj().Contains(str))
                    admj().Add(str);
            }
            // A stream is stored only when adis.afjo returns -1 for the path and the item has a
            // stream; a stream that is not a MemoryStream reaches afjq as null through the as
            // cast.
            if (adis.afjo(str) == -1)
            {
                if (imageBytes.isj() != null)
                    adis.afjq(str, imageBytes.isj() as MemoryStream, false, FileAttributes.Archive);
            }
        }
        foreach (PartReference hyperlink in A_0.gcs().Values)
        {
            // Part references use their own name without the accumulated prefix, and a reference
            // with an empty name is skipped.
            if (adis.afjo(hyperlink.isl()) == -1 && hyperlink.isj() != null && IsNonEmptyName(hyperlink.isl()))
                adis.afjq(hyperlink.isl(), hyperlink.isj() as MemoryStream, false, FileAttributes.Archive);
        }
        foreach (ContentNode footerContainer in A_0.gcr().Values)
        {
            // Child nodes are visited only while admk() has items and the child's name matches,
            // and they receive the prefix extended at this level.
            if (admk().Count > 0 && (footerContainer.gct() == "" || footerContainer.gct() == "" || footerContainer.gct() == ""))
                WriteDirectory(footerContainer, A_1);
        }
    }
    /// <summary>
    /// Only the empty string gives false; a null name returns true.
    /// </summary>
    private bool IsNonEmptyName(string A_0)
    {
        if (A_0 == "")
            return false;
        return true;
    }
    private void WriteHeaderPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/header1.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateXmlWriter(memoryStream);
        writer.vcr("word/header1.xml", (string)namespaceMap["word/header1.xml"]);
        // The three collections are written in a fixed order: entries, keyed entries, then entries
        // again.
        WriteEntries(memoryStream, adnw());
        WriteEntries2(memoryStream, admt());
        WriteEntries(memoryStream, adne());
        writer.vcq();
        writer.vct();
        adis.afjq("word/header1.xml", memoryStream, false, FileAttributes.Archive);
    }
    private void WriteFooterPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/footer1.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateXmlWriter(memoryStream);
        writer.vcr("word/footer1.xml", (string)namespaceMap["word/footer1.xml"]);
        WriteEntries(memoryStream, adnv());
        WriteEntries2(memoryStream, adms());
        WriteEntries(memoryStream, adnd());
        writer.vcq();
        writer.vct();
        adis.afjq("word/footer1.xml", memoryStream, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Despite its name, this method writes word/document.xml.
    /// </summary>
    private void WriteStylesPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/document.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateXmlWriter(memoryStream);
        writer.vcr("word/document.xml", (string)namespaceMap["word/document.xml"]);
        WriteEntries(memoryStream, adnx());
        WriteEntries2(memoryStream, admq());
        WriteEntries(memoryStream, adnc());
        writer.vcq();
        writer.vct();
        adis.afjq("word/document.xml", memoryStream, false, FileAttributes.Archive);
    }
    /// <summary>
    /// Each relationship takes the next id from NextNumberedId, so the order of these calls fixes
    /// the ids; for example, with only adnn() true among the first optional checks, the first four
    /// calls get consecutive ids.
    /// </summary>
    private void WriteAllParts()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/styles.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateXmlWriter(memoryStream);
        writer.vcr("word/styles.xml", (string)namespaceMap["word/styles.xml"]);
        WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        if (adnn())
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        if (commentsChanged)
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        if (adjo)
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        if (adnl())
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        if (adnj())
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        // Any output from WriteHeaderFooters falls between the optional relationships written
        // before and after it.
        WriteHeaderFooters(memoryStream);
        if (adnh())
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        if (adnp())
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        WriteEntries(memoryStream, admo());
        WriteEntries(memoryStream, adnt());
        if (hasCustomXmlParts && admr().Count > 0)
        {
            WriteEntries2(memoryStream, admr());
        }
        WriteEmbeddedFiles(admx());
        WriteEntries(memoryStream, adnb());
        if (adit.CustomXMLContainer != null)
        {
            // Keys are copied into an array before the loop, and items whose name contains the
            // part name are skipped; each remaining target is the part name followed by the item's
            // name.
            string[] array = new string[adit.CustomXMLContainer.gcq().Count];
            adit.CustomXMLContainer.gcq().Keys.CopyTo(array, 0);
            for (int index = 0; index < array.Length; ++index)
            {
                string customeXMLString = adit.CustomXMLContainer.gcq()[array[index]].isl();
                if (!customeXMLString.Contains("word/styles.xml"))
                    WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml" + customeXMLString);
            }
        }
        if (adit.IsSaveTemplate && adit.GlossaryContainer != null)
        {
            string[] array = new string[adit.GlossaryContainer.gcq().Count];
            adit.GlossaryContainer.gcq().Keys.CopyTo(array, 0);
            // The lower-cased comparison matches any letter case, and the break limits this to at
            // most one relationship.
            foreach (string pStr in array)
            {
                if (pStr.ToLower() == "word/styles.xml")
                {
                    WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
                    break;
                }
            }
        }
        // Both flags must be set for this relationship to be written.
        if (adit.IsContainMacro && adit.IsMacroEnabled)
        {
            WriteRelationship(memoryStream, NextNumberedId(), "word/styles.xml", "word/styles.xml");
        }
        writer.vcq();
        writer.vct();
        adis.afjq("word/styles.xml", memoryStream, false, FileAttributes.Archive);
    }
    private void WriteNumberingPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/numbering.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateXmlWriter(memoryStream);
        writer.vcr("word/numbering.xml", (string)namespaceMap["word/numbering.xml"]);
        WriteEntries(memoryStream, adng());
        writer.vcq();
        writer.vct();
        adis.afjq("word/numbering.xml", memoryStream, false, FileAttributes.Archive);
    }
    /// <summary>
    /// A null dictionary writes nothing; otherwise each key becomes the relationship id and its
    /// value the target, all with the type "Other".
    /// </summary>
    private void WriteEntries2(MemoryStream A_0, Dictionary<string, string> A_1)
    {
        if (A_1 == null)
            return;
        string str = string.Empty;
        foreach (string key in A_1.Keys)
        {
            str = A_1[key];
            WriteRelationship(A_0, key, "Other", str);
        }
    }
}
