/*
 * Places one picture per page into a drawing structure held by a content container's context.
 * ProcessPage adds a default style and then calls WritePicture. WritePicture records the page
 * rectangle as an anchor, registers the image bytes as a blip and gets back its 1-based index,
 * builds the shared drawing and group records on first use, and appends a picture shape that
 * carries that index. The shape-id counter rises by 1 before each page and by 3 after it, so pages
 * get ids 3, 7, 11 and so on.
 */
using System;
using System.Drawing;
using LanvoDex.General.Paper.Word.Doc.Structures.ODRAW;

internal class DocumentWriter2
{
    /// <summary>
    /// Only ever incremented, so one instance numbers the shapes of every page it processes in
    /// sequence.
    /// </summary>
    private int nextShapeId = 2;

    /// <summary>
    /// Runs once per page, so the container gains one default style per processed page.
    /// </summary>
    private void ApplyDefaultStyle(ContentContainer OptionsSection)
    {
        AnnotationStyle style = new AnnotationStyle();
        style.SetValue(StyleNames.Default);
        style.SetValue(System.Drawing.Color.Black);
        style.SetValue(true);
        OptionsSection.AddStyle(style);
    }

    public void ProcessPage(PdfPage textWriter, LanvoDex.General.Paper.Word.ToFlowDoucment.RecognitionMode diagram, ContentContainer OptionsSection)
    {
        // The increment comes before WritePicture, so on the first page the picture shape gets id
        // 3 and the patriarch group gets 2. The trailing +3 then makes the next page's id 7.
        ++nextShapeId;
        this.ApplyDefaultStyle(OptionsSection);
        this.WritePicture(textWriter, OptionsSection.GetContext());
        nextShapeId += 3;
    }

    /// <summary>
    /// Detects the format from the leading bytes, appends the blip to Blips, and links it into the
    /// blip store, returning its 1-based position there. Null data throws at the Length check. Data
    /// of two bytes or fewer, or matching neither signature, keeps the error type but is still
    /// registered.
    /// </summary>
    private static int RegisterBlip(byte[] data, ImageContext config)
    {
        Msobliptype msoblipType = Msobliptype.MsoblipError;
        if (data.Length > 2)
        {
            // Only the two-byte JPEG start marker is compared. The PNG branch needs all eight
            // signature bytes and more than eight bytes in total.
            if (data[0] == 0xFF && data[1] == 0xD8)
            {
                msoblipType = Msobliptype.MsoblipJpeg;
            }
            else if (data.Length > 8 &&
                data[0] == 0x89 && data[1] == 0x50 && data[2] == 0x4E &&
                data[3] == 0x47 && data[4] == 0x0D && data[5] == 0x0A &&
                data[6] == 0x1A && data[7] == 0x0A)
            {
                msoblipType = Msobliptype.MsoblipPng;
            }
        }

        ShapeRecord blip = new ShapeRecord();
        blip.ShapeType = msoblipType;
        blip.ExtendedShapeType = msoblipType;
        blip.ShapeId = 1L;
        // A null Options marks the end of the store's chain, which the walk below uses to find
        // where to attach the next blip.
        blip.Options = null;
        blip.Data = data;
        blip.Payload = new byte[16];
        blip.Anchor = data.Length;
        blip.RecordCount = 255;

        config.Blips.Add(blip);

        if (config.Drawing.Primary.BlipStore == null)
        {
            // The next lines read BlipStore at once, so SetRecord must leave it set. The first
            // blip becomes the store's only top-level record and gets index 1.
            config.Drawing.Primary.SetRecord(new RecordSerializer());
            BlipRecord one = new BlipRecord();
            one.Child = blip;
            config.Drawing.Primary.BlipStore.Records.Add(one);
            return 1;
        }

        // Later blips are chained through each child's Options link, with counting starting at 2.
        // Example: with two blips stored, the first hop finds Options set and index becomes 3. The
        // second child's Options is null, so the new entry is attached there and 3 is returned.
        BlipRecord blipStoreEntry = (BlipRecord)config.Drawing.Primary.BlipStore.Records[0];
        int index = 2;
        while (true)
        {
            ShapeRecord fbse = (ShapeRecord)blipStoreEntry.Child;
            if (fbse.Options == null)
            {
                BlipRecord entry = new BlipRecord();
                entry.Child = blip;
                fbse.Options = entry;
                return index;
            }
            blipStoreEntry = fbse.Options;
            index++;
        }
    }

