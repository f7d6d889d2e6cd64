/// <summary>
/// Assigns shape ids and writes shapes through the owning RtfWriter, and builds the shape objects
/// used for picture and text watermarks. The visitor entry points return Continue so traversal goes
/// on, and WriteShape numbers a shape before sending it to WriteFloatingShape or WriteInlineShape.
/// WriteInlineShape picks a hyperlink, OLE, field-wrapped or plain data path, and most of these
/// paths end in WriteShapeData. Every id comes from the single counter behind NextShapeId, so ids
/// are unique within one instance. Textbox txids are derived from owner records that this class
/// registers with the writer.
/// </summary>
internal class WatermarkWriter
{
    private const string PictureWatermarkName = "WordPictureWatermark";

    private const string TextWatermarkName = "PowerPlusWaterMarkObject";

    private WelriTec.Formatting.CharacterFormat watermarkFormat;

    private readonly RtfWriter writer;

    /// <summary>
    /// Built once from writer.abwz() in the constructor; WriteShapeProperties adds each shape whose
    /// properties it writes.
    /// </summary>
    private readonly ShapeTable shapeTable;

    /// <summary>
    /// Starting value for the shared id counter; NextShapeId increments before returning, so the
    /// first id handed out is 1025.
    /// </summary>
    private int shapeId = 1024;

    internal WatermarkWriter(RtfWriter A_0)
    {
        writer = A_0;
        shapeTable = new ShapeTable(A_0.abwz());
    }

    internal ShapeTable Formatter
    {
        get { return shapeTable; }
    }

    internal WelriTec.Formatting.CharacterFormat WatermarkFormat
    {
        // Created on first use and then reused, so include-picture fields and OLE data runs share
        // one format object.
        get
        {
            if (watermarkFormat == null)
            {
                watermarkFormat = new WelriTec.Formatting.CharacterFormat(writer.abwz());
            }

            return watermarkFormat;
        }
    }

    internal VisitResult WriteGroupShape(WelriTec.Fields.ShapeGroup A_0)
    {
        WriteShape(A_0);
        return VisitResult.Continue;
    }

    /// <summary>
    /// Writes nothing and only lets the visitor go on.
    /// </summary>
    internal VisitResult SkipGroupShape(WelriTec.Fields.ShapeGroup A_0)
    {
        return VisitResult.Continue;
    }

    internal VisitResult WriteShapeObject(WelriTec.Fields.ShapeObject A_0)
    {
        // WriteShape sets A_0.Id first, and AssignTextboxIds reads that Id into the owner record,
        // so this order must stay.
        WriteShape((WelriTec.Fields.Shape.ShapeBase)A_0);
        if (A_0.HasChildElements || A_0.ShapeType == WelriTec.Documents.ShapeType.TextBox)
        {
            AssignTextboxIds(A_0);
        }

        return VisitResult.Continue;
    }

    internal VisitResult WriteShapeContainer(WelriTec.Fields.ShapeObject A_0)
    {
        // Uses the same condition as WriteShapeObject, so only shapes that got txids there are
        // followed by an empty paragraph.
        if (A_0.HasChildElements || A_0.ShapeType == WelriTec.Documents.ShapeType.TextBox)
        {
            WriteEmptyParagraph(A_0);
        }

        return VisitResult.Continue;
    }

    internal WelriTec.Fields.ShapeObject CreatePictureWatermark(WelriTec.PictureWatermark A_0)
    {
        if (A_0 == null)
        {
            return null;
        }

        // The clone is changed and returned, so the watermark's own picture keeps its properties.
        WelriTec.Fields.ShapeObject shapeObject = A_0.WordPicture.Clone() as WelriTec.Fields.ShapeObject;
        if (A_0.IsWashout)
        {
            // Defaults for 264 and 265 are written only when at least one of the two is missing,
            // so an existing pair is kept; without washout both are removed.
            if (!shapeObject.ShapePr.jci(264) || !shapeObject.ShapePr.jci(265))
            {
                shapeObject.__n5feceb66ffc86f38d952786c(264, 19661);
                shapeObject.__n5feceb66ffc86f38d952786c(265, 22938);
            }
        }
        else
        {
            shapeObject.ShapePr.Remove(264);
            shapeObject.ShapePr.Remove(265);
        }

        int id = NextShapeId();
        shapeObject.Id = id;
        // The name is a fixed prefix followed by the id, so id 1025 gives the prefix plus "1025".
        shapeObject.Name = WelriTec.BookmarkStart.b("", 2) + id.ToString();
        shapeObject.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        shapeObject.__n5feceb66ffc86f38d952786c(954, true);
        return shapeObject;
    }

