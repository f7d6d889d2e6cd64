/*
 * Reads, writes and clones the bodies of Escher drawing records. Picture bytes are held in the
 * owning document's image store rather than inside the record. Container records keep an ordered
 * list of child records and walk it depth-first to number shapes, link text boxes, find or remove
 * a shape and locate a record's parent. Some of these walks carry counters by reference, so
 * numbering continues across nested containers in document order. The drawing-group container
 * finds its parts by the exact runtime type of a direct child.
 */
using System;
using System.IO;
using WelriTec.Core.Escher;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using EscherShapeType = WelriTec.Core.DataStreamParser.Escher.EscherShapeType;

#region IMPLEMENTATION
/// <summary>
/// Picture record whose body is an optional GUID pair, seven Int32 fields, a data length, a
/// compression byte, a filter byte and the picture bytes.
/// </summary>
internal class BlipShape : EscherBlipRecord
{
    /// <summary>
    /// Written back exactly as read; the image constructor fills it from the image's byte length.
    /// </summary>
    private int uncompressedSize;
    /// <summary>
    /// The image constructor leaves left and top at 0 and sets right and bottom to the pixel width
    /// and height.
    /// </summary>
    private int boundsLeft;
    private int boundsTop;
    private int boundsRight;
    private int boundsBottom;
    /// <summary>
    /// Set by the image constructor as pixels × 12700 × 72 / 96, so a 96-pixel width gives 914400.
    /// </summary>
    private int sizeX;
    private int sizeY;
    /// <summary>
    /// The image constructor sets this to 254; otherwise it keeps the byte that ReadContent found.
    /// </summary>
    private byte filter;
    private ImageData blipImage;

    internal override WelriTec.Fields.Shape.PresetTexture GetPresetTexture() { return WelriTec.Fields.Shape.PresetTexture.Custom; }

    internal CompressionMethod Compression() { return CompressionMethod.msocompressionDeflate; }

    internal override byte[] GetPictureData()
    {
        // With no image attached, callers get null instead of an empty array.
        if (this.blipImage == null)
            return null;
        return this.blipImage.LoadBytes();
    }

    internal override void SetPictureData(byte[] data)
    {
        // false is the same argument ReadContent passes for a record that is not marked as
        // deflate.
        this.blipImage = this.ownerDocument.Images.FindOrAdd(data, false);
        if (this.blipImage != null)
        {
            ImageData image = this.blipImage;
            // Lowers the revision of the returned image by one; this is skipped when FindOrAdd
            // returns null.
            image.SetRevision(image.GetRevision() - 1);
        }
    }

    internal override ImageData GetBlipRecord() { return this.blipImage; }

    internal override void SetBlipRecord(ImageData image) { this.blipImage = image; }

    protected override void WriteContent(Stream stream)
    {
        byte[] tmp = null;
        // The primary GUID is always written; the secondary one only when ValidateHeader returns
        // true.
        Guid guid = this.GetPrimaryGuid();
        tmp = guid.ToByteArray();
        stream.Write(tmp, 0, tmp.Length);

        if (this.ValidateHeader())
        {
            tmp = this.GetSecondaryGuid().ToByteArray();
            stream.Write(tmp, 0, tmp.Length);
        }

        // This field order must match the reads in ReadContent, or a round trip will shift every
        // later field.
        BinaryIoHelper.WriteInt32(stream, this.uncompressedSize);
        BinaryIoHelper.WriteInt32(stream, this.boundsLeft);
        BinaryIoHelper.WriteInt32(stream, this.boundsTop);
        BinaryIoHelper.WriteInt32(stream, this.boundsRight);
        BinaryIoHelper.WriteInt32(stream, this.boundsBottom);
        BinaryIoHelper.WriteInt32(stream, this.sizeX);
        BinaryIoHelper.WriteInt32(stream, this.sizeY);
        // The stored length is taken from the current image bytes, not from any size read earlier.
        BinaryIoHelper.WriteInt32(stream, this.GetBlipRecord().imageBytes.Length);
        // The compression byte is always written as zero, the deflate value Compression() reports,
        // whatever ReadContent found: a record read as uncompressed (0xFE) is written back marked
        // as deflate.
        stream.WriteByte((byte)0);
        stream.WriteByte(this.filter);
        stream.Write(this.GetBlipRecord().imageBytes, 0, this.GetBlipRecord().imageBytes.Length);
    }

