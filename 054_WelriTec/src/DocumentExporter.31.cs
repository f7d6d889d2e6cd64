/*
 * Serializes embedded OLE objects and pictures for the exporter. GetOleDataStream decides per OLE
 * type whether to hand back the object's own bytes or to rebuild a compound file through
 * PackOleStorage. PackOleStorage copies one named storage out of the object's container into a
 * fresh compound file and stamps it with a class id, which FindClassId can take from the source
 * directory. Two helpers map an OLE type to a string through lazily built tables in the shared
 * KeywordTables. Two XML readers pull an attribute value and pass it to ResolveKeyword.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

/// <summary>
/// The main document serialization class.
/// </summary>
internal partial class DocumentExporter : IDisposable
{
    #region Image Serialization

    /// <summary>
    /// Picks the bytes to embed. Some branches return a new MemoryStream and one branch returns the
    /// object's existing nbi stream itself, so the caller receives either a fresh stream or the
    /// object's own.
    /// </summary>
    Stream GetOleDataStream(DocOleObject oleObject)
    {
        switch (oleObject.OleObjectType)
        {
            case OleObjectType.Undefined:
                // For an undefined type, a ready nbi stream is preferred over repacking the
                // container.
                if (oleObject.nbi != null)
                    return oleObject.nbi;
                return PackOleStorage(oleObject);
            case OleObjectType.BitmapImage:
            case OleObjectType.GraphChart:
            case OleObjectType.Equation:
            case OleObjectType.MediaClip:
            case OleObjectType.AdobeAcrobatDocument:
            case OleObjectType.PowerPoint_97_2003_Slide:
                return PackOleStorage(oleObject);
            case OleObjectType.PowerPoint_97_2003_Presentation:
            case OleObjectType.PowerPointPresentation:
            case OleObjectType.PowerPointSlide:
            case OleObjectType.PowerPointMacroPresentation:
            case OleObjectType.PowerPointMacroSlide:
            case OleObjectType.ExcelChart:
            case OleObjectType.WordDocument:
            case OleObjectType.WordMacroDocument:
            case OleObjectType.ExcelWorksheet:
            case OleObjectType.ExcelMacroWorksheet:
            case OleObjectType.ExcelBinaryWorksheet:
            case OleObjectType.Excel_97_2003_Worksheet:
            case OleObjectType.Word_97_2003_Document:
            case OleObjectType.VisioDrawing_2013:
                // These types already carry their payload in NativeData, so the array is wrapped
                // as it is and no compound file is rebuilt.
                return new MemoryStream(oleObject.NativeData);
            default:
                // Any type not named above falls back to repacking, just like the explicit image,
                // chart and equation cases.
                return PackOleStorage(oleObject);
        }
    }

    /// <summary>
    /// Builds a new compound file in memory that holds only the streams of the object's named
    /// storage, then returns it as a MemoryStream.
    /// </summary>
    Stream PackOleStorage(DocOleObject oleObject)
    {
        // If an earlier read left the container at its end, the container is rewound so the
        // compound file can be parsed from the start. A position part-way through is left
        // untouched.
        if (oleObject.Container.Position == oleObject.Container.Length)
        {
            oleObject.Container.Position = 0;
        }

        CompoundFile2 source = new CompoundFile2(oleObject.Container);
        // The storage is looked up by a fixed prefix joined to OleStorageName, so the stored name
        // must match that exact form.
        CompoundStorage storage = source.ᜇ().ᜅ(BookmarkStart.b("", 1) + oleObject.OleStorageName);

        CompoundFile2 target;
        // Known types get their class id from OleClassIds. An undefined type has no table entry to
        // rely on, so FindClassId first looks for an id recorded in the source directory.
        if (oleObject.OleObjectType != OleObjectType.Undefined)
        {
            target = new CompoundFile2(BookmarkStart.b("", 1) + oleObject.OleStorageName, true);
            target.ᜍ().ᜁ()[0].ᜀ(OleClassIds.ᜀ(oleObject.OleObjectType));
        }
        else
        {
            target = new CompoundFile2();
            target.ᜍ().ᜁ()[0].ᜀ(this.FindClassId(source, oleObject));
        }

        // The entry count is read once before the loop. Each listed entry is copied into a target
        // stream created under the same name, and both streams are closed before the next entry
        // starts. An empty storage still yields a target that carries the class id.
        int index = 0;
        int count = storage.ᜁ().Length;
        while (index < count)
        {
            BaseStream2 targetStream = target.ᜇ().ᜀ(storage.ᜁ()[index]);
            BaseStream2 sourceStream = storage.ᜁ(storage.ᜁ()[index]);
            sourceStream.ᜀ(targetStream);
            sourceStream.Close();
            sourceStream.Dispose();
            targetStream.Close();
            targetStream.Dispose();
            index++;
        }

        // The source is released before the target is written out, and the target is disposed once
        // its bytes are in the MemoryStream.
        source.Dispose();
        MemoryStream result = new MemoryStream();
        target.ᜂ(result);
        target.Dispose();
        return result;
    }

    /// <summary>
    /// Starts from the table id for the type. It scans the directory and replaces that id with the
    /// id of the first entry whose name equals the prefix plus the storage name. The break keeps
    /// the first match, and with no match the table id is returned.
    /// </summary>
    Guid FindClassId(CompoundFile2 compoundFile, DocOleObject oleObject)
    {
        Guid guid = OleClassIds.ᜀ(oleObject.OleObjectType);
        foreach (DirectoryEntry entry in compoundFile.ᜍ().ᜁ())
        {
            if (entry.ᜀ() == BookmarkStart.b("", 6) + oleObject.OleStorageName)
            {
                guid = entry.ᜇ();
                break;
            }
        }
        return guid;
    }
    #endregion Image Serialization

    /// <summary>
    /// Repeats the same namespaced write sequence three times on the shared writer, taking each
    /// namespace from namespaceMap. Only the last write puts BackslashText in front of its value.
    /// </summary>
    void WriteAttributeEntries()
    {
        this.writer.ᜃ(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);

        this.writer.ᜂ(BookmarkStart.b("", 8));
        this.writer.ᜁ();
        this.writer.ᜃ(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);

        this.writer.ᜂ(BookmarkStart.b("", 8));
        this.writer.ᜁ();
        this.writer.ᜃ(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);

        writer.ᜂ(BackslashText + BookmarkStart.b("", 8));
        this.writer.ᜁ();
    }


    #region Image Utility Methods

    /// <summary>
    /// Every branch builds the result as a prefix, a number from NextRevision and a suffix. Each
    /// call therefore uses up one revision number, even when the type has no name or the name is
    /// not in the table.
    /// </summary>
    String ResolveTypeCode(OleObjectType oleType)
    {
        String fileName = null;

        String typeName = OleClassIds.ᜀ(oleType, false);
        if (typeName != null)
        {
            // The table is built on the first call and kept in the static KeywordTables, so later
            // calls and other instances reuse it. Its capacity of 14 matches the indexes 0 to 13.
            if (KeywordTables.TokenTable040 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(14);
                table.Add(BookmarkStart.b("", 18), 0);
                table.Add(BookmarkStart.b("", 18), 1);
                table.Add(BookmarkStart.b("", 18), 2);
                table.Add(BookmarkStart.b("", 18), 3);
                table.Add(BookmarkStart.b("", 18), 4);
                table.Add(BookmarkStart.b("", 18), 5);
                table.Add(BookmarkStart.b("", 18), 6);
                table.Add(BookmarkStart.b("", 18), 7);
                table.Add(BookmarkStart.b("", 18), 8);
                table.Add(BookmarkStart.b("", 18), 9);
                table.Add(BookmarkStart.b("", 18), 10);
                table.Add(BookmarkStart.b("", 18), 11);
                table.Add(BookmarkStart.b("", 18), 12);
                table.Add(BookmarkStart.b("", 18), 13);
                KeywordTables.TokenTable040 = table;
            }

            int index;
            // A name that is not in the table takes the else branch below instead of the switch.
            if (KeywordTables.TokenTable040.TryGetValue(typeName, out index))
            {
                switch (index)
                {
                    case 0:
                    case 1:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 2:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 3:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 4:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 5:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 6:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 7:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 8:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 9:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 10:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 11:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 12:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    case 13:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                    default:
                        fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
                        break;
                }
            }
            else
            {
                fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
            }
        }
        else
        {
            fileName = BookmarkStart.b("", 18) + NextRevision().ToString() + BookmarkStart.b("", 18);
        }
        return fileName;
    }

    /// <summary>
    /// Follows the same lookup pattern as ResolveTypeCode but with its own ten-entry table
    /// TokenTable041. No revision number is used. Every path assigns the label, so the result is
    /// never left null.
    /// </summary>
    String GetOleTypeLabel(OleObjectType oleType)
    {
        String label = null;

        String typeName = OleClassIds.ᜀ(oleType, false);
        if (typeName != null)
        {
            if (KeywordTables.TokenTable041 == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(10);
                table.Add(BookmarkStart.b("", 16), 0);
                table.Add(BookmarkStart.b("", 16), 1);
                table.Add(BookmarkStart.b("", 16), 2);
                table.Add(BookmarkStart.b("", 16), 3);
                table.Add(BookmarkStart.b("", 16), 4);
                table.Add(BookmarkStart.b("", 16), 5);
                table.Add(BookmarkStart.b("", 16), 6);
                table.Add(BookmarkStart.b("", 16), 7);
                table.Add(BookmarkStart.b("", 16), 8);
                table.Add(BookmarkStart.b("", 16), 9);
                KeywordTables.TokenTable041 = table;
            }

            int index;
            if (KeywordTables.TokenTable041.TryGetValue(typeName, out index))
            {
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
                        label = BookmarkStart.b("", 16);
                        break;
                    default:
                        label = BookmarkStart.b("", 16);
                        break;
                }
            }
            else
            {
                label = BookmarkStart.b("", 16);
            }
        }
        else
        {
            label = BookmarkStart.b("", 16);
        }

        return label;
    }

    /// <summary>
    /// Only inline pictures are measured here; floating pictures are formatted by
    /// FormatPictureAttributes.
    /// </summary>
    String GetPictureSize(DocPicture picture)
    {
        String result;

        if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            return FormatPictureAttributes(picture);
        }

        result = String.Empty;

        float size;
        // The scale is a percentage. For example, a width of 200 at WidthScale 50 gives 200 * 50 /
        // 100 = 100.
        size = picture.Width * picture.WidthScale / 100.0f;
        // float.ToString follows the current culture, so a comma decimal separator is replaced.
        // For example, "12,5" becomes "12.5".
        result = BookmarkStart.b("", 11) + size.ToString().Replace(",", ".") + BookmarkStart.b("", 11);
        result += BookmarkStart.b("", 11);
        size = picture.Height * picture.HeightScale / 100.0f;
        result = result + BookmarkStart.b("", 11) + size.ToString().Replace(",", ".") + BookmarkStart.b("", 11);
        return result;
    }

    #endregion Image Utility Methods

    /// <summary>
    /// Looks up a child of parent through XmlNodeHelper and reads one attribute from it. Its value
    /// goes to ResolveKeyword, and a missing attribute means nothing is resolved.
    /// </summary>
    void ProcessNodeAttribute(XmlNode parent)
    {
        XmlNode node = XmlNodeHelper.ᜀ(parent, BookmarkStart.b("", 14));
        if (parent != null)
        {
            XmlAttribute attribute = node.Attributes[BookmarkStart.b("", 14)];
            if (attribute != null)
            {
                ResolveKeyword(attribute.Value);
            }
        }
    }

    /// <summary>
    /// Scans the stream forward to the first element with the given local name and namespace. The
    /// LocalName check ends the method when no such element is found before the end.
    /// </summary>
    void ReadElementAttribute(Stream stream)
    {
        String value = null;

        XmlReader reader = XmlReaderFactory.ᜀ(stream);

        reader.ReadToFollowing(BookmarkStart.b("", 8), namespaceMap[BookmarkStart.b("", 8)]);
        if (reader.LocalName != BookmarkStart.b("", 8))
            return;

        // An element without an href attribute is skipped.
        value = reader.GetAttribute("href");
        if (value == null)
            return;

        // The whole element is consumed before its href value is resolved.
        reader.ReadOuterXml();

        ResolveKeyword(value);
    }
}