    internal WelriTec.Fields.ShapeObject CreateTextWatermark(WelriTec.TextWatermark A_0)
    {
        if (A_0 == null)
        {
            return null;
        }

        WelriTec.Fields.ShapeObject shapeObject = new WelriTec.Fields.ShapeObject(A_0.Document, WelriTec.Documents.ShapeType.TextPlainText);
        if (A_0.Semitransparent)
        {
            shapeObject.__n5feceb66ffc86f38d952786c(386, 32768);
        }

        shapeObject.__n5feceb66ffc86f38d952786c(192, A_0.Text);
        shapeObject.__n5feceb66ffc86f38d952786c(197, A_0.FontName);
        // FontSize is cast to int before scaling, so a size of 36.5 becomes 36 and is stored as 36
        // * 65536 = 2359296.
        shapeObject.__n5feceb66ffc86f38d952786c(195, (int)A_0.FontSize * 65536);
        // Color.Empty leaves property 385 unset, so the shape keeps its default colour.
        if (A_0.Color != System.Drawing.Color.Empty)
        {
            shapeObject.__n5feceb66ffc86f38d952786c(385, A_0.Color);
        }

        // -1 selects the measured ShapeSize: a width of 200 gives 200 * 0.6934 = 138.68. Any other
        // value is divided by 20, so 2880 gives 144.
        if (A_0.ShapeWidthInPixels == -1)
        {
            shapeObject.Width = A_0.ShapeSize.Width * 0.6934f;
        }
        else
        {
            shapeObject.Width = A_0.ShapeWidthInPixels / 20f;
        }

        if (A_0.ShapeHeightInPixels == -1)
        {
            shapeObject.Height = A_0.ShapeSize.Height * 0.67f;
        }
        else
        {
            shapeObject.Height = A_0.ShapeHeightInPixels / 20f;
        }

        // Only the diagonal layout sets property 4; every other layout leaves it unset.
        if (A_0.Layout == WelriTec.Documents.WatermarkLayout.Diagonal)
        {
            shapeObject.__n5feceb66ffc86f38d952786c(4, 20643840);
        }

        // Uses the same shared counter as the picture watermark, so text and picture watermarks
        // never share an id.
        int id = NextShapeId();
        shapeObject.Id = id;
        shapeObject.__n5feceb66ffc86f38d952786c(241, true);
        shapeObject.__n5feceb66ffc86f38d952786c(245, true);
        shapeObject.__n5feceb66ffc86f38d952786c(508, false);
        shapeObject.Name = WelriTec.BookmarkStart.b("", 18) + id.ToString();
        shapeObject.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.InFrontOfText;
        shapeObject.__n5feceb66ffc86f38d952786c(954, true);
        return shapeObject;
    }

    private void AssignTextboxIds(WelriTec.Fields.ShapeObject A_0)
    {
        writer.abwj(StringCodec.upt(writer.abwy()));
        OwnerInfo ownerInfo = new OwnerInfo();
        ownerInfo.ksw = 1;
        ownerInfo.ksz = -1;
        ownerInfo.kta = A_0.Id;
        // The index of the newly registered owner record is also stored in the TripleRecord and is
        // the base for the txids below.
        int ownerIndex = writer.__n5feceb66ffc86f38d952786c(ownerInfo);
        TripleRecord record = new TripleRecord();
        record.FirstValue = ownerIndex;
        writer.__n5feceb66ffc86f38d952786c(record);
        // + binds tighter than <<, so the result is (ownerIndex + 1) shifted left by 16: index 0
        // gives 65536 and index 2 gives 196608.
        int txid = System.Convert.ToInt32(ownerIndex + 1 << 16);
        // An OLE shape gets only OleTxid and no chain walk.
        if (A_0.IsOle)
        {
            A_0.OleFormat.OleTxid = txid;
            return;
        }

        // Walks the textbox chain through TextboxNextShapeId, looking each id up in
        // writer.abxa().aaao and giving each shape the next txid; the walk stops at an id of 0.
        while (A_0 != null)
        {
            A_0.Txid = txid++;
            int nextId = A_0.TextboxNextShapeId;
            if (nextId != 0)
            {
                A_0 = (WelriTec.Fields.ShapeObject)writer.abxa().aaao[nextId];
            }
            else
            {
                A_0 = null;
            }
        }
    }