    protected override void ReadContent(Stream stream)
    {
        // Saved so the stream can be placed at the record's end once the body is parsed.
        int startPosition = (int)stream.Position;
        this.ReadGuids(stream);
        this.uncompressedSize = BinaryIoHelper.ReadInt32(stream);
        this.boundsLeft = BinaryIoHelper.ReadInt32(stream);
        this.boundsTop = BinaryIoHelper.ReadInt32(stream);
        this.boundsRight = BinaryIoHelper.ReadInt32(stream);
        this.boundsBottom = BinaryIoHelper.ReadInt32(stream);
        this.sizeX = BinaryIoHelper.ReadInt32(stream);
        this.sizeY = BinaryIoHelper.ReadInt32(stream);
        int savedSize = BinaryIoHelper.ReadInt32(stream);
        // Only the deflate value (0) is treated as compressed; every other byte value, including unknown
        // ones, is passed to the image store as uncompressed.
        CompressionMethod compression = (CompressionMethod)stream.ReadByte();
        this.filter = (byte)stream.ReadByte();
        // Rejects a negative length, or one running past the stream, before the buffer is
        // allocated.
        if (savedSize < 0 || savedSize > stream.Length - stream.Position)
            throw new InvalidDataException("Blip data size exceeds the available stream data.");
        var data = new byte[savedSize];
        stream.Read(data, 0, savedSize);

        // Only a deflate mark passes true, so the image store receives the bytes flagged as
        // compressed.
        if (compression != CompressionMethod.msocompressionDeflate)
            this.blipImage = this.ownerDocument.Images.FindOrAdd(data, false);
        else
            this.blipImage = this.ownerDocument.Images.FindOrAdd(data, true);

        // Moves to start plus header length whatever the body used. For example, a start of 40 and
        // a length of 100 leave the stream at 140, which skips any trailing bytes.
        stream.Position = (long)(startPosition + this.GetHeader().Length);
    }

    internal override EscherRecordBase2 CloneRecord()
    {
        // MemberwiseClone copies the numeric fields and the filter byte; the image is then cloned
        // so the copy gets its own ImageData.
        var clone = (BlipShape)this.MemberwiseClone();

        if (this.blipImage != null)
        {
            clone.blipImage = this.blipImage.Clone();
        }

        // The header and both GUIDs are rebuilt so the clone does not share them with the source.
        clone.SetHeader(this.GetHeader().Clone());

        var primaryGuid = this.GetPrimaryGuid();
        clone.SetPrimaryGuid(new Guid(primaryGuid.ToByteArray()));

        var secondaryGuid = this.GetSecondaryGuid();
        clone.SetSecondaryGuid(new Guid(secondaryGuid.ToByteArray()));

        // The clone stays tied to the same owner document, so its image lookups use the same
        // store.
        clone.ownerDocument = this.ownerDocument;

        return clone;
    }

    internal override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// With a null image only the base constructor runs, and the header and fields keep their
    /// defaults.
    /// </summary>
    internal BlipShape(ImageData image, WelriTec.Document document)
        : base(document)
    {
        if (image != null)
        {
            this.GetHeader().Type = MSOFBT.msofbtBlipEMF;
            this.GetHeader().Instance = 980;
            this.SetPrimaryGuid(System.Guid.NewGuid());
            // The secondary GUID is set equal to the primary one.
            this.SetSecondaryGuid(this.GetPrimaryGuid());
            this.blipImage = image;
            this.uncompressedSize = this.blipImage.GetByteLength();
            this.filter = 254;
            this.boundsRight = image.GetSize().Width;
            this.boundsBottom = image.GetSize().Height;
            this.sizeX = image.GetSize().Width * 12700 * 72 / 96;
            this.sizeY = image.GetSize().Height * 12700 * 72 / 96;
        }
    }

