/*
 * Converts one page element that carries image bytes into drawing records: a visible report item
 * goes to the visitor, then BuildDrawing fills the loader's object cache. BuildDrawing writes a
 * shape header with the element's bounds, stores the bytes as a blip through AddBlip, and creates
 * the shared directory, drawing container, tags and group shape when they are first needed. It
 * then appends one picture shape that refers to the blip by its 1-based index. The cache state
 * lasts across calls, so the first page creates the shared records and later pages only update
 * counters and append entries, while shapeId numbers the shapes across pages.
 */
using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;
using LanvoDex.General.Paper.Word.ToFlowDoucment;

internal class DocumentConverter
{
    /// <summary>
    /// Next shape number. Each ConvertPage call advances it by 4 in total (1 before building, 3
    /// after), so from the start value of 2 the first page builds with 3 and the second with 7.
    /// </summary>
    private int shapeId = 2;

    private void AddDrawingItem(DocumentVisitor visitor)
    {
        // The label comes from PdfNamedAction.b called with an empty string and 18, and the item
        // is marked visible before it is handed to the visitor.
        ReportItem shapeGroup = new ReportItem();
        shapeGroup.Label = PdfNamedAction.b(string.Empty, 18);
        shapeGroup.Visible = true;
        visitor.AddItem(shapeGroup);
    }

    public void ConvertPage(OrderedElement element, RecognitionMode mode, DocumentVisitor visitor)
    {
        // The increment happens before building, so the picture shape gets the new number and the
        // group shape created on the first page gets the number one below it.
        shapeId++;
        this.AddDrawingItem(visitor);
        this.BuildDrawing(element, visitor.Source);
        shapeId += 3;
    }

    /// <summary>
    /// Classifies the image bytes, records them as a blip entry in writer.blipEntries and links
    /// that entry into the chain held under writer.pairRecord.First.Writer, then returns the blip's
    /// 1-based position in the chain. The first blip becomes the head as child 0 and returns 1, and
    /// each later blip is appended after the last ClientRecord link. writer.pairRecord must already
    /// exist, because it is read without a null check.
    /// </summary>
    private static int AddBlip(byte[] data, BlipStoreWriter writer)
    {
        // Anything not recognised as JPEG or PNG, including data of two bytes or fewer, stays
        // MsoblipError.
        Msobliptype ot = Msobliptype.MsoblipError;
        if (data.Length > 2)
        {
            // JPEG is detected from the first two bytes alone, while the PNG branch needs more
            // than 8 bytes so it can test its eight-byte signature.
            if (data[0] == 255 && data[1] == 216)
            {
                ot = Msobliptype.MsoblipJpeg;
            }
            else if (data.Length > 8 && data[0] == 137 && data[1] == 80 && data[2] == 78 && data[3] == 71
                     && data[4] == 13 && data[5] == 10 && data[6] == 26 && data[7] == 10)
            {
                ot = Msobliptype.MsoblipPng;
            }
        }

        // Payload holds the raw bytes and Left their byte count, and ClientRecord starts null
        // because this entry becomes the chain's new tail.
        ShapeRecord metaBlip = new ShapeRecord();
        metaBlip.ShapeType = ot;
        metaBlip.SecondaryShapeType = ot;
        metaBlip.Top = 1L;
        metaBlip.ClientRecord = null;
        metaBlip.Payload = data;
        metaBlip.Identifier = new byte[16];
        metaBlip.Left = (long) data.Length;
        metaBlip.OptionFlags = 255;
        writer.blipEntries.Add(metaBlip);

        // With no chain yet, this blip becomes its head as the first child of a new TableWriter,
        // which makes it index 1.
        if (writer.pairRecord.First.Writer == null)
        {
            writer.pairRecord.First.Writer = new TableWriter();
            ValueReader2 cbp = new ValueReader2();
            cbp.Value = metaBlip;
            writer.pairRecord.First.Writer.Children.Add(cbp);
            return 1;
        }

        // Walks from the head along the ClientRecord links to the tail, counting as it goes. id
        // starts at 2 because the head is 1: with only the head present the loop does not run and
        // the new blip gets 2, and with the head plus one link it gets 3.
        ValueReader2 cbp2 = (ValueReader2) writer.pairRecord.First.Writer.Children[0];
        int id = 2;
        ShapeRecord metaBlip2 = (ShapeRecord) cbp2.Value;
        while (metaBlip2.ClientRecord != null)
        {
            cbp2 = metaBlip2.ClientRecord;
            id++;
            metaBlip2 = (ShapeRecord) cbp2.Value;
        }

        ValueReader2 link = new ValueReader2();
        link.Value = metaBlip;
        // Linking after the former tail keeps the chain in insertion order, which is the order the
        // returned index counts.
        metaBlip2.ClientRecord = link;
        return id;
    }