    private void WriteEmptyParagraph(WelriTec.Fields.ShapeObject A_0)
    {
        WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(A_0.Document);
        // The new paragraph is visited by the writer and then writer.abwv() is called.
        paragraph.Accept(writer);
        writer.abwv();
    }

    private void WriteShape(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        // A textbox, or a shape with children, gets one new id that is stored as both
        // TextboxNextShapeId and Id.
        if (A_0.ShapeType == WelriTec.Documents.ShapeType.TextBox || A_0.HasChildElements)
        {
            int id;
            A_0.TextboxNextShapeId = id = NextShapeId();
            A_0.Id = id;
        }
        else
        {
            A_0.Id = NextShapeId();
            // Groups reach this branch only when HasChildElements is false; their children are
            // then numbered straight after the group, so a group with id 1030 and three children
            // gives ids 1031 to 1033.
            if (A_0.ShapeType == WelriTec.Documents.ShapeType.Group)
            {
                foreach (WelriTec.Fields.ShapeObject child in A_0.ChildObjects)
                {
                    child.Id = NextShapeId();
                }
            }
        }

        if (!A_0.IsInline)
        {
            WriteFloatingShape(A_0);
            return;
        }

        WriteInlineShape(A_0);
    }

    /// <summary>
    /// Each call advances the counter shared by every caller by one.
    /// </summary>
    internal int NextShapeId()
    {
        return shapeId = shapeId + 1;
    }

    private void WriteInlineShape(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        WelriTec.Documents.ShapeType shapeType = A_0.ShapeType;
        // Images and OLE objects can carry a hyperlink, whereas OLE controls go straight to
        // WriteOleObject; shapes needing a dummy are wrapped in a shape field, and anything else
        // is written as bare shape data.
        if (shapeType == WelriTec.Documents.ShapeType.OleObject || shapeType == WelriTec.Documents.ShapeType.Image)
        {
            WriteHyperlinkedShape((WelriTec.Fields.ShapeObject)A_0);
            return;
        }

        if (shapeType == WelriTec.Documents.ShapeType.OleControl)
        {
            WriteOleObject((WelriTec.Fields.ShapeObject)A_0);
            return;
        }

        if (A_0.IsNeedDummyWhenInline)
        {
            WriteShapeField(A_0);
            return;
        }

        WriteShapeData(A_0);
    }

    private void WriteHyperlinkedShape(WelriTec.Fields.ShapeObject A_0)
    {
        // Before the picture or object, begins a hyperlink field whose code text is built from the
        // address, sub-address, screen tip and target.
        if (A_0.HasHyperlink)
        {
            writer.__n5feceb66ffc86f38d952786c(WelriTec.FieldType.FieldHyperlink, A_0.CharacterFormat);
            HyperlinkField hyperlink = new HyperlinkField(A_0.HyperlinkAddress, A_0.HyperlinkSubAddress, A_0.ScreenTip, A_0.Target);
            writer.abwk(hyperlink.ToString(), A_0.CharacterFormat);
            writer.__n5feceb66ffc86f38d952786c(A_0.CharacterFormat);
        }

        if (A_0.ShapeType == WelriTec.Documents.ShapeType.Image)
        {
            WritePicture(A_0);
            return;
        }

        WriteOleObject(A_0);
    }

    private void WritePicture(WelriTec.Fields.ShapeObject A_0)
    {
        // Linked images take the include-picture path, which still ends in WriteShapeData.
        if (A_0.ImageData.IsLink)
        {
            WriteIncludePicture(A_0);
            return;
        }

        WriteShapeData(A_0);
    }

    private void WriteIncludePicture(WelriTec.Fields.ShapeObject A_0)
    {
        // The INCLUDEPICTURE field is written only when writer.abxb() is false; the shape data
        // below is written in both cases.
        if (!writer.abxb())
        {
            writer.__n5feceb66ffc86f38d952786c(WelriTec.FieldType.FieldIncludePicture, WatermarkFormat);
            string text = string.Format(WelriTec.BookmarkStart.b("", 5), TextFormatHelper.ReplaceAndFormat(A_0.ImageData.SourceFullName));
            // This method is reached only for linked images, so the extra suffix depends only on
            // whether image bytes are missing.
            if (A_0.ImageData.IsLink && !A_0.HasImageBytes)
            {
                text += WelriTec.BookmarkStart.b("", 5);
            }

            writer.abwk(text, WatermarkFormat);
            writer.__n5feceb66ffc86f38d952786c(WatermarkFormat);
        }

        WriteShapeData(A_0);
    }

