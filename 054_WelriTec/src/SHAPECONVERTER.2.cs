/*
 * Converts shapes in both directions between the internal document model and Escher records.
 * Reading starts at the ConvertShape dispatcher: a group container's first child describes the
 * group itself and its later children are converted recursively as nested shapes, while a plain
 * shape container is scanned record by record. Writing mirrors that layout, with the group's own
 * container first and then each child converted with the Child kind. The two static entry points
 * handle one inline shape: each builds its own context and blip store, and ConvertToDocument
 * either writes a fixed image placeholder or runs the full conversion.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

/// <summary>
/// Converts from Internal shapes to Escher shapes
/// </summary>
internal class ShapeConverter
{
    /// <summary>
    /// Supplies the document for every new shape object and is handed unchanged to the attribute
    /// converter, so both work against the same context.
    /// </summary>
    private readonly IdmlEscherConvertContext m_context;
    private readonly AttributesConverter m_attributeConveter;

    /// <summary>
    /// Ctor
    /// </summary>
    /// <param name="context"></param>
    internal ShapeConverter(IdmlEscherConvertContext context)
    {
        m_context = context;
        m_attributeConveter = new AttributesConverter(context); 
    }

    /// <summary>
    /// Creates internal shape base from escher container
    /// </summary>
    /// <param name="container"></param>
    /// <returns></returns>
    internal ShapeBase ConvertShape(EscherRecord container)
    {
        // Only shape containers and group containers can be converted; any other record type
        // throws InvalidOperationException.
        switch (container.Header.RecordType)
        {
            case EscherRecordType.ShapeContainer:
                return ConvertShape((EscherShapeContainer)container);
            case EscherRecordType.ShapeGroupContainer:
                return ConvertShape((EscherShapeGroupContainer)container);
            default:
                throw new InvalidOperationException();
        }
    }

    /// <summary>
    /// Converts Internal modes shapes to Escher records.
    /// </summary>
    internal EscherContainerRecord ConvertInternalToEscher(ShapeBase shape, EscherShapeKind shapeKind)
    {
        // The group overload returns a group container, so it is cast to the common container base
        // to share the conditional with the single-shape path.
        return shape.IsGroup ? (EscherContainerRecord)ConvertInternalToEscher((ShapeGroup)shape, shapeKind) : ConvertShapeToEscher(shape, shapeKind);
    }



    /// <summary>
    /// Converts shape group from escher to interval
    /// </summary>
    /// <param name="groupContainer"></param>
    /// <returns></returns>
    private ShapeGroup ConvertShape(EscherShapeGroupContainer groupContainer)
    {
        ShapeGroup groupShape = new ShapeGroup(m_context.Document);
        // Child 0 must be the group's own shape container, and it fills in the group's type,
        // coordinates and options; any other record there makes the cast throw.
        ConvertShape((EscherShapeContainer)(groupContainer.GetChild(0)), groupShape);
        for (int i = 1; i < groupContainer.Count; ++i)
        {
            // Going through the dispatcher lets a nested group container recurse to any depth,
            // while a non-shape child record throws.
            ShapeBase innerShape = ConvertShape(groupContainer.GetChild(i));
            groupShape.AddChild(innerShape);
        }
        return groupShape;
    }

    /// <summary>
    /// Converts internal shape group to escher record
    /// </summary>
    /// <param name="groupShape"></param>
    /// <param name="shapeKind"></param>
    /// <returns></returns>
    private EscherShapeGroupContainer ConvertInternalToEscher(ShapeGroup groupShape, EscherShapeKind shapeKind)
    {
        EscherShapeGroupContainer result = new EscherShapeGroupContainer();
        // The group's own container goes first, matching the reader, which takes child 0 as the
        // group description.
        result.SubRecords.Add(ConvertShapeToEscher(groupShape, shapeKind));

        IDocumentObject childShape = groupShape.FirstChild;
        while (childShape != null)
        {
            // Children always get the Child kind, whatever kind was passed for the group, so they
            // are flagged as children and get no anchor record of their own.
            EscherContainerRecord container = ConvertInternalToEscher(
                    (ShapeBase)childShape,
                    EscherShapeKind.Child);
            result.SubRecords.Add(container);

            childShape = childShape.NextSibling;
        }

        return result;
    }

    /// <summary>
    /// Converts into escher shape container
    /// </summary>
    /// <param name="containerShape"></param>
    /// <returns></returns>
    internal ShapeObject ConvertShape(EscherShapeContainer containerShape)
    {
        ShapeObject shapeObject = new ShapeObject(m_context.Document);
        ConvertShape(containerShape, shapeObject);
        return shapeObject;
    }

    /// <summary>
    /// Converts inner escher container record to internal shapes
    /// </summary>
    /// <param name="containerShape"></param>
    /// <param name="resultShape"></param>
    private void ConvertShape(EscherShapeContainer containerShape, ShapeBase resultShape)
    {
        // The anchor is only remembered during the scan and applied after the loop, so bounds are
        // set once type and options are in place; if several ChildAnchor records appear, the last
        // one wins.
        EscherChildAnchorRecord anchor = null;
        int count = containerShape.Count;
        int blockIndex = 0;
        while (blockIndex < count)
        {
            EscherRecord cont = containerShape.GetChild(blockIndex);
            // Null children are skipped, and record types not listed in the switch are ignored.
            if (cont != null)
            {
                EscherRecordType containerRecordType = cont.Header.RecordType;
                switch (containerRecordType)
                {
                    case EscherRecordType.ShapeOptions:
                    case EscherRecordType.ShapeOptionsEx:
                        EscherShapeOptions escherOptions = (EscherShapeOptions)cont;
                        // Both options variants feed the same attribute converter, so their
                        // properties merge onto one shape.
                        m_attributeConveter.Convert(escherOptions.OptionCodeContainer, resultShape);
                        break;

                    case EscherRecordType.Shape:
                        ShapeTypeRecord shapeCont = (ShapeTypeRecord)cont;
                        resultShape.Id = shapeCont.Id;
                        // The group flag is tested before the OLE flag, so a record carrying both
                        // becomes a Group.
                        if (shapeCont.IsGroup)
                        {
                            resultShape.SetShapeType(ShapeType.Group);
                        }
                        else if (shapeCont.IsOleObject)
                        {
                            resultShape.SetShapeType(ShapeType.OleObject);
                        }
                        else
                        {
                            resultShape.SetShapeType(shapeCont.GetShapeType());
                        }
                        resultShape.FlipOrientation = shapeCont.FlipOrientation;
                        break;

                    case EscherRecordType.ShapeGroup:
                        EscherShapeGroupRecord groupCont = (EscherShapeGroupRecord)cont;
                        // The group record sets the coordinate space that child shapes are
                        // measured in.
                        resultShape.CoordOrigin = groupCont.OriginPointF;
                        resultShape.SetCoordSize(groupCont.childSize);
                        break;

                    case EscherRecordType.ChildAnchor:
                        anchor = (EscherChildAnchorRecord)cont;
                        break;
                }
            }
            blockIndex++;
        }
        if (anchor != null)
        {
            ShapeAnchorBounds.SetBounds(resultShape, anchor.xLeft, anchor.yTop, anchor.xRight, anchor.yBottom);
        }
    }

    /// <summary>
    /// Converts shape to escher container
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="shapeKind"></param>
    /// <returns></returns>
    internal EscherShapeContainer ConvertShapeToEscher(ShapeBase shape, EscherShapeKind shapeKind)
    {
        EscherShapeContainer result = new EscherShapeContainer();
        // Only groups get a group record, and it comes before the shape type record.
        if (shape.IsGroup)
        {
            EscherShapeGroupRecord groupRecord = new EscherShapeGroupRecord();
            groupRecord.OriginPointF = shape.CoordOrigin;
            groupRecord.childSize = shape.CoordSize;
            result.SubRecords.Add(groupRecord);
        }

        ShapeTypeRecord shapeType = new ShapeTypeRecord();
        shapeType.Id = shape.Id;
        ShapeType stypeInternal = shape.ShapeType;
        // OLE objects and controls are written as Image and groups as NonPrimitive; on reading,
        // the IsGroup flag restores the Group type.
        switch (stypeInternal)
        {
            case ShapeType.OleObject:
            case ShapeType.OleControl:
                shapeType.SetShapeType(ShapeType.Image);
                break;
            case ShapeType.Group:
                shapeType.SetShapeType(ShapeType.NonPrimitive);
                break;
            default:
                shapeType.SetShapeType(stypeInternal);
                break;
        }
        shapeType.IsGroup = shape.IsGroup;
        // The patriarch flag is set only for the Background kind and the child flag only for the
        // Child kind; InlineReal sets neither.
        shapeType.IsPatriarch = shapeKind == EscherShapeKind.Background;
        shapeType.IsChild = shapeKind == EscherShapeKind.Child;
        shapeType.IsConnector = shape.IsConnector;
        shapeType.IsOleShape = shape.IsOle && !shape.IsInline;
        // Groups are written without the have-shape-type flag, while every other shape sets it.
        bool flag = !shape.IsGroup;

        shapeType.HaveShapeType = flag;
        shapeType.HaveAnchor = true;
        shapeType.FlipOrientation = shape.FlipOrientation;
        result.SubRecords.Add(shapeType);
        // Attributes are split between a primary and a secondary options record, and each one is
        // added only if the converter put at least one option into it.
        EscherShapeOptions primaryOrtFlag = new EscherShapeOptions(false);
        EscherShapeOptions secondaryOrtFlag = new EscherShapeOptions(true);
        m_attributeConveter.Convert(shape, primaryOrtFlag.OptionCodeContainer, secondaryOrtFlag.OptionCodeContainer, shapeType.IsChild);

        if (primaryOrtFlag.OptionCodeContainer.Count > 0)
        {
            result.SubRecords.Add(primaryOrtFlag);
        }
        if (secondaryOrtFlag.OptionCodeContainer.Count > 0)
        {
            result.SubRecords.Add(secondaryOrtFlag);
        }

        // Inline shapes get a client anchor flagged Inline and return at once, so they carry no
        // client data or textbox record.
        if (shapeKind == EscherShapeKind.InlineReal)
        {
            EscherClientAnchorRecord inlineAnchorRecord = new EscherClientAnchorRecord();
            inlineAnchorRecord.SetFlag(EscherClientAnchorFlags.Inline);
            result.SubRecords.Add(inlineAnchorRecord);
            return result;
        }

        // Child shapes get no anchor here; top-level shapes get a child anchor when HasChildAnchor
        // is set, otherwise an empty client anchor.
        if (!shapeType.IsChild)
        {
            if (shapeType.HasChildAnchor)
            {
                EscherChildAnchorRecord childAnchor = new EscherChildAnchorRecord();
                ShapeAnchorBounds bounds = ShapeAnchorBounds.GetBounds(shape);
                // The int casts drop fractions toward zero, so a top of 10.7 is written as 10.
                childAnchor.yTop = (int)bounds.Top;
                childAnchor.xLeft = (int)bounds.Left;
                childAnchor.xRight = (int)bounds.Right;
                childAnchor.yBottom = (int)bounds.Bottom;
                result.SubRecords.Add(childAnchor);
            }
            else
            {
                EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord();
                result.SubRecords.Add(clientAnchor);
            }
        }

        // Every non-inline container ends with a client data record holding 1, followed by a
        // textbox record when one applies.
        EscherClientDataRecord clientData = new EscherClientDataRecord();
        clientData.Data = 1;
        result.SubRecords.Add(clientData);

        // A Txid of zero means no text, so no textbox record is written.
        if (shape.Txid != 0)
        {
            EscherTextboxRecord textBox = new EscherTextboxRecord();
            textBox.Txid = shape.Txid;
            result.SubRecords.Add(textBox);
        }

        return result;
    }

    /// <summary>
    /// Reads an inline shape from Document part record structure
    /// </summary>
    /// <param name="drawingGroup"></param>
    /// <param name="reader"></param>
    /// <param name="length"></param>
    /// <returns></returns>
    internal static ShapeObject ConvertFromDocument(EscherDrawingGroup drawingGroup, BinaryReader reader, int length)
    {
        // A zero length or a read that produces no records both return null rather than an empty
        // shape.
        if (length == 0)
        {
            return null;
        }
        EscherRecordList records = new EscherRecordList();
        records.Read(reader, length);
        if (records.Count == 0)
        {
            return null;
        }

        // The first record is taken as the shape container, and the cast throws if it is not one;
        // later records are scanned for Bse entries.
        EscherShapeContainer shapeContainer = (EscherShapeContainer)records.GetRecord(0);
        EscherBlipStore blipStore = new EscherBlipStore();
        for (int i = 1; i < records.Count; i++)
        {
            EscherRecord record = records.GetRecord(i);
            if (record == null || record.Header.RecordType != EscherRecordType.Bse)
            {
                continue;
            }

            EscherBseRecord bse = (EscherBseRecord)record;
            // A Bse without its own blip takes the record right after it when that record is a
            // blip.
            if (bse.Blip == null && records.GetRecord(i + 1) is EscherBlipRecord)
            {
                bse.Blip = (EscherBlipRecord)records.GetRecord(i + 1);
            }

            // Blips are matched by Uid against the drawing group: a new Bse is registered there,
            // and a match is reused instead, so the local store refers to the drawing group's
            // instance.
            EscherBseRecord existing = drawingGroup.FindBse(bse.Blip.Uid);
            if (existing == null)
            {
                drawingGroup.AddBse(bse);
            }
            else
            {
                bse = existing;
            }
            blipStore.Add(bse);
        }

        // The local blip store goes into the context, so the shape's picture references resolve
        // against the Bse records just gathered.
        IdmlEscherConvertContext context = new IdmlEscherConvertContext(drawingGroup.Document, blipStore, null);
        ShapeConverter convert = new ShapeConverter(context);
        ShapeObject shape = convert.ConvertShape(shapeContainer);
        // Shapes read from this structure are always marked inline, whatever their options say.
        shape.TextWrappingStyle = TextWrappingStyle.Inline;
        return shape;
    }

    /// <summary>
    /// Converts shape into Document part record structure
    /// </summary>
    /// <param name="shape"></param>
    /// <param name="writer"></param>
    internal static void ConvertToDocument(ShapeBase shape, BinaryWriter writer)
    {
        // Shapes flagged as needing a dummy get the fixed image placeholder; all others get the
        // full Escher conversion.
        if ( shape.IsNeedDummyWhenInline == true)
        {
          ConvertShapeToOLEOrImage(shape,writer);
        }
         else
        {
            ConvertOtherShapeToEscher(shape, writer);
        }
    }

    private static void ConvertOtherShapeToEscher(ShapeBase shape, BinaryWriter writer)
    {
        EscherBlipStore blipStore = new EscherBlipStore();
        IdmlEscherConvertContext context = new IdmlEscherConvertContext(shape.Document, blipStore, null);
        ShapeConverter convert = new ShapeConverter(context);
        //convert internal shape to escher shape 
        EscherShapeContainer container = convert.ConvertShapeToEscher(shape,EscherShapeKind.InlineReal);
        // The stream position is taken before packing so the blip store gets the offset where this
        // container starts.
        int offset = (int)writer.BaseStream.Position;
        container.Pack(writer);
        // The blip store is written right after the container, and holds whatever blips the
        // conversion added to it.
        blipStore.Write(writer, offset);
    }


    

    /// <summary>
    /// Builds a minimal placeholder: an Image shape type record with the shape's Id, two options
    /// records each holding one fixed option, and an inline client anchor. No blip store, client
    /// data or textbox record is written.
    /// </summary>
    private static void ConvertShapeToOLEOrImage(ShapeBase shape, BinaryWriter writer)
    {
        EscherShapeContainer container = new EscherShapeContainer();
        ShapeTypeRecord shapeTypeRecord = new ShapeTypeRecord();
        shapeTypeRecord.Id = shape.Id;
        shapeTypeRecord.SetShapeType(ShapeType.Image);
        shapeTypeRecord.HaveShapeType = true;
        shapeTypeRecord.HaveAnchor = true;
        container.SubRecords.Add(shapeTypeRecord);
        EscherShapeOptions primaryOrtFlag = new EscherShapeOptions(false);
        primaryOrtFlag.OptionCodeContainer.Set(0x7f, 0x1400140);
        container.SubRecords.Add(primaryOrtFlag);
        EscherShapeOptions secondaryOrtFlag = new EscherShapeOptions(true);
        secondaryOrtFlag.OptionCodeContainer.Set(0x53f, 0x10001);
        container.SubRecords.Add(secondaryOrtFlag);
        EscherClientAnchorRecord clientAnchorRecord = new EscherClientAnchorRecord();
        clientAnchorRecord.SetFlag(EscherClientAnchorFlags.Inline);
        container.SubRecords.Add(clientAnchorRecord);
        container.Pack(writer);
    }
}
