using System;
using System.Collections.Generic;
using System.IO;

#pragma warning disable

internal partial class DocxPackageWriter :
    
    IDisposable
{
    private void WriteDirectory(PartContainer A_0, string A_1)
    {
        A_1 += A_0.GetName();
        foreach (ContentItem imageBytes in A_0.EnsureFiles().Values)
        {
            string str = A_1 + imageBytes.Label();
            if (imageBytes.Label().StartsWith(""))
            {
                if (!GetCloseTags().Contains(str))
                    GetCloseTags().Add(str);
            }
            if (archive.IndexOfEntry(str) == -1)
            {
                if (imageBytes.BaseStream() != null)
                    archive.AddEntry(str, imageBytes.BaseStream() as MemoryStream, false, FileAttributes.Archive);
            }
        }
        foreach (ContentPart hyperlink in A_0.EnsureLinks().Values)
        {
            if (archive.IndexOfEntry(hyperlink.Label()) == -1 && hyperlink.BaseStream() != null && IsNonEmptyName(hyperlink.Label()))
                archive.AddEntry(hyperlink.Label(), hyperlink.BaseStream() as MemoryStream, false, FileAttributes.Archive);
        }
        foreach (PartContainer footerContainer in A_0.EnsureFolders().Values)
        {
            if (GetOpenTags().Count > 0 && (footerContainer.GetName() == "" || footerContainer.GetName() == "" || footerContainer.GetName() == ""))
                WriteDirectory(footerContainer, A_1);
        }
    }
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
        writer = CreateWriter(memoryStream);
        writer.vcr("word/header1.xml", (string)namespaceMap["word/header1.xml"]);
        WriteEntries(memoryStream, GetHeaderRefs());
        WriteEntries2(memoryStream, GetAttributesC());
        WriteEntries(memoryStream, GetEntryTableD());
        writer.vcq();
        writer.vct();
        archive.AddEntry("word/header1.xml", memoryStream, false, FileAttributes.Archive);
    }
    private void WriteFooterPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/footer1.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateWriter(memoryStream);
        writer.vcr("word/footer1.xml", (string)namespaceMap["word/footer1.xml"]);
        WriteEntries(memoryStream, GetListRefs());
        WriteEntries2(memoryStream, GetAttributesB());
        WriteEntries(memoryStream, GetEntryTableC());
        writer.vcq();
        writer.vct();
        archive.AddEntry("word/footer1.xml", memoryStream, false, FileAttributes.Archive);
    }
    private void WriteStylesPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/document.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateWriter(memoryStream);
        writer.vcr("word/document.xml", (string)namespaceMap["word/document.xml"]);
        WriteEntries(memoryStream, GetFooterRefs());
        WriteEntries2(memoryStream, GetParameterMap());
        WriteEntries(memoryStream, GetEntryTableB());
        writer.vcq();
        writer.vct();
        archive.AddEntry("word/document.xml", memoryStream, false, FileAttributes.Archive);
    }
    private void WriteAllParts()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/styles.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateWriter(memoryStream);
        writer.vcr("word/styles.xml", (string)namespaceMap["word/styles.xml"]);
        WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        if (GetIsFooterScope())
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        if (commentsChanged)
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        if (adjo)
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        if (GetIsFieldUpdating())
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        if (GetIsTrackingChanges())
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        WriteHeaderFooters(memoryStream);
        if (GetSkipEmptyFlag())
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        if (GetIsNoteScope())
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        WriteEntries(memoryStream, GetMetaMap());
        WriteEntries(memoryStream, GetStyleRefs());
        if (hasCustomXmlParts && GetAttributesA().Count > 0)
        {
            WriteEntries2(memoryStream, GetAttributesA());
        }
        WriteEmbeddedFiles(GetStreamsByName());
        WriteEntries(memoryStream, GetEntryTableA());
        if (adit.CustomXMLContainer != null)
        {
            string[] array = new string[adit.CustomXMLContainer.EnsureFiles().Count];
            adit.CustomXMLContainer.EnsureFiles().Keys.CopyTo(array, 0);
            for (int index = 0; index < array.Length; ++index)
            {
                string customeXMLString = adit.CustomXMLContainer.EnsureFiles()[array[index]].Label();
                if (!customeXMLString.Contains("word/styles.xml"))
                    WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml" + customeXMLString);
            }
        }
        if (adit.IsSaveTemplate && adit.GlossaryContainer != null)
        {
            string[] array = new string[adit.GlossaryContainer.EnsureFiles().Count];
            adit.GlossaryContainer.EnsureFiles().Keys.CopyTo(array, 0);
            foreach (string pStr in array)
            {
                if (pStr.ToLower() == "word/styles.xml")
                {
                    WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
                    break;
                }
            }
        }
        if (adit.IsContainMacro && adit.IsMacroEnabled)
        {
            WriteRelationship(memoryStream, NextIdentifier(), "word/styles.xml", "word/styles.xml");
        }
        writer.vcq();
        writer.vct();
        archive.AddEntry("word/styles.xml", memoryStream, false, FileAttributes.Archive);
    }
    private void WriteNumberingPart()
    {
        namespaceMap = adit.DocxNameSpace.aelb()["word/numbering.xml"];
        MemoryStream memoryStream = new MemoryStream();
        writer = CreateWriter(memoryStream);
        writer.vcr("word/numbering.xml", (string)namespaceMap["word/numbering.xml"]);
        WriteEntries(memoryStream, GetObjectRefs());
        writer.vcq();
        writer.vct();
        archive.AddEntry("word/numbering.xml", memoryStream, false, FileAttributes.Archive);
    }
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