    internal BlipShape(WelriTec.Document document)
        : base(document) { }

}
/// <summary>
/// Escher container record holding an ordered collection of child records, which may include
/// further containers.
/// </summary>
internal class GroupShape2 : EscherRecordBase2
{
    private EscherRecordCollection children;

    /// <summary>
    /// Gets the children records of this EscherRecord.
    /// </summary>
    internal EscherRecordCollection Children() { return children; }

    internal GroupShape2(WelriTec.Document document)
        : base(document)
    {
        children = new EscherRecordCollection(document);
    }


    internal GroupShape2(MSOFBT recordType, WelriTec.Document document)
        : base(document)
    {
        children = new EscherRecordCollection(document);
        GetHeader().IsContainer = true;
        GetHeader().Type = recordType;
    }

    /// <summary>
    /// Depth-first search that removes the first PictureShape3 whose ShapeAtom instance equals
    /// shapeId, and returns whether one was removed. After a nested group reports success, the next
    /// iteration stops the loop; the loop also breaks right after a removal, so the collection is
    /// not walked further once it has changed.
    /// </summary>
    internal static bool FindAndRemove(GroupShape2 container, int shapeId)
    {
        bool found = false;
        EscherRecordBase2 item = null;
        int index = 0;
        for (int count = container.Children().Count; index < count; ++index)
        {
            item = container.Children()[index] as EscherRecordBase2;
            if (!found)
            {
                if (item is PictureShape3)
                {
                    if ((item as PictureShape3).ShapeAtom.Instance() == shapeId)
                    {
                        container.Children().Remove(item);
                        found = true;
                        break;
                    }
                    else
                        continue;
                }
                if (item is GroupShape2)
                {
                    found = FindAndRemove(item as GroupShape2, shapeId);
                    continue;
                }
            }
            else
                break;
        }
        return found;
    }

    /// <summary>
    /// The counters are passed by reference, so a nested group continues the numbering where its
    /// parent left off. Picture frames take pictureId, other shapes take shapeId, and text boxes
    /// are filled in the same order.
    /// </summary>
    internal void AssignShapeIds(WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textIndex, ref int textBoxIndex)
    {
        EscherRecordBase2 item = null;
        int index = 0;
        for (int count = Children().Count; index < count; ++index)
        {
            item = Children()[index] as EscherRecordBase2;
            if (item is EscherShapeProperties)
                this.AssignShapeId(item as EscherShapeProperties, textBoxes, ref shapeId, ref pictureId, ref textBoxIndex);
            else if (item is GroupShape2)
                (item as GroupShape2).AssignShapeIds(textBoxes, ref shapeId, ref pictureId, ref textIndex, ref textBoxIndex);
            else if (item is EscherOptRecord)
                UpdateTextboxIds(item as EscherOptRecord, ref textIndex);
            else if (item is TextboxData)
                (item as TextboxData).TextIndex(textIndex);
        }
    }

    /// <summary>
    /// Returns the Instance of the first shape-properties record found depth-first, not a count.
    /// For example, a nested group holding instance 1025 ahead of a direct shape with 2048 gives
    /// 1025. A result of 0 from a subgroup lets the search continue.
    /// </summary>
    internal int CountShapes()
    {
        int result = 0;
        EscherRecordBase2 item = null;
        int index = 0;
        for (int count = Children().Count; index < count; ++index)
        {
            item = Children()[index] as EscherRecordBase2;
            if (item is EscherShapeProperties)
            {
                result = (item as EscherShapeProperties).Instance();
                break;
            }
            if (item is GroupShape2)
                result = (item as GroupShape2).CountShapes();
            if (result == 0)
                continue;
            else
                break;
        }
        return result;
    }

