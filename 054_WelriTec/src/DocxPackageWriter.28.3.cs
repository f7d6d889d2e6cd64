/*
 * Writes pieces of a DOCX package and collects OLE data for it. GetOleStream chooses an embedded
 * object's payload: the listed Office and Visio types wrap their native bytes in memory. Any other
 * type, and an Undefined object with no stored package stream, is rebuilt by BuildEmbeddedPackage.
 * That method copies the object's storage streams from its source compound file into a new
 * in-memory compound file, whose class ID comes from OleObjectMapper or FindOleClassId.
 * GetOleTypeKey and GetOleTypeLabel map a type's ProgID to strings through index tables cached in
 * LookupTables, and the ProgID readers pass values found in XML to RegisterKeyword.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable
{
    #region member

    /// <summary>
    /// Writes three sibling elements through writer, each opened, given text and closed before the
    /// next, so they land under whatever element is open when this is called; each element's
    /// namespace comes from namespaceMap.
    /// </summary>
    private void WriteProperties()
    {
        this.writer.WriteStartElement(ColumnCollection.b("", 12), this.namespaceMap[ColumnCollection.b("", 12)]);
        this.writer.WriteString(ColumnCollection.b("", 12));
        this.writer.WriteEndElement();
        this.writer.WriteStartElement(ColumnCollection.b("", 12), this.namespaceMap[ColumnCollection.b("", 12)]);
        this.writer.WriteString(ColumnCollection.b("", 12));
        this.writer.WriteEndElement();
        this.writer.WriteStartElement(ColumnCollection.b("", 12), this.namespaceMap[ColumnCollection.b("", 12)]);
        // Unlike the first two, this element's text starts with BackSlashString before the
        // looked-up string.
        this.writer.WriteString(this.BackSlashString + ColumnCollection.b("", 12));
        this.writer.WriteEndElement();
    }

    #endregion

    #region OLEGetData

    /// <summary>
    /// Gets the data stream of the OLE object.
    /// </summary>
    /// <param name="ole"></param>
    /// <returns></returns>
    private Stream GetOleStream(DocOleObject ole)
    {
        switch (ole.OleObjectType)
        {
            case OleObjectType.Undefined:
                {
                    // A stored PackageStream is returned as is, with no copy and no rewinding;
                    // only when it is null is a compound file rebuilt from the container.
                    if (ole.PackageStream == null)
                        return BuildEmbeddedPackage(ole);
                    return ole.PackageStream;
                }
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.ExcelChart:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.Word_97_2003_Document:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.VisioDrawing_2013:
                // The MemoryStream wraps NativeData and starts at position 0; a null NativeData
                // makes the constructor throw ArgumentNullException.
                return new MemoryStream(ole.NativeData);
            // Every type not listed above goes through the rebuild path, the same as an Undefined
            // object with no package stream.
            default:
                //Convert NativeData to compound document.
                return BuildEmbeddedPackage(ole);
        }
    }
    #endregion

    #region CreateCompString

    /// <summary>
    /// Writes the storages and streams to new CompoundFile.
    /// </summary>
    /// <param name="ole">The ole-object.</param>
    /// <returns></returns>
    private Stream BuildEmbeddedPackage(DocOleObject ole)
    {
        // Prefix for the new compound file's name, used only when the object type is known.
        const string ObjectPool = @"\ObjectPool\";
        // A container already read to its end is rewound so the compound file can be parsed from
        // the start; a container left partway through is not moved.
        if (ole.Container.Position == ole.Container.Length)
            ole.Container.Position = 0;

        CompoundStorage2 compoundFile = new CompoundStorage2(ole.Container);
        // Opens the object's substorage, named by a looked-up prefix followed by OleStorageName.
        IDocumentSource oleStorage = compoundFile.GetRootStorage().OpenStorage(string.Concat(ColumnCollection.b("", 6), ole.OleStorageName));

        CompoundStorage2 newCompoundFileStorage;
        // Known types take the class ID from the mapper. For Undefined the ID is read from the
        // source directory, and it is set on the first directory entry of the new file.
        if (ole.OleObjectType != OleObjectType.Undefined)
        {
            newCompoundFileStorage = new CompoundStorage2(ObjectPool + ole.OleStorageName, true);
            newCompoundFileStorage.GetDirectory().GetEntries()[0].SetClassId(OleObjectMapper.GetOleObjectClassId(ole.OleObjectType));
        }
        else
        {
            newCompoundFileStorage = new CompoundStorage2();
            newCompoundFileStorage.GetDirectory().GetEntries()[0].SetClassId(FindOleClassId(compoundFile, ole));
        }

        // Only the streams directly inside the object's storage are copied; nested storages are
        // not walked.
        string[] streamNames = oleStorage.GetStreamNames();
        foreach (string name in streamNames)
        {
            NamedStream stream = newCompoundFileStorage.GetRootStorage().CreateStream(name);
            NamedStream stream2 = oleStorage.OpenStream(name);
            // Each source and target stream is closed and disposed right after its copy, so at
            // most one pair is open at a time.
            stream2.CopyTo(stream);
            stream2.Close();
            stream2.Dispose();
            stream.Close();
            stream.Dispose();
        }

        // The source file can be released here because every stream has already been copied; the
        // new file is then saved into a fresh MemoryStream and disposed, leaving only the saved
        // bytes.
        compoundFile.Dispose();
        MemoryStream result = new MemoryStream();
        newCompoundFileStorage.Save(result);
        newCompoundFileStorage.Dispose();
        return result;
    }

    /// <summary>
    /// Gets the class ID of the storage that holds the OLE object.
    /// </summary>
    /// <param name="storage">The compound file.</param>
    /// <param name="ole">The ole-object.</param>
    /// <returns></returns>
    private Guid FindOleClassId(CompoundStorage2 storage, DocOleObject ole)
    {
        // The mapper's ID is the default. It is replaced by the class ID of the first directory
        // entry whose name equals the looked-up prefix plus OleStorageName, and kept if no entry
        // matches.
        Guid ClassID = OleObjectMapper.GetOleObjectClassId(ole.OleObjectType);
        foreach (ItemList entry in storage.GetDirectory().GetEntries())
        {
            if (entry.GetName() != ColumnCollection.b("", 12) + ole.OleStorageName) continue;
            ClassID = entry.GetClassId();
            break;
        }
        return ClassID;
    }
    #endregion

    #region OLE part names

    /// <summary>
    /// Every path calls NextSequence exactly once, so each call advances the sequence by one
    /// whichever branch runs. If it yields 3, the result is a prefix, then "3", then a suffix.
    /// </summary>
    private string GetOleTypeKey(OleObjectType oleType)
    {
        string partName = null;
        // A null ProgID, or one missing from the table, skips to the fallback at the end.
        string key = OleObjectMapper.GetOleObjectProgId(oleType, false);
        int index;
        if (key != null)
        {
            // The table is built on first use with 14 keys mapped to indexes 0–13 and stored in
            // LookupTables for later calls; Dictionary.Add throws on a duplicate key, so the keys
            // must be distinct.
            if (LookupTables.OleTypeKeyIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(14);
                indexes.Add(ColumnCollection.b("", 8), 0);
                indexes.Add(ColumnCollection.b("", 8), 1);
                indexes.Add(ColumnCollection.b("", 8), 2);
                indexes.Add(ColumnCollection.b("", 8), 3);
                indexes.Add(ColumnCollection.b("", 8), 4);
                indexes.Add(ColumnCollection.b("", 8), 5);
                indexes.Add(ColumnCollection.b("", 8), 6);
                indexes.Add(ColumnCollection.b("", 8), 7);
                indexes.Add(ColumnCollection.b("", 8), 8);
                indexes.Add(ColumnCollection.b("", 8), 9);
                indexes.Add(ColumnCollection.b("", 8), 10);
                indexes.Add(ColumnCollection.b("", 8), 11);
                indexes.Add(ColumnCollection.b("", 8), 12);
                indexes.Add(ColumnCollection.b("", 8), 13);
                LookupTables.OleTypeKeyIndexes = indexes;
            }
            if (LookupTables.OleTypeKeyIndexes.TryGetValue(key, out index))
            {
                // Indexes 0 and 1 share a branch; each other index builds its string from its own
                // prefix and suffix pair around the sequence number.
                switch (index)
                {
                    case 0:
                    case 1:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 2:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 3:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 4:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 5:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 6:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 7:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 8:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 9:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 10:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 11:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 12:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                    case 13:
                        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
                        return partName;
                }
            }
        }
        // Fallback for a null ProgID or one not in the table; it also consumes a sequence number.
        partName = string.Concat(ColumnCollection.b("", 8), NextSequence().ToString(), ColumnCollection.b("", 8));
        return partName;
    }

    /// <summary>
    /// Same lookup pattern as GetOleTypeKey but with a 10-entry table, and it never calls
    /// NextSequence.
    /// </summary>
    private string GetOleTypeLabel(OleObjectType oleType)
    {
        string label = null;
        string key = OleObjectMapper.GetOleObjectProgId(oleType, false);
        int index;
        if (key != null)
        {
            if (LookupTables.OleTypeLabelIndexes == null)
            {
                Dictionary<string, int> indexes = new Dictionary<string, int>(10);
                indexes.Add(ColumnCollection.b("", 8), 0);
                indexes.Add(ColumnCollection.b("", 8), 1);
                indexes.Add(ColumnCollection.b("", 8), 2);
                indexes.Add(ColumnCollection.b("", 8), 3);
                indexes.Add(ColumnCollection.b("", 8), 4);
                indexes.Add(ColumnCollection.b("", 8), 5);
                indexes.Add(ColumnCollection.b("", 8), 6);
                indexes.Add(ColumnCollection.b("", 8), 7);
                indexes.Add(ColumnCollection.b("", 8), 8);
                indexes.Add(ColumnCollection.b("", 8), 9);
                LookupTables.OleTypeLabelIndexes = indexes;
            }
            if (LookupTables.OleTypeLabelIndexes.TryGetValue(key, out index))
            {
                // All ten indexes share one branch, so a ProgID found in the table returns the
                // looked-up string at this branch and any other returns the one at the end.
                switch (index)
                {
                    case 0:
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                    case 5:
                    case 6:
                    case 7:
                    case 8:
                    case 9:
                        label = ColumnCollection.b("", 8);
                        return label;
                }
            }
        }
        label = ColumnCollection.b("", 8);
        return label;
    }
    #endregion

    #region Picture size

    private string GetPictureSize(DocPicture picture)
    {
        // Only inline pictures get an explicit size string; every other wrapping style takes its
        // string from GetPictureLayout.
        if (picture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            string style = string.Empty;
            // Scales are percentages: a Width of 200 at WidthScale 50 gives 200 × 50 / 100 = 100.
            // The number is formatted with float.ToString(), and a looked-up substring of that
            // text is then replaced.
            float size = picture.Width * picture.WidthScale / 100f;
            style = ColumnCollection.b("", 8) + size.ToString().Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8)) + ColumnCollection.b("", 8);
            style += ColumnCollection.b("", 8);
            // Height is scaled the same way and appended after the width part and the separator
            // added above.
            size = picture.Height * picture.HeightScale / 100f;
            style = style + ColumnCollection.b("", 8) + size.ToString().Replace(ColumnCollection.b("", 8), ColumnCollection.b("", 8)) + ColumnCollection.b("", 8);
            return style;
        }
        return GetPictureLayout(picture);
    }
    #endregion

    #region OLEParse

    /// <summary>
    /// Gets the ole object progID.
    /// </summary>
    /// <param name="part">The part.</param>
    private void ReadNodeAttribute(XmlNode part)
    {
        XmlAttribute key = null;

        // Searches the part for a node named "OLEObject"; when there is none, key stays null and
        // nothing is registered.
        XmlNode node = XmlNodeFinder.FindNodeByName(part, "OLEObject");
        if (node != null)
            key = node.Attributes["ProgID"];
        if (key == null) return;
        this.RegisterKeyword(key.Value);
    }

    /// <summary>
    /// Gets the oleObject progID from the stream.
    /// </summary>
    /// <param name="stream">The part stream.</param>
    private void ReadXmlAttribute(Stream stream)
    {
        // Reads forward only, so at most the first matching oleObject element in the stream is
        // handled.
        XmlReader reader = XmlReaderFactory2.Create(stream);
        reader.ReadToFollowing("oleObject", this.namespaceMap[ColumnCollection.b("", 2)]);
        // When ReadToFollowing finds no match the reader is left at the end, so this LocalName
        // check returns before any attribute is read.
        if (reader.LocalName != ColumnCollection.b("", 2))
            return;
        string OleKey = reader.GetAttribute("ProgID");
        if (OleKey == null)
            return;
        // Moves the reader past the element before the ProgID is registered; a missing ProgID
        // returns earlier without registering anything.
        reader.ReadOuterXml();
        RegisterKeyword(OleKey);
    }
    #endregion
}