    /// <summary>
    /// Records the current object range and the element's bounding box in the object table. The
    /// first call creates the table and stores CurrentId - 1, while later calls overwrite the last
    /// primary entry with CurrentId - 1, and both then append CurrentId. For example, CurrentId 10
    /// on the first call gives [9, 10], and CurrentId 20 on the next call gives [9, 19, 20]. The
    /// header's Size carries the shape id passed in.
    /// </summary>
    private void AddShapeHeader(OrderedElement element, int id, TableLoader loader)
    {
        if (loader.ObjectCache.objectTable == null)
        {
            loader.ObjectCache.objectTable = new ObjectTable();
            loader.ObjectCache.objectTable.PrimaryList.Add(loader.SharedContext.CurrentId - 1L);
        }
        else
        {
            loader.ObjectCache.objectTable.PrimaryList[loader.ObjectCache.objectTable.PrimaryList.Count - 1]
                = loader.SharedContext.CurrentId - 1L;
        }

        loader.ObjectCache.objectTable.PrimaryList.Add(loader.SharedContext.CurrentId);

        PacketHeader shapePrimaryOptions = new PacketHeader();
        shapePrimaryOptions.Flags = 0;
        shapePrimaryOptions.Kind = 0;
        shapePrimaryOptions.IsVisible = true;
        shapePrimaryOptions.Mode = 3;
        if (shapePrimaryOptions.Mode == 3)
        {
            shapePrimaryOptions.IsHidden = false;
        }

        shapePrimaryOptions.Level = 0;
        shapePrimaryOptions.Size = id;
        // Coordinates are converted from points to rounded twips. Left and Top get the position,
        // while Width and Height get the right and bottom edges, that is, the position plus the
        // size.
        PacketHeader.Bounds2 bounds = shapePrimaryOptions.Payload;
        PointF pointF = element.Position2;
        int num = UnitConverter.PointsToTwipsRounded(pointF.Y);
        SizeF sizeF = element.Size2;
        bounds.Height = num + UnitConverter.PointsToTwipsRounded(sizeF.Height);
        PacketHeader.Bounds2 bounds2 = shapePrimaryOptions.Payload;
        PointF pointF2 = element.Position2;
        bounds2.Left = UnitConverter.PointsToTwipsRounded(pointF2.X);
        PacketHeader.Bounds2 bounds3 = shapePrimaryOptions.Payload;
        PointF pointF3 = element.Position2;
        int num2 = UnitConverter.PointsToTwipsRounded(pointF3.X);
        SizeF sizeF2 = element.Size2;
        bounds3.Width = num2 + UnitConverter.PointsToTwipsRounded(sizeF2.Width);
        PacketHeader.Bounds2 bounds4 = shapePrimaryOptions.Payload;
        PointF pointF4 = element.Position2;
        bounds4.Top = UnitConverter.PointsToTwipsRounded(pointF4.Y);
        // One header is added to SecondaryList on each call, alongside the primary entries added
        // above.
        loader.ObjectCache.objectTable.SecondaryList.Add(shapePrimaryOptions);
    }