    /// <summary>
    /// Writes shapeId into the first shape-properties record found depth-first and reports whether
    /// one existed.
    /// </summary>
    internal bool TrySetShapeId(int shapeId)
    {
        bool found = false;
        EscherRecordBase2 item = null;
        int index = 0;
        for (int count = Children().Count; index < count; ++index)
        {
            item = Children()[index] as EscherRecordBase2;
            if (found)
                break;
            if (item is GroupShape2)
            {
                found = (item as GroupShape2).TrySetShapeId(shapeId);
                continue;
            }
            if (!(item is EscherShapeProperties))
                continue;
            else
            {
                (item as EscherShapeProperties).Instance(shapeId);
                found = true;
                break;
            }
        }
        return found;
    }

    /// <summary>
    /// Checks direct children only and returns the first whose header type matches, or null when
    /// none does.
    /// </summary>
    internal EscherRecordBase2 FindByRecordType(MSOFBT recordType)
    {
        int index = 0;
        int count = children.Count;
        while (true)
        {
            if (index < count)
            {
                var record = children[index] as EscherRecordBase2;
                if (record.GetHeader().Type == recordType)
                    return record;
                else
                    index++;
            }
            else
                break;
        }
        return null;
    }

    /// <summary>
    /// Needs the exact runtime type, so a child of a derived class does not match.
    /// </summary>
    internal EscherRecordBase2 FindByType(Type recordType)
    {
        int index = 0;
        for (int count = children.Count; index < count; ++index)
        {
            var record = children[index] as EscherRecordBase2;
            if (record.GetType() == recordType)
                return record;
        }
        return null;
    }

    /// <summary>
    /// Returns this when child is a direct child; otherwise it asks each subgroup in turn, and
    /// returns null when child is not in this tree.
    /// </summary>
    internal GroupShape2 FindParent(GroupShape2 child)
    {
        GroupShape2 result = null;
        int index = 0;
        for (int count = children.Count; index < count; ++index)
        {
            var record = children[index] as GroupShape2;
            if (record == child)
            {
                return this;
            }

            if (record != null)
            {
                var spLimit = record.FindParent(child);

                if (spLimit != null)
                {
                    result = spLimit;
                    break;
                }
            }
        }
        return (result);
    }

    protected override void ReadContent(Stream stream)
    {
        // The header length bounds how many bytes the children may consume.
        this.children.abxk(stream, this.GetHeader().Length);
    }

    protected override void WriteContent(Stream stream)
    {
        this.children.abxk(stream);
    }

    /// <summary>
    /// A fresh record is made from the header, and each child is added through its own CloneRecord,
    /// so whole subtrees are copied.
    /// </summary>
    internal override EscherRecordBase2 CloneRecord()
    {
        EscherRecordBase2 clone = this.GetHeader().hef();
        foreach (EscherRecordBase2 escherRecord in Children())
        {
            EscherRecordBase2 childRecord = escherRecord.GetHeader().hef();
            childRecord.SetHeader(escherRecord.GetHeader().Clone());
            (clone as GroupShape2).Children().Add(escherRecord.CloneRecord());
        }
        clone.ownerDocument = this.ownerDocument;
        return (clone);
    }

    internal virtual void InitializeFor(WelriTec.Document document) { }

    /// <summary>
    /// Recursively calls ResetShapeFlags on each PictureShape3 whose ShapeAtom has Flag4 set.
    /// </summary>
    internal void RefreshShapes()
    {
        EscherRecordBase2 item = null;
        int index = 0;
        for (int count = Children().Count; index < count; ++index)
        {
            item = Children()[index] as EscherRecordBase2;
            if (item is PictureShape3)
            {
                if ((item as PictureShape3).ShapeAtom.Flag4())
                {
                    PictureShape3 local = item as PictureShape3;
                    local.ResetShapeFlags();
                    continue;
                }
                else
                    continue;
            }
            if (item is GroupShape2)
            {
                (item as GroupShape2).RefreshShapes();
                continue;
            }
        }
    }