    private void WriteShapeField(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        writer.__n5feceb66ffc86f38d952786c(WelriTec.FieldType.FieldShape, A_0.CharacterFormat);
        writer.abwk(WelriTec.BookmarkStart.b("", 4), A_0.CharacterFormat);
        // The field is pushed onto writer.abwd before its contents are written, and the FieldEnd
        // mark at the end closes it.
        writer.abwd.Push(new WelriTec.Fields.Field(A_0.Document, WelriTec.FieldType.FieldShape, WelriTec.BookmarkStart.b("", 4)));
        writer.__n5feceb66ffc86f38d952786c(A_0.CharacterFormat);
        WriteShapeProperties(A_0);
        WriteShapeData(A_0);
        writer.abwk(new WelriTec.Fields.FieldMark(A_0.Document, A_0.CharacterFormat, WelriTec.Documents.FieldMarkType.FieldEnd));
    }

    private void WriteOleObject(WelriTec.Fields.ShapeObject A_0)
    {
        // The field type and code text depend on the shape type and the link flag; any shape type
        // other than OleObject or OleControl throws InvalidOperationException.
        WelriTec.FieldType fieldType;
        string text;
        WelriTec.Documents.ShapeType shapeType = A_0.ShapeType;
        if (shapeType == WelriTec.Documents.ShapeType.OleObject)
        {
            if (A_0.OleFormat.IsLink)
            {
                fieldType = WelriTec.FieldType.FieldLink;
                DocumentSaver saver = null;
                // A DocumentSaver is created only for OLE controls or objects; otherwise null is
                // passed to TextExtractor.pzk.
                if (A_0.IsOleControl || A_0.IsOleObject)
                {
                    saver = new DocumentSaver(A_0);
                }

                text = TextExtractor.pzk(saver);
                string partial = text.Replace(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7)).Replace(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
                char verticalTab = '\u000B';
                // Vertical tab characters are stripped from the link code text.
                text = partial.Replace(verticalTab.ToString(), string.Empty).Replace(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7)).Replace(WelriTec.BookmarkStart.b("", 7), WelriTec.BookmarkStart.b("", 7));
            }
            else
            {
                fieldType = WelriTec.FieldType.FieldEmbed;
                text = OleEmbedNameResolver.adqu(A_0.OleFormat.ObjectType);
            }
        }
        else if (shapeType == WelriTec.Documents.ShapeType.OleControl)
        {
            fieldType = WelriTec.FieldType.FieldOCX;
            text = OleProgIdResolver.dni(A_0.OleFormat.ObjectType);
        }
        else
        {
            throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 7));
        }

        writer.__n5feceb66ffc86f38d952786c(fieldType, A_0.CharacterFormat);
        writer.abwk(text, A_0.CharacterFormat);
        writer.abwd.Push(new WelriTec.Fields.Field(A_0.Document, fieldType, text));
        // Without a container, the run is written with index 0 and the plain shape data follows.
        if (A_0.OleFormat.Container == null)
        {
            writer.__n5feceb66ffc86f38d952786c(A_0.CharacterFormat, 0);
            WriteShapeData(A_0);
        }
        else
        {
            // When the native data has changed, OleFormat.zp() is called before the container is
            // opened.
            if (A_0.OleFormat.IsChangeNativeData)
            {
                A_0.OleFormat.zp();
            }

            CompoundFile2 compoundFile = new CompoundFile2(A_0.OleFormat.Container);
            CustomProperties2 properties = null;
            // The storage is looked up under a prefix plus OleStorageName. Convert.ToInt32 below
            // requires that name to be numeric and throws FormatException if it is not.
            if (compoundFile.Root().ContainsKey(WelriTec.BookmarkStart.b("", 7) + A_0.OleFormat.OleStorageName))
            {
                IPackageItem item = compoundFile.Root()[WelriTec.BookmarkStart.b("", 7) + A_0.OleFormat.OleStorageName] as IPackageItem;
                properties = new CustomProperties2(System.Convert.ToInt32(A_0.OleFormat.OleStorageName), item);
                writer.__n5feceb66ffc86f38d952786c(A_0.CharacterFormat, properties.kaz());
                // The writer's aaaf table is filled for every kind; embedded objects also go into
                // aaag, packages set aaaj, and an unknown kind throws.
                writer.abxa().aaaf[properties.kba()] = properties.kbh();
                switch (A_0.OleObjectType)
                {
                    case OleObjectKind.Embedded:
                        writer.abxa().aaag[properties.kba()] = properties.kbh();
                        break;
                    case OleObjectKind.Linked:
                        break;
                    case OleObjectKind.Package:
                        writer.abxa().aaaj = true;
                        break;
                    default:
                        throw new System.InvalidOperationException(WelriTec.BookmarkStart.b("", 7));
                }
            }

            // Rewinds the container stream to its start before the object data is written.
            A_0.OleFormat.Container.Position = 0L;
            // Only when the storage was found and both checks on the properties pass is the stored
            // OLE data run written; otherwise the plain shape data is written.
            if (properties != null && properties.__n6b86b273ff34fce19d6b804e() && properties.kbd() != null)
            {
                WriteOleData(properties);
            }
            else
            {
                WriteShapeData(A_0);
            }
        }

        writer.abwk(new WelriTec.Fields.FieldMark(A_0.Document, A_0.CharacterFormat, WelriTec.Documents.FieldMarkType.FieldEnd));
    }

    private void WriteShapeData(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        // Writes a placeholder record, then the payload, then seeks back to rewrite the record
        // with the total length, so the stream must be seekable.
        System.IO.Stream stream = writer.abwx().BaseStream;
        System.IO.BinaryWriter binaryWriter = writer.abwx();
        int start = (int)stream.Position;
        FormatState state = new FormatState();
        state.Bold = true;
        // The run's index is the stream offset where this shape's record begins.
        state.Index = start;
        writer.__n5feceb66ffc86f38d952786c(Delimiters.utp, A_0.CharacterFormat, state);
        ShapeRecord2 record = new ShapeRecord2(A_0);
        record.Write(binaryWriter);
        if (A_0.CanHaveImage)
        {
            WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)A_0;
            if (shapeObject.ImageData.IsLink && !shapeObject.HasImageBytes)
            {
                // A linked image without bytes of its own stores its source path string.
                StringCodec.upp(shapeObject.ImageData.SourceFullName, int.MaxValue, binaryWriter, false, false);
            }
        }

        ShapeBinaryWriter.aaem(A_0, binaryWriter);
        int end = (int)stream.Position;
        // The length includes the record itself: a start of 4096 and an end of 4396 give 300. The
        // rewrite overwrites the placeholder in place, so the record must be the same size both
        // times it is written.
        record.Identifier = end - start;
        stream.Position = start;
        record.Write(binaryWriter);
        // Restores the position to the end so that later output follows the payload.
        stream.Position = end;
    }

    private void WriteOleData(CustomProperties2 A_0)
    {
        FormatState state = new FormatState();
        state.Bold = true;
        state.Hidden = true;
        // The run is bold and hidden and points at the stored data index, using the shared
        // watermark format rather than the shape's own format.
        state.Index = A_0.kaz();
        writer.__n5feceb66ffc86f38d952786c(Delimiters.utp, WatermarkFormat, state);
    }

    private void WriteFloatingShape(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        // Only top-level shapes write their properties; a floating shape that is not OLE writes
        // nothing more.
        if (A_0.IsTopLevel)
        {
            WriteShapeProperties(A_0);
        }

        if (!A_0.IsOle)
        {
            return;
        }

        WelriTec.Fields.ShapeObject shapeObject = (WelriTec.Fields.ShapeObject)A_0;
        AssignTextboxIds(shapeObject);
        WelriTec.Documents.Paragraph paragraph = new WelriTec.Documents.Paragraph(A_0.Document);
        paragraph.adln = true;
        ((DocumentVisitor2)writer).__n5feceb66ffc86f38d952786c(paragraph);
        WelriTec.Documents.TextWrappingStyle textWrappingStyle = shapeObject.TextWrappingStyle;
        // The wrapping style is made Inline only while WriteOleObject runs and is then put back,
        // so the shape's own style is unchanged afterwards.
        shapeObject.TextWrappingStyle = WelriTec.Documents.TextWrappingStyle.Inline;
        WriteOleObject(shapeObject);
        shapeObject.TextWrappingStyle = textWrappingStyle;
        writer.LeaveParagraph(paragraph);
        WriteEmptyParagraph(shapeObject);
    }

    private void WriteShapeProperties(WelriTec.Fields.Shape.ShapeBase A_0)
    {
        // The shape is added to the table with a key from StringCodec.upp(writer.abwy()) before
        // its container and the closing tag are written.
        shapeTable.AddShape(A_0, StringCodec.upp(writer.abwy()));
        ShapeContainer container = new ShapeContainer(A_0);
        writer.__n5feceb66ffc86f38d952786c(container);
        writer.__n5feceb66ffc86f38d952786c(ShapeFormatTags.oic, A_0.CharacterFormat, RtfWriter.abvy);
    }
}