    /// <summary>
    /// Builds the drawing records for one element in a fixed order: shape header, blip, shared
    /// directory, drawing container, then the group shape and one picture shape. Records that
    /// belong to the whole document are created only when they are null or empty, so the first call
    /// sets them up and later calls reuse them.
    /// </summary>
    private void BuildDrawing(OrderedElement element, TableLoader loader)
    {
        int metaSize;
        this.AddShapeHeader(element, shapeId, loader);
        // pairRecord must exist before AddBlip runs, because AddBlip dereferences it without
        // checking.
        if (loader.ObjectCache.pairRecord == null)
        {
            loader.ObjectCache.pairRecord = new PairRecord();
        }

        // metaSize is the blip's 1-based index in the chain, not a byte size. It feeds the
        // directory counter below and the picture shape's first field record.
        metaSize = AddBlip(element.Data2, loader.ObjectCache);
        // On the first call only, each counter is either bumped by one or given a fixed start when
        // it is zero, so ModifiedTicks 0 becomes 2 and AccessedTicks 0 becomes 3, and a four-entry
        // color list is created.
        if (loader.ObjectCache.pairRecord.First.Directory == null)
        {
            loader.ObjectCache.pairRecord.First.Directory = new TableDirectory2();
            TimestampRecord sectionIndex = loader.ObjectCache.pairRecord.First.Directory.SectionIndex;
            sectionIndex.CreatedTicks = sectionIndex.CreatedTicks + 1L;
            loader.ObjectCache.pairRecord.First.Directory.SectionIndex.ModifiedTicks
                = loader.ObjectCache.pairRecord.First.Directory.SectionIndex.ModifiedTicks == 0L
                      ? 2L
                      : loader.ObjectCache.pairRecord.First.Directory.SectionIndex.ModifiedTicks + 1L;
            loader.ObjectCache.pairRecord.First.Directory.SectionIndex.AccessedTicks
                = loader.ObjectCache.pairRecord.First.Directory.SectionIndex.AccessedTicks == 0L
                      ? 3L
                      : loader.ObjectCache.pairRecord.First.Directory.SectionIndex.AccessedTicks + 1L;
            loader.ObjectCache.pairRecord.First.Directory.SectionIndex.ChangedTicks = 2050L;
            loader.ObjectCache.pairRecord.First.Directory.Trailer.Start = 1L;
            loader.ObjectCache.pairRecord.First.Directory.Trailer.Length = 4L;
            loader.ObjectCache.pairRecord.First.Colors = new DocumentRecord();
            loader.ObjectCache.pairRecord.First.Colors.Entries.Add(new FlagsRecord2(255, 255, 0, false));
            loader.ObjectCache.pairRecord.First.Colors.Entries.Add(new FlagsRecord2(0, 0, 255, false));
            loader.ObjectCache.pairRecord.First.Colors.Entries.Add(new FlagsRecord2(128, 128, 128, false));
            loader.ObjectCache.pairRecord.First.Colors.Entries.Add(new FlagsRecord2(247, 0, 0, false));
        }
        else
        {
            // Later calls overwrite ChangedTicks with a different constant and set AccessedTicks
            // to one past the newest blip index, so it becomes 3 after the second blip.
            loader.ObjectCache.pairRecord.First.Directory.SectionIndex.ChangedTicks = 1026L;
            loader.ObjectCache.pairRecord.First.Directory.SectionIndex.AccessedTicks = metaSize + 1;
        }

        // The drawing container and its reference are created only when missing, so their values
        // carry over from page to page.
        if (loader.ObjectCache.pairRecord.Second.Drawing == null)
        {
            loader.ObjectCache.pairRecord.Second.Drawing = new SignedRecord();
        }

        if (loader.ObjectCache.pairRecord.Second.Drawing.Reference == null)
        {
            loader.ObjectCache.pairRecord.Second.Drawing.Reference = new ReferenceRecord();
        }

        ReferenceRecord shapeFOPT = loader.ObjectCache.pairRecord.Second.Drawing.Reference;
        // Offset grows by one on each call, while the other reference fields are reset to the same
        // values every time.
        shapeFOPT.Offset = shapeFOPT.Offset + 1L;
        loader.ObjectCache.pairRecord.Second.Drawing.Reference.Length = 1025L;
        loader.ObjectCache.pairRecord.Second.Drawing.Reference.Flags = 1;
        loader.ObjectCache.pairRecord.Second.Drawing.Reference.Header.Instance = 1;

        // The container-level tag list, with its style, form and field records, is built once, and
        // later calls leave it untouched.
        if (loader.ObjectCache.pairRecord.Second.Drawing.Tags == null)
        {
            loader.ObjectCache.pairRecord.Second.Drawing.Tags = new TaggedObjectList();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Links.IsBackground = true;
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Links.HasAnchor = true;
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Links.HasShapeType = true;
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Styles = new TableHeader();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Styles.HeaderData
                = TableHeader.CreateDefault().Copy();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Forms = new DataBlock2();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Forms.HeaderData
                = DataBlock2.CreateDataHeader().Copy();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields = new TextBlock2();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields.Size = new RecordCollection();
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields.Size.Records.Add(
                new SizedRecord(1048576L, 447, false, false));
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields.Size.Records.Add(
                new SizedRecord(0L, 459, false, false));
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields.Size.Records.Add(
                new SizedRecord(524288L, 511, false, false));
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields.Size.Records.Add(
                new SizedRecord(9L, 772, false, false));
            loader.ObjectCache.pairRecord.Second.Drawing.Tags.Fields.Size.Records.Add(
                new SizedRecord(65537L, 831, false, false));
        }

        if (loader.ObjectCache.pairRecord.Second.Drawing.Resources == null)
        {
            loader.ObjectCache.pairRecord.Second.Drawing.Resources = new ResourceRecord2();
        }

        // The group shape is added only while the resource list is empty, so it stays the first
        // child and is numbered shapeId - 1, one below the first page's picture shape.
        if (loader.ObjectCache.pairRecord.Second.Drawing.Resources.Children.Count == 0)
        {
            ObjectFactory groupEntry = new ObjectFactory();
            TaggedObjectList groupShape = new TaggedObjectList();
            groupShape.Annotations = new ConfigPacketFactory();
            groupShape.Links().Reset();
            groupShape.Links().IsPatriarch = true;
            groupShape.Links().IsGroup = true;
            groupShape.Links().ShapeId = shapeId - 1;
            groupEntry.Value = groupShape;
            loader.ObjectCache.pairRecord.Second.Drawing.Resources.Children.Add(groupEntry);
        }

        // One picture entry is appended on each call, after the group shape, carrying the current
        // shapeId and the fixed page and field records built below.
        ObjectFactory balipEntry = new ObjectFactory();
        TaggedObjectList metaBlip = new TaggedObjectList();
        metaBlip.Styles = new TableHeader();
        metaBlip.Styles().HeaderData = TableHeader.CreateDefault().Copy();
        metaBlip.Forms = new DataBlock2();
        metaBlip.Forms().HeaderData = DataBlock2.CreateDataHeader().Copy();
        metaBlip.Pages = new CompositeRecord();
        metaBlip.Pages().GetHeader().Offset = 0L;
        metaBlip.Pages().GetHeader().Index = 61730;
        metaBlip.Pages().GetHeader().Level = 7;
        metaBlip.Pages().GetHeader().Kind = 3;
        metaBlip.Pages().SetOffsets(new RecordCollection());
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(6291456L, 447, false, false));
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(0L, 911, false, false));
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(1L, 912, false, false));
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(0L, 913, false, false));
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(1L, 914, false, false));
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(0L, 938, false, false));
        metaBlip.Pages().GetOffsets().Records.Add(new SizedRecord(65536L, 1343, false, false));
        metaBlip.Links().Reset();
        metaBlip.Links().HasAnchor = true;
        metaBlip.Links().HasShapeType = true;
        metaBlip.Links().ShapeId = shapeId;
        metaBlip.Fields = new TextBlock2();
        metaBlip.Fields().Size = new RecordCollection();
        // The first field record carries metaSize with its flag set, which ties this shape to the
        // blip stored by AddBlip above.
        metaBlip.Fields().Size.Records.Add(new SizedRecord(metaSize, 260, true, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(0L, 267, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(393216L, 319, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(65536L, 386, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(65536L, 388, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(1048576L, 447, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(524288L, 511, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(0L, 769, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(0L, 904, false, false));
        metaBlip.Fields().Size.Records.Add(new SizedRecord(2228256L, 959, false, false));
        balipEntry.Value = metaBlip;
        loader.ObjectCache.pairRecord.Second.Drawing.Resources.Children.Add(balipEntry);
    }
}
