using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Xml;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    #region methods
    /// <summary>
    /// Gets the data stream for this OLE object, either its native data or an extracted compound file.
    /// </summary>
    /// <param name="ole">OLE object</param>
    /// <returns>Returns the data stream of the OLE object</returns>
    System.IO.Stream ReadOleObjectData(DocOleObject ole)
    {
        switch (ole.OleObjectType)
        {
            case OleObjectType.Undefined:
                {
                    if (ole.OleStream == null)
                    {
                        return this.CreateEmbeddedStream(ole);
                    }
                    return ole.OleStream;
                }
            case OleObjectType.AdobeAcrobatDocument:
            case OleObjectType.BitmapImage:
            case OleObjectType.MediaClip:
            case OleObjectType.Equation:
            case OleObjectType.GraphChart:
            case OleObjectType.PowerPoint_97_2003_Slide:
                {
                    return this.CreateEmbeddedStream(ole);
                }
            case OleObjectType.VisioDrawing_2013:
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
                {
                    return new System.IO.MemoryStream(ole.NativeData);
                }
            default:
                {
                    return this.CreateEmbeddedStream(ole);
                }
        }
    }

    System.IO.Stream CreateEmbeddedStream(DocOleObject ole)
    {
        OleCompoundFile source;
        IReader storage;
        OleCompoundFile target;
        int count;
        int index;
        NamedStream targetStream, sourceStream;
        System.IO.MemoryStream result = null;

        if (ole.Container.Position == ole.Container.Length)
        {
            ole.Container.Position = 0;
        }

        source = new OleCompoundFile(ole.Container);
        storage = source.GetRootStorage().GetStorage(BookmarkStart.b("", 3) + ole.OleStorageName);

        if (ole.OleObjectType == OleObjectType.Undefined)
        {
            target = new OleCompoundFile();
            target.GetDirectory().GetEntries()[0].SetClassId(this.FindClassIdForObject(source, ole));
        }
        else
        {
            target = new OleCompoundFile(BookmarkStart.b("", 3) + ole.OleStorageName, true);

            // Set the class id of the root entry to the value of the OleObjectType.
            target.GetDirectory().GetEntries()[0].SetClassId(OleObjectMapper.GetOleObjectClassId(ole.OleObjectType));
        }

        index = 0;
        count = storage.Names().Length;

        while (index < count)
        {
            targetStream = target.GetRootStorage().CreateStream(storage.Names()[index]);
            sourceStream = storage.GetStream(storage.Names()[index]);
            sourceStream.CopyTo(targetStream);

            sourceStream.Close();
            sourceStream.Dispose();
            targetStream.Close();
            targetStream.Dispose();

            index++;
        }
        source.Dispose();

        result = new System.IO.MemoryStream();
        target.Save(result);
        target.Dispose();

        return result;
    }

    System.Guid FindClassIdForObject(OleCompoundFile file, DocOleObject ole)
    {
        System.Guid result;

        result = OleObjectMapper.GetOleObjectClassId(ole.OleObjectType);

        foreach (ChunkOptions entry in file.GetDirectory().GetEntries())
        {
            if (entry.GetName() != BookmarkStart.b("", 4) + ole.OleStorageName)
            {
                continue;
            }
            else
            {
                result = entry.GetClassId();
                break;
            }
        }

        return result;
    }

    /// <summary>
    /// Writes the property entries of the object.
    /// </summary>
    void WriteObjectProperties()
    {
        this.writer.WriteStartElement(BookmarkStart.b("", 13), this.tagNames[BookmarkStart.b("", 13)]);
        this.writer.WriteString(BookmarkStart.b("", 13));
        this.writer.WriteEndElement();
        this.writer.WriteStartElement(BookmarkStart.b("", 13), this.tagNames[BookmarkStart.b("", 13)]);
        this.writer.WriteString(BookmarkStart.b("", 13));
        this.writer.WriteEndElement();
        this.writer.WriteStartElement(BookmarkStart.b("", 13), this.tagNames[BookmarkStart.b("", 13)]);
        this.writer.WriteString(this.BackSlashString + BookmarkStart.b("", 13));
        this.writer.WriteEndElement();
    }

    string GetOleProgIdKey(OleObjectType oleObjectType)
    {
        String mimeString = null;
        String oleObjectMimeString = OleObjectMapper.GetOleObjectProgId(oleObjectType, false);
        int num = -1;

        if (oleObjectMimeString != null)
        {
            if (LookupTables.ProgIdKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(14);
                keys.Add(BookmarkStart.b("", 18), 0);
                keys.Add(BookmarkStart.b("", 18), 1);
                keys.Add(BookmarkStart.b("", 18), 2);
                keys.Add(BookmarkStart.b("", 18), 3);
                keys.Add(BookmarkStart.b("", 18), 4);
                keys.Add(BookmarkStart.b("", 18), 5);
                keys.Add(BookmarkStart.b("", 18), 6);
                keys.Add(BookmarkStart.b("", 18), 7);
                keys.Add(BookmarkStart.b("", 18), 8);
                keys.Add(BookmarkStart.b("", 18), 9);
                keys.Add(BookmarkStart.b("", 18), 10);
                keys.Add(BookmarkStart.b("", 18), 11);
                keys.Add(BookmarkStart.b("", 18), 12);
                keys.Add(BookmarkStart.b("", 18), 13);
                LookupTables.ProgIdKeys = keys;
            }
            if (!LookupTables.ProgIdKeys.TryGetValue(oleObjectMimeString, out num))
            {
                num = -1;
            }
        }

        switch (num)
        {
            case 0:
            case 1:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 2:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 3:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 4:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 5:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 6:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 7:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 8:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 9:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 10:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 11:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 12:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            case 13:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
            default:
                mimeString = BookmarkStart.b("", 18) + this.NextSequence().ToString() + BookmarkStart.b("", 18);
                break;
        }

        return mimeString;
    }

    string GetOleClassKey(OleObjectType oleObjectType)
    {
        String mimeString = null;
        String oleObjectMimeString = OleObjectMapper.GetOleObjectProgId(oleObjectType, false);
        int num = -1;

        if (oleObjectMimeString != null)
        {
            if (LookupTables.ClassKeys == null)
            {
                Dictionary<string, int> keys = new Dictionary<string, int>(10);
                keys.Add(BookmarkStart.b("", 17), 0);
                keys.Add(BookmarkStart.b("", 17), 1);
                keys.Add(BookmarkStart.b("", 17), 2);
                keys.Add(BookmarkStart.b("", 17), 3);
                keys.Add(BookmarkStart.b("", 17), 4);
                keys.Add(BookmarkStart.b("", 17), 5);
                keys.Add(BookmarkStart.b("", 17), 6);
                keys.Add(BookmarkStart.b("", 17), 7);
                keys.Add(BookmarkStart.b("", 17), 8);
                keys.Add(BookmarkStart.b("", 17), 9);
                LookupTables.ClassKeys = keys;
            }
            if (!LookupTables.ClassKeys.TryGetValue(oleObjectMimeString, out num))
            {
                num = -1;
            }
        }

        switch (num)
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
                mimeString = BookmarkStart.b("", 17);
                break;
            default:
                mimeString = BookmarkStart.b("", 17);
                break;
        }

        return mimeString;
    }

    /// <summary>
    /// Returns the size markup of an inline picture, otherwise its style.
    /// </summary>
    /// <param name="picture"><see cref="DocPicture"/></param>
    /// <returns>String</returns>
    string BuildPictureSizeTag(DocPicture picture)
    {
        String marker;
        float width;
        if (picture.TextWrappingStyle != TextWrappingStyle.Inline)
        {
            marker = GetPictureLayout(picture);
        }
        else
        {
            marker = String.Empty;
            width = picture.Width * picture.WidthScale / 100;
            marker = BookmarkStart.b("", 5) + width.ToString().Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);

            marker += BookmarkStart.b("", 5);

            width = picture.Height * picture.HeightScale / 100;
            marker += BookmarkStart.b("", 5) + width.ToString().Replace(BookmarkStart.b("", 5), BookmarkStart.b("", 5)) + BookmarkStart.b("", 5);
        }
        return marker;
    }

#if WELRITEC_DOCXPACKAGEWRITER28_READATTRIBUTE_UNNAMED // over a node finder no file declares (XmlChildFinder; 055 DocxWriter.6 names it XmlNodeLookup); called by no file
    void ReadAttributeValue(XmlNode node)
    {
        XmlNode child = XmlChildFinder.FindChild(node, BookmarkStart.b("", 9));
        if (node == null) return;
        XmlAttribute attr = child.Attributes[BookmarkStart.b("", 9)];
        if (attr == null) return;
        RegisterKeyword(attr.Value);
    }
#endif
    #endregion methods
}