    /// <summary>
    /// Property 128 always advances textIndex by 65536 before it is stored. Property 267 on a host
    /// control uses the same value, advancing only when 128 did not. So with textIndex 0, both get
    /// 65536 if both exist; with only 267, it still gets 65536. Property 138 is removed.
    /// </summary>
    private void UpdateTextboxIds(EscherOptRecord properties, ref int textIndex)
    {
        int startIndex = textIndex;

        FlaggedRecord propertyValue = null;
        if (properties.GetProperties().ContainsKey(128))
        {
            propertyValue = properties.GetProperties()[128] as FlaggedRecord;
            textIndex = textIndex + 65536;
            propertyValue.FlagValue((uint)textIndex);
        }

        if (properties.GetProperties().ContainsKey(267)
            && (this as PictureShape3).ShapeAtom.ShapeType() == EscherShapeType.msosptHostControl)
        {
            propertyValue = properties.GetProperties()[267] as FlaggedRecord;
            if (startIndex == textIndex)
                textIndex = textIndex + 65536;
            propertyValue.FlagValue((uint)textIndex);
        }

        if (properties.GetProperties().ContainsKey(138))
        {
            propertyValue = properties.GetProperties()[138] as FlaggedRecord;
            properties.GetProperties().Remove(138);
        }
    }

    private void AssignShapeId(EscherShapeProperties shape, WelriTec.Collections.TextBoxItemCollection textBoxes, ref int shapeId, ref int pictureId, ref int textBoxIndex)
    {
        // Picture frames use their own counter and skip the text box linking below.
        if (shape.ShapeType() == EscherShapeType.msosptPictureFrame)
        {
            shape.Instance(pictureId);
            pictureId += 1;
            return;
        }

        shape.Instance(shapeId);
        shapeId += 1;

        PictureShape3 pictureShape = this as PictureShape3;
        // A text box is linked only when the group is a PictureShape3 with a property record
        // holding a value, or a host control. The next text box in the list then takes this
        // shape's id.
        if (textBoxes != null && pictureShape != null && pictureShape.PropertyRecord != null
            && (pictureShape.PropertyRecord.GetPropertyOrNull() != null
                || pictureShape.ShapeAtom.ShapeType() == EscherShapeType.msosptHostControl)
            && textBoxes.Count > 0)
        {
            (textBoxes[textBoxIndex] as WelriTec.Fields.TextBox).Spid = shape.Instance();
            textBoxIndex += 1;
        }
    }

    /// <summary>
    /// Initializes each child by its kind. A group with no children has its collection set to null,
    /// so Children() then returns null.
    /// </summary>
    internal override void Initialize()
    {
        if (this.children != null && this.children.Count != 0)
        {
            object escherRecord = null;
            int index = 0;
            for (int count = this.children.Count; index < count; ++index)
            {
                escherRecord = this.children[index];
                if (escherRecord is GroupShape2)
                    (escherRecord as GroupShape2).Initialize();
                else if (escherRecord is EscherRecordBase2)
                    (escherRecord as EscherRecordBase2).Initialize();
                else if (escherRecord is RecordBase3)
                    (escherRecord as RecordBase3).Initialize();
            }
        }
        else
            this.children = null;
    }

}
/// <summary>
/// Container typed as msofbtDggContainer.
/// </summary>
internal class DrawingGroupContainer2 : GroupShape2
{

    /// <summary>
    /// The first direct child whose exact type is DefaultBlipRecord, or null when there is none.
    /// </summary>
    internal DefaultBlipRecord DrawingGroup() { return this.FindByType(typeof(DefaultBlipRecord)) as DefaultBlipRecord; }

    internal BlipStoreRecord BlipStore() { return this.FindByType(typeof(BlipStoreRecord)) as BlipStoreRecord; }

    #region CONSTRUCTORS
    internal DrawingGroupContainer2(WelriTec.Document document)
        : base(MSOFBT.msofbtDggContainer, document) { }

    #endregion

}
#endregion
