/*
 * Writes embedded and linked OLE objects as namespaced img elements through the shared xmlWriter,
 * and builds the binary streams that go with them. WriteOleObject either reuses the id already
 * recorded for an embedded storage name, or takes a new id and queues the object's stream under a
 * formatted name in the body map or in a per-header/footer map. GetOleObjectStream chooses the
 * bytes for that stream, and BuildOleStorageStream rebuilds a compound file when raw native data
 * is not used. The id and stream maps persist across calls, so the first embed of a storage name
 * fixes the id that later objects with that name share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using WelriTec.Interface;

internal partial class WordXmlWriter : IDisposable
{
    /// <summary>
    /// A_1 is written as the shapeId attribute; on both the reuse path and the full path the img
    /// element is closed before the method returns.
    /// </summary>
    private void WriteOleObject(DocOleObject A_0, string A_1)
    {
        string text = null;
        string key = null;
        IDocumentObject ownerBase;
        string str2;
        string str3;
        DictionaryEntry entry;
        this.xmlWriter.WriteStartElement("img", "http://www.w3.org/TR/REC-html40");
        string linkType = (A_0.LinkType == OleLinkType.Embed) ? "Embed" : "Link";
        this.xmlWriter.WriteAttributeString("linkType", linkType);
        this.xmlWriter.WriteAttributeString("objectType", A_0.ObjectType);
        this.xmlWriter.WriteAttributeString("shapeId", A_1);
        if (A_0.DisplayAsIcon)
        {
            this.xmlWriter.WriteAttributeString("drawAspect", "Icon");
        }
        else
        {
            this.xmlWriter.WriteAttributeString("drawAspect", "Content");
        }
        // The key stays null for objects in the body; for a header/footer it selects which nested
        // stream map receives the object.
        ownerBase = this.FindAncestorSection(A_0);
        if (ownerBase.DocumentObjectType == DocumentObjectType.HeaderFooter)
        {
            key = this.FindHeaderFooterKey(ownerBase as HeaderFooter);
        }
        // Reuse path, taken for an embed whose storage name already has an id and that is either
        // in the body or in a header/footer that already has a stream map. Only storageKey and
        // oleId are written, and no stream or entry is queued. For example, the first body embed
        // with storage name X gets a new id, and the second reuses it.
        if (((key == null) || this.GetHeaderFooterOleStreams().ContainsKey(key))
            && this.GetOleStorageIds().ContainsKey(A_0.OleStorageName)
            && (A_0.LinkType == OleLinkType.Embed))
        {
            text = this.GetOleStorageIds()[A_0.OleStorageName];
            this.xmlWriter.WriteAttributeString("storageKey", "_" + A_0.OleStorageName);
            this.xmlWriter.WriteAttributeString("oleId", "http://www.w3.org/TR/REC-html40", text);
            this.xmlWriter.WriteEndElement();
            return;
        }
        text = this.NextFormattedId();
        this.xmlWriter.WriteAttributeString("oleId", "http://www.w3.org/TR/REC-html40", text);
        // Only embeds record their id, so a linked object always gets a fresh one.
        if (!this.GetOleStorageIds().ContainsKey(A_0.OleStorageName) && (A_0.LinkType == OleLinkType.Embed))
        {
            this.GetOleStorageIds().Add(A_0.OleStorageName, text);
        }
        str3 = null;
        if (A_0.LinkType != OleLinkType.Embed)
        {
            this.xmlWriter.WriteAttributeString("oleType", "Link");
            this.WriteFallbackElements();
            str3 = A_0.LinkPath.Replace(@"file:///", @"file://");
            if (!string.IsNullOrEmpty(str3) && !str3.Contains("file://"))
            {
                str3 = "file://" + str3;
            }
        }
        else
        {
            this.xmlWriter.WriteAttributeString("storageKey", "_" + A_0.OleStorageName);
            str2 = this.FormatOleObject(A_0.OleObjectType);
            if (ownerBase.DocumentObjectType == DocumentObjectType.HeaderFooter)
            {
                if (this.GetHeaderFooterOleStreams().ContainsKey(key))
                {
                    // Dictionary.Add throws if this formatted name is already in the map, so the
                    // name from FormatOleObject must not repeat within one header/footer.
                    this.GetHeaderFooterOleStreams()[key].Add(str2, this.GetOleObjectStream(A_0));
                }
                else
                {
                    this.GetHeaderFooterOleStreams().Add(key, new Dictionary<string, Stream>());
                    this.GetHeaderFooterOleStreams()[key].Add(str2, this.GetOleObjectStream(A_0));
                }
            }
            else
            {
                this.GetOleStreams().Add(str2, this.GetOleObjectStream(A_0));
            }
            // For embeds the entry's location is the relative ole/ path of the queued stream,
            // while for links it is the file URL built above.
            str3 = "ole/" + str2;
        }
        string typeInfo = this.GetOleProgId(A_0.OleObjectType);
        // The entry pairs the ProgId with that location, and it is stored under the object's id.
        entry = new DictionaryEntry(typeInfo, str3);
        this.AddHeaderFooterEntry(A_0, text, entry);
        this.WriteTypeCode(A_0.ObjectType);
        this.xmlWriter.WriteEndElement();
    }


    private void WriteOlePicture(DocOleObject A_0)
    {
        DocPicture olePicture = A_0.OlePicture;

        string content = this.BuildOlePictureContent(olePicture, true, A_0);
        this.WritePictureAttributes(content, olePicture, true);
        // Records on the writer which kind of picture was emitted: metafiles set hasFootnotes, and
        // all other pictures set hasBitmapPicture.
        if (olePicture.IsMetaFile)
        {
            this.hasFootnotes = true;
        }
        else
        {
            this.hasBitmapPicture = true;
        }
    }


    private Stream GetOleObjectStream(DocOleObject A_0)
    {
        OleObjectType oleObjectType;
        switch ((oleObjectType = A_0.OleObjectType))
        {
            // For an undefined type, an existing StorageStream is returned as is, and a storage is
            // rebuilt only when none exists.
            case OleObjectType.Undefined:
                if (A_0.StorageStream != null)
                {
                    return A_0.StorageStream;
                }
                return this.BuildOleStorageStream(A_0);

            case OleObjectType.AdobeAcrobatDocument:
            case OleObjectType.BitmapImage:
            case OleObjectType.MediaClip:
            case OleObjectType.Equation:
            case OleObjectType.GraphChart:
            case OleObjectType.PowerPoint_97_2003_Slide:
                return this.BuildOleStorageStream(A_0);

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
                // These types use the raw NativeData bytes, wrapped in a new MemoryStream that
                // starts at position 0.
                return new MemoryStream(A_0.NativeData);

            default:
                if (oleObjectType == OleObjectType.VisioDrawing_2013)
                {
                    return new MemoryStream(A_0.NativeData);
                }
                return this.BuildOleStorageStream(A_0);
        }
    }

    private Stream BuildOleStorageStream(DocOleObject A_0)
    {
        CompoundFile2 container;
        CompoundStorage contReader;
        CompoundFile2 package;
        // A container already read to its end is rewound so the compound file parses from the
        // start. A stream stopped part-way is left where it is.
        if (A_0.Container.Length == A_0.Container.Position)
        {
            A_0.Container.Position = 0L;
        }
        container = new CompoundFile2(A_0.Container);
        contReader = container.GetRootStorage().OpenStorage("Package" + A_0.OleStorageName);
        // For known types the root entry (directory entry 0) gets the mapper's class id. Undefined
        // types look up the id in the source container instead.
        if (A_0.OleObjectType != OleObjectType.Undefined)
        {
            package = new CompoundFile2("Package" + A_0.OleStorageName, true);
            package.GetDirectory().GetEntries()[0].SetClassId(OleClassIdMapper.GetClassId(A_0.OleObjectType));
        }
        else
        {
            package = new CompoundFile2();
            package.GetDirectory().GetEntries()[0].SetClassId(this.FindOleClassId(container, A_0));
        }
        int num = 0;
        int count = contReader.GetStreamNames().Length;
        // Each stream of the opened sub-storage is copied by name into the new root with one
        // full-length read and write, and both streams are closed on each pass.
        while (num < count)
        {
            CompoundStream stream = package.GetRootStorage().CreateStream(contReader.GetStreamNames()[num]);
            CompoundStream stream2 = contReader.OpenStream(contReader.GetStreamNames()[num]);
            byte[] buffer = new byte[stream2.Length];
            stream2.Read(buffer, 0, buffer.Length);
            stream.Write(buffer, 0, buffer.Length);
            stream2.Close();
            stream2.Dispose();
            stream.Close();
            stream.Dispose();
            num++;
        }
        container.Dispose();
        // The rebuilt package is saved to memory and both compound files are disposed, so the
        // returned stream is the caller's to manage.
        MemoryStream stream3 = new MemoryStream();
        package.Save(stream3);
        package.Dispose();
        return stream3;
    }
    /// <summary>
    /// Starts from the mapper's class id and replaces it with the class id of the first directory
    /// entry named with an underscore before the storage name.
    /// </summary>
    private Guid FindOleClassId(CompoundFile2 A_0, DocOleObject A_1)
    {
        Guid classInfo = OleClassIdMapper.GetClassId(A_1.OleObjectType);
        foreach (CompoundEntry be in A_0.GetDirectory().GetEntries())
        {
            if (be.GetName() == ("_" + A_1.OleStorageName))
            {
                classInfo = be.GetClassId();
                break;
            }
        }
        return classInfo;
    }
    /// <summary>
    /// Writes three child elements inside the current img element. FallbackPath is the Separator
    /// repeated twice and then Fallback.
    /// </summary>
    private void WriteFallbackElements()
    {
        this.xmlWriter.WriteStartElement("FixedWidthHiden", "http://www.w3.org/TR/REC-html40");
        this.xmlWriter.WriteString("0");
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement("FallbackType", "http://www.w3.org/TR/REC-html40");
        this.xmlWriter.WriteString("0");
        this.xmlWriter.WriteEndElement();
        this.xmlWriter.WriteStartElement("FallbackPath", "http://www.w3.org/TR/REC-html40");
        this.xmlWriter.WriteString(this.Separator + this.Separator + "Fallback");
        this.xmlWriter.WriteEndElement();
    }
}