    /// <summary>
    /// Keeps the primary list ending in the current blip count and appends the page rectangle. The
    /// first call adds BlipCount - 1 and BlipCount. Later calls overwrite the last value with
    /// BlipCount - 1 and append BlipCount, so counts 5 then 6 give [4, 5] and then [4, 5, 6]. The
    /// width argument becomes the rectangle's shape id.
    /// </summary>
    private void AddAnchor(PdfPage textWriter, int width, DocumentContext2 dgsConfig)
    {
        if (dgsConfig.Images.Anchors == null)
        {
            dgsConfig.Images.Anchors = new ItemTable();
            dgsConfig.Images.Anchors.PrimaryItems.Add(dgsConfig.Summary.BlipCount - 1L);
        }
        else
        {
            dgsConfig.Images.Anchors.PrimaryItems[dgsConfig.Images.Anchors.PrimaryItems.Count - 1] = dgsConfig.Summary.BlipCount - 1L;
        }
        dgsConfig.Images.Anchors.PrimaryItems.Add(dgsConfig.Summary.BlipCount);

        LookupKey msRect = new LookupKey();
        msRect.Instance = 0;
        msRect.Version = 0;
        msRect.Visible = true;
        msRect.Kind = 3;
        if (msRect.Kind == 3)
        {
            msRect.Locked = false;
        }
        msRect.Flags = 0;
        msRect.ShapeId = width;
        // Origin and size are converted separately and then added, so Bottom and Right are sums of
        // converted values.
        msRect.Bounds.Bottom = UnitConverter.PointsToTwips(textWriter.Location.Y) + UnitConverter.PointsToTwips(textWriter.Size.Height);
        msRect.Bounds.Left = UnitConverter.PointsToTwips(textWriter.Location.X);
        msRect.Bounds.Right = UnitConverter.PointsToTwips(textWriter.Location.X) + UnitConverter.PointsToTwips(textWriter.Size.Width);
        msRect.Bounds.Top = UnitConverter.PointsToTwips(textWriter.Location.Y);

        dgsConfig.Images.Anchors.SecondaryItems.Add(msRect);
    }

