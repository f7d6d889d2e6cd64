/*
 * Copies package content into nzx and builds relationship parts while a DOCX document is written.
 * Header, footer and footnote packages go through Parse_BodyRegionCollection. It copies a folder's
 * items and parts with the recursive Parse_PackageFolder, then reads each part's relationship XML
 * with ParseAndGetNodeReader so that Parse_NodeNameReader can copy every referenced target. Keys
 * already found in nzx are skipped, so each key is saved once. The parse_*_rels methods each write
 * one relationship document through the shared field nzz, which is reassigned at the start of each
 * call, so they must run one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

namespace WelriTec.Writer.Docx
{
    partial class DocxBodyDataParser : IDisposable
    {
        /// <summary>
        /// Returns true only for a paragraph holding one to four items whose first item is a
        /// FieldPage field and whose last item is a FieldEnd mark. Tables and structured document
        /// tags are rejected before the cast, and an empty paragraph is rejected before Items[0] is
        /// read.
        /// </summary>
        private bool IsFootnoteOrEndnote(BodyRegion bodyRegion)
        {
            if (bodyRegion is Table)
                return false;
            if (bodyRegion is StructureDocumentTag)
                return false;
            Paragraph paragraph = bodyRegion as Paragraph;
            if (paragraph.Items.Count <= 0)
                return false;
            if (paragraph.Items.Count > 4)
                return false;
            Field field = paragraph.Items[0] as Field;
            FieldMark fieldMark = paragraph.Items[paragraph.Items.Count - 1] as FieldMark;
            if (field == null)
                return false;
            if (fieldMark == null)
                return false;
            if (FieldType.FieldPage != field.Type)
                return false;
            if (FieldMarkType.FieldEnd != fieldMark.Type)
                return false;
            return true;
        }

        /// <summary>
        /// The header, footer and footnote wrappers pass the same folder key, so all three packages
        /// are handled the same way.
        /// </summary>
        private void ParseHeaderBodyItems(DocxPackage headerBodyItems)
        {
            Parse_BodyRegionCollection(headerBodyItems, "");
        }

        private void ParseFooterBodyItems(DocxPackage footerBodyItems)
        {
            Parse_BodyRegionCollection(footerBodyItems, "");
        }

        private void ParseFootnoteBodyItems(DocxPackage footnoteBodyItems)
        {
            Parse_BodyRegionCollection(footnoteBodyItems, "");
        }

        /// <summary>
        /// Folder content is copied before the relations are read, so the nzx.IndexOf check in
        /// Parse_NodeNameReader skips targets that the copy has already saved. A null package, a
        /// missing folder or a folder with no parts ends the method early.
        /// </summary>
        private void Parse_BodyRegionCollection(DocxPackage bodyRegionItems, string ida)
        {
            if (bodyRegionItems == null)
                return;
            XmlPackage bodyDataPackage = bodyRegionItems.GetFolder(ida);
            if (bodyDataPackage == null)
                return;
            Parse_PackageFolder(bodyDataPackage, "");
            if (bodyDataPackage.GetParts().Count <= 0)
                return;
            Parse_PackageRelations(bodyRegionItems, bodyDataPackage);
        }

        private void Parse_PackageRelations(DocxPackage bodyRegionItems, XmlPackage bodyDataPackage)
        {
            XmlReader bodyDataXReader = null;
            Dictionary<string, DictionaryEntry> nodeNameDic = null;
            foreach (string currPartName in bodyDataPackage.GetParts().Keys)
            {
                XmlPackagePart currPart = bodyDataPackage.GetParts()[currPartName];
                if (currPart.GetStream() == null)
                    continue;
                if (currPart.GetStream().Length <= 0)
                    continue;
                // Rewinds the stream before reading, because it may have been read or written
                // before; XmlReader would otherwise start at the current position and could find
                // no content.
                currPart.GetStream().Position = 0;
                bodyDataXReader = XmlReader.Create(currPart.GetStream());
                // A new dictionary is made for each part, so ids need to be unique only within one
                // part; a repeated id in the same part makes Add throw.
                nodeNameDic = new Dictionary<string, DictionaryEntry>();
                ParseAndGetNodeReader(bodyDataXReader, nodeNameDic);
                if (nodeNameDic.Count <= 0)
                    continue;
                Parse_NodeNameReader(bodyRegionItems, nodeNameDic);
            }
        }

        private void Parse_NodeNameReader(DocxPackage bodyRegionItems, Dictionary<string, DictionaryEntry> nodeNameDic)
        {
            XmlPackageItem item = null;
            foreach (DictionaryEntry entry in nodeNameDic.Values)
            {
                // ParseAndGetNodeReader stores the mode as the entry's Key and the target as its
                // Value.
                string target = (string)entry.Value;
                if (target.IndexOf("") != -1)
                    continue;
                target = target.Replace("", "");
                item = bodyRegionItems.GetItem(target);
                if (item != null && nzx.IndexOf(target) < 0)
                    nzx.Save(target, item.GetStream() as MemoryStream, false, FileAttributes.Archive);
                // A target that matches this further marker also sets ocu and is counted in ocv,
                // whether or not an item was found and saved above.
                if (target.IndexOf("") == -1)
                    continue;
                ocu = true;
                ocv++;
            }
        }

        private void ParseAndGetNodeReader(XmlReader bodyDataXReader, Dictionary<string, DictionaryEntry> nodeNameDic)
        {
            // If the root element is not the expected one, its content is consumed and the method
            // returns with the dictionary still empty, so the caller skips the part.
            bodyDataXReader.MoveToContent();
            if (bodyDataXReader.LocalName != "")
            {
                bodyDataXReader.ReadInnerXml();
                return;
            }
            string id = null;
            string target = null;
            string mode = null;
            // Read advances one node at a time. GetAttribute gives null for a missing attribute,
            // so only nodes carrying all three attributes are recorded. The loop stops at the
            // first node whose local name is the end name.
            do
            {
                bodyDataXReader.Read();
                id = bodyDataXReader.GetAttribute("");
                target = bodyDataXReader.GetAttribute("");
                mode = bodyDataXReader.GetAttribute("");
                if (id != null && target != null && mode != null)
                    nodeNameDic.Add(id, new DictionaryEntry(mode, target));
            }
            while (bodyDataXReader.LocalName != "");
        }

        /// <summary>
        /// The null prefix concatenates as empty, so keys begin with the package's own name.
        /// </summary>
        private void Parse_BodyRegionCollection(DocxPackage bodyRegionItems)
        {
            if (bodyRegionItems == null)
                return;
            Parse_PackageFolder(bodyRegionItems, null);
        }

        private void Parse_PackageFolder(XmlPackage folder, string ida)
        {
            // Names are joined with no separator: a prefix "a/" and a folder "b/" give "a/b/", and
            // an item "c" becomes "a/b/c".
            ida += folder.GetName();
            foreach (XmlPackageItem item in folder.GetItems().Values)
            {
                string key = ida + item.GetName();
                // A name with the marker prefix is recorded in AddedPartNames once, even when the
                // save below is skipped.
                if (item.GetName().StartsWith("") && !AddedPartNames().Contains(key))
                    AddedPartNames().Add(key);
                if (nzx.IndexOf(key) != -1)
                    continue;
                if (item.GetStream() == null)
                    continue;
                nzx.Save(key, item.GetStream() as MemoryStream, false, FileAttributes.Archive);
            }
            // Parts are saved under their bare names, without the folder prefix, and only if
            // IsCopyable accepts them.
            foreach (XmlPackagePart part in folder.GetParts().Values)
            {
                if (nzx.IndexOf(part.GetName()) != -1)
                    continue;
                if (part.GetStream() == null)
                    continue;
                if (!IsCopyable(part.GetName()))
                    continue;
                nzx.Save(part.GetName(), part.GetStream() as MemoryStream, false, FileAttributes.Archive);
            }
            foreach (XmlPackage subFolder in folder.GetFolders().Values)
            {
                // Recursion happens only when PartFolders() is non-empty and the subfolder has one
                // of the three listed names; the accumulated prefix is passed down.
                if (PartFolders().Count <= 0)
                    continue;
                if (subFolder.GetName() == "" || subFolder.GetName() == "" || subFolder.GetName() == "")
                    Parse_PackageFolder(subFolder, ida);
            }
        }

        private bool IsCopyable(string name)
        {
            // Only one reserved name is rejected; every other name is copyable.
            if (name == "")
                return false;
            return true;
        }

        /// <summary>
        /// Takes a namespace map into odc, opens a new writer nzz on a fresh stream, and writes
        /// plain, resource and object relations, in that order, into one document saved to nzx. The
        /// footnote and endnote versions differ only in their relation sources.
        /// </summary>
        private void parse_document_rels()
        {
            MemoryStream memStream;

            odc = nzy.DocxNameSpace.GetNamespaceMaps()[""];

            memStream = new MemoryStream();
            nzz = CreateXmlWriter(memStream);
            nzz.WriteNSAttr("", odc[""]);

            WriteRelations(memStream, DocumentRelations());
            WriteResourceRelations(memStream, DocumentResources());
            WriteRelations(memStream, DocumentObjectRelations());

            // The open element is closed and the document ended before saving, so the stream
            // stored in nzx holds a complete document.
            nzz.WriteEndTag();
            nzz.WriteEndDocument();
            nzx.Save("", memStream, false, FileAttributes.Archive);
        }

        private void parse_footnotes_rels()
        {
            MemoryStream memoryStream;

            odc = nzy.DocxNameSpace.GetNamespaceMaps()[""];

            memoryStream = new MemoryStream();
            nzz = CreateXmlWriter(memoryStream);
            nzz.WriteNSAttr("", odc[""]);

            WriteRelations(memoryStream, FootnoteRelations());
            WriteResourceRelations(memoryStream, FootnoteResources());
            WriteRelations(memoryStream, FootnoteObjectRelations());

            nzz.WriteEndTag();
            nzz.WriteEndDocument();
            nzx.Save("", memoryStream, false, FileAttributes.Archive);
        }

        private void parse_endnotes_rels()
        {
            MemoryStream memoryStream;

            odc = nzy.DocxNameSpace.GetNamespaceMaps()[""];

            memoryStream = new MemoryStream();
            nzz = CreateXmlWriter(memoryStream);
            nzz.WriteNSAttr("", odc[""]);

            WriteRelations(memoryStream, EndnoteRelations());
            WriteResourceRelations(memoryStream, EndnoteResources());
            WriteRelations(memoryStream, EndnoteObjectRelations());

            nzz.WriteEndTag();
            nzz.WriteEndDocument();
            nzx.Save("", memoryStream, false, FileAttributes.Archive);
        }
    }
}