    private void WritePicture(PdfPage textWriter, DocumentContext2 dgsConfig)
    {
        this.AddAnchor(textWriter, nextShapeId, dgsConfig);
        // Drawing must exist before RegisterBlip, which reads config.Drawing.Primary.
        if (dgsConfig.Images.Drawing == null)
        {
            dgsConfig.Images.Drawing = new ItemSearchRecord();
        }

        int blockId = RegisterBlip(textWriter.ImageData, dgsConfig.Images);

        // Only the first picture sets up page info and the four-entry colour table. ShapeCount
        // reads MaxShapeId before it is overwritten with 2050, so those lines cannot swap. If the
        // new record starts at zero, this gives DrawingId 1, DrawingCount 2 and ShapeCount 3.
        if (dgsConfig.Images.Drawing.Primary.PageInfo == null)
        {
            dgsConfig.Images.Drawing.Primary.SetRecord(new PageInfo2());
            RenderInfo2 drawingInfo = dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo;
            drawingInfo.DrawingId = drawingInfo.ShapeCount + 1L;
            dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.DrawingCount = dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.DrawingCount == 0L ? 2L : dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.DrawingCount + 1L;
            dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.ShapeCount = dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.MaxShapeId == 0L ? 3L : dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.MaxShapeId + 1L;
            dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.MaxShapeId = 2050L;
            dgsConfig.Images.Drawing.Primary.PageInfo.ClusterInfo.NumClusters = 1L;
            dgsConfig.Images.Drawing.Primary.PageInfo.ClusterInfo.DrawnShapesLast = 4L;
            dgsConfig.Images.Drawing.Primary.SetRecord(new ColorTable());
            dgsConfig.Images.Drawing.Primary.ColorTable.Colors.Add(new Entry((short)255, (short)255, (short)0, false));
            dgsConfig.Images.Drawing.Primary.ColorTable.Colors.Add(new Entry((short)0, (short)0, (short)255, false));
            dgsConfig.Images.Drawing.Primary.ColorTable.Colors.Add(new Entry((short)128, (short)128, (short)128, false));
            dgsConfig.Images.Drawing.Primary.ColorTable.Colors.Add(new Entry((short)0xF7, (short)0, (short)0, false));
        }
        else
        {
            // Later pictures overwrite these values rather than accumulating them. For example,
            // the second image (blockId 2) sets ShapeCount to 3.
            dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.MaxShapeId = 1026L;
            dgsConfig.Images.Drawing.Primary.PageInfo.DrawingInfo.ShapeCount = blockId + 1;
        }

        // The records are created only when missing, but the fields after them are rewritten on
        // every call. CurrentShapeId and ShapeCount stay at 1025 and 1 however many pictures
        // exist, and Length becomes Offset + 1 each time.
        if (dgsConfig.Images.Drawing.Secondary.Group == null)
        {
            dgsConfig.Images.Drawing.Secondary.Group = new CompositeRecord2();
        }
        if (dgsConfig.Images.Drawing.Secondary.Group.DrawingRecord == null)
        {
            dgsConfig.Images.Drawing.Secondary.Group.DrawingRecord = new TaggedRecord2();
        }
        TaggedRecord2 shapeGroup = dgsConfig.Images.Drawing.Secondary.Group.DrawingRecord;
        shapeGroup.Length = shapeGroup.Offset + 1L;
        dgsConfig.Images.Drawing.Secondary.Group.DrawingRecord.CurrentShapeId = 1025L;
        dgsConfig.Images.Drawing.Secondary.Group.DrawingRecord.ShapeCount = 1;
        dgsConfig.Images.Drawing.Secondary.Group.DrawingRecord.Body.Instance = 1;

        if (dgsConfig.Images.Drawing.Secondary.Group.GroupShape == null)
        {
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape = new ContainerRecord2();
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Objects.IsChild = true;
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Objects.HasAnchor = true;
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Objects.HasShapeType = true;
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.SetRecord(new PayloadRecord());
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Outline.Header = PayloadRecord.CreateDefault().Copy();
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.SetRecord(new ChecksumRecord());
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Catalog.Header = ChecksumRecord.CreateHeader().Copy();
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.SetRecord(new EffectList());
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Fonts.Properties = new ObjectListRecord();
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Fonts.Properties.Items.Add(new ContentNode(0x100000, 0x1BF, false, false));
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Fonts.Properties.Items.Add(new ContentNode(0, 459, false, false));
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Fonts.Properties.Items.Add(new ContentNode(0x80000, 0x1FF, false, false));
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Fonts.Properties.Items.Add(new ContentNode(9, 772, false, false));
            dgsConfig.Images.Drawing.Secondary.Group.GroupShape.Fonts.Properties.Items.Add(new ContentNode(0x10001, 831, false, false));
        }

        if (dgsConfig.Images.Drawing.Secondary.Group.ShapeList == null)
        {
            dgsConfig.Images.Drawing.Secondary.Group.ShapeList = new HeaderRecord3();
        }

        RecordReader2 spgrContainer;
        ContainerRecord2 escherContainer2;
        // When the list is empty, a group shape flagged as patriarch with id nextShapeId - 1 is
        // added first, ahead of the first picture shape.
        if (dgsConfig.Images.Drawing.Secondary.Group.ShapeList.Records.Count == 0)
        {
            spgrContainer = new RecordReader2();
            escherContainer2 = new ContainerRecord2();
            escherContainer2.SetRecord(new DefaultStyle());
            escherContainer2.Objects.ClearFlags();
            escherContainer2.Objects.IsGroup = true;
            escherContainer2.Objects.IsPatriarch = true;
            escherContainer2.Objects.ShapeId = nextShapeId - 1;
            spgrContainer.Child = escherContainer2;
            dgsConfig.Images.Drawing.Secondary.Group.ShapeList.Records.Add(spgrContainer);
        }

        // Each call appends one picture shape after any earlier ones.
        spgrContainer = new RecordReader2();
        escherContainer2 = new ContainerRecord2();
        escherContainer2.SetRecord(new PayloadRecord());
        escherContainer2.Outline.Header = PayloadRecord.CreateDefault().Copy();
        escherContainer2.SetRecord(new ChecksumRecord());
        escherContainer2.Catalog.Header = ChecksumRecord.CreateHeader().Copy();
        escherContainer2.SetRecord(new Destination());
        escherContainer2.Picture.Header.Length = 0L;
        escherContainer2.Picture.Header.Type = 61730;
        escherContainer2.Picture.Header.Instance = 7;
        escherContainer2.Picture.Header.Version = 3;
        escherContainer2.Picture.Properties = new ObjectListRecord();
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(0x600000, 447, false, false));
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(0, 911, false, false));
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(1, 912, false, false));
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(0, 913, false, false));
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(1, 914, false, false));
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(0, 938, false, false));
        escherContainer2.Picture.Properties.Items.Add(new ContentNode(0x10000, 0x53F, false, false));
        escherContainer2.Objects.ClearFlags();
        escherContainer2.Objects.HasAnchor = true;
        escherContainer2.Objects.HasShapeType = true;
        escherContainer2.Objects.ShapeId = nextShapeId;
        escherContainer2.SetRecord(new EffectList());
        escherContainer2.Fonts.Properties = new ObjectListRecord();
        // The first property carries blockId with its first flag set, tying this shape to the
        // image just registered. The remaining values are the same for every page.
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(blockId, 260, true, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0, 267, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(393216, 319, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0x10000, 0x182, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0x10000, 0x184, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0x100000, 0x1BF, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0x80000, 0x1FF, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0, 0x301, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(0, 0x388, false, false));
        escherContainer2.Fonts.Properties.Items.Add(new ContentNode(2228256, 0x3BF, false, false));
        spgrContainer.Child = escherContainer2;
        dgsConfig.Images.Drawing.Secondary.Group.ShapeList.Records.Add(spgrContainer);
    }
}
