/*
 * Translates shapes in both directions between Escher binary records and the document's shape
 * tree. Reading starts at Convert(EscherRecord), which sends shape containers to a new ShapeObject
 * and group containers to a ShapeGroup, recursing into group children. Writing starts at
 * Convert(ShapeBase, EscherShapeKind), where groups emit their own container first and then each
 * child as a Child kind. Shape properties go both ways through one FOPTConverter built on the same
 * ConverterServices. The static members handle inline shapes: one reads a shape plus its picture
 * records into a blip store, and one writes either a full container or a fixed placeholder.
 */
using System;
using System.IO;
using WelriTec.Documents;
using WelriTec.Documents.Converters.BinaryDoc.evnelin;
using WelriTec.Fields;
using WelriTec.Fields.Shape;
using WelriTec.Interface;

/// <summary>
/// Convert BinaryShape to AST.Shape and vice versa.
/// </summary>
internal class ShapeConverter
{
    /// <summary>
    /// Supplies the document used to create new shapes and is shared with foptConverter, so both
    /// work against the same blip collection.
    /// </summary>
    private readonly ConverterServices services;

    private readonly FOPTConverter foptConverter;

    internal ShapeConverter(ConverterServices services)
    {
        this.services = services;
        this.foptConverter = new FOPTConverter(services);
    }

    /// <summary>
    /// Convert BinaryShape to AST.Shape.
    /// </summary>
    /// <param name="escherChild">The root record for convert.</param>
    /// <returns>AST.Shape.</returns>
    internal ShapeBase Convert(EscherRecord escherChild)
    {
        // Only shape and group containers are accepted at the root; any other record type throws
        // InvalidOperationException.
        EscherRecordType type = escherChild.GetHeader().GetRecordType();
        switch (type)
        {
            case EscherRecordType.ShapeContainer:
                {
                    return Convert((EscherSpContainer)escherChild);
                }
            case EscherRecordType.ShapeGroupContainer:
                {
                    return Convert((EscherSpgrContainer)escherChild);
                }
            default:
                throw new InvalidOperationException("Unsupported root record in shape tree");
        }
    }

    internal EscherContainerRecord Convert(ShapeBase shape, EscherShapeKind shapeKind)
    {
        // Relies on IsGroup being true only for ShapeGroup instances, since the cast needs it.
        if (shape.IsGroup) return ConvertGroup((ShapeGroup)shape, shapeKind);
        else return ConvertShape(shape, shapeKind);
    }

    private ShapeGroup Convert(EscherSpgrContainer container)
    {
        // group is a special case in Word (the records are different from autoshape).
        ShapeGroup group = new ShapeGroup(services.Document);
        // Child 0 holds the group's own records (id, coordinate system, properties), so it fills
        // the group itself rather than adding a child; ConvertGroup writes it in this same first
        // position.
        Convert((EscherSpContainer)container.GetChild(0), group);
        int i = 1;
        while (true)
        {
            if (i >= container.GetChildCount()) break;
            // Goes through the dispatching Convert, so a nested group container recurses into
            // another ShapeGroup.
            ShapeBase child = Convert(container.GetChild(i));
            group.AppendChild((IDocumentObject)child);

            i++;
        }
        return group;
    }

    private EscherSpgrContainer ConvertGroup(ShapeGroup group, EscherShapeKind shapeKind)
    {
        // Create container is a ShapeGroup.
        EscherSpgrContainer groupContainer = new EscherSpgrContainer();
        // Because the group is a group, this container starts with its coordinate-system record.
        EscherSpContainer shapeContainer = ConvertShape(group, shapeKind);

        groupContainer.GetChildren().Add(shapeContainer);

        IDocumentObject child = group.FirstChild;
        while (child != null)
        {
            // Children are always written as Child kind whatever kind the group has, so
            // ConvertShape gives them no anchor record of their own.
            EscherRecord shape = Convert((ShapeBase)child, EscherShapeKind.Child);
            groupContainer.GetChildren().Add(shape);

            child = child.NextSibling;
        }
        return groupContainer;
    }

    internal ShapeObject Convert(EscherSpContainer shape)
    {
        ShapeObject shapeObj = new ShapeObject((IDocument)services.Document);
        Convert(shape, shapeObj);
        return shapeObj;
    }

    private void Convert(EscherSpContainer shapeContainer, ShapeBase shape)
    {
        // The child anchor is remembered and applied after the loop, so bounds are set whatever
        // order the records come in; if several appear, the last wins.
        Escher26LWrapper s26l = null;
        int i = 0;
        while (i < shapeContainer.GetChildCount())
        {
            EscherRecord child = shapeContainer.GetChild(i);
            if (child != null)
            {
                EscherRecordType type = child.GetHeader().GetRecordType();
                switch (type)
                {
                    case EscherRecordType.ChildAnchor:
                        s26l = (Escher26LWrapper)child;
                        break;
                    case EscherRecordType.Shape:
                        {
                            EscherSpRecord escherSp = (EscherSpRecord)child;
                            shape.Id = escherSp.GetShapeId();
                            // The group flag is tested before the OLE flag, so a record carrying
                            // both becomes a Group; only when neither is set is the stored type
                            // used.
                            if (escherSp.IsGroup())
                            {
                                shape.SetShapeType(ShapeType.Group);
                            }
                            else if (escherSp.IsOleShape())
                            {
                                shape.SetShapeType(ShapeType.OleObject);
                            }
                            else
                            {
                                shape.SetShapeType(escherSp.GetShapeType());
                            }
                            shape.FlipOrientation = escherSp.GetFlip();
                            break;
                        }
                    case EscherRecordType.ShapeOptions:
                    case EscherRecordType.ShapeOptionsEx:
                        {
                            EscherOptRecord fopt = (EscherOptRecord)child;
                            // Basic and extended option records both feed the same shape, in the
                            // order they appear.
                            foptConverter.Convert(fopt.GetEscherProperties(), shape);
                            break;
                        }
                    // These records are skipped on read and contribute nothing to the shape here.
                    case EscherRecordType.Textbox:
                    case EscherRecordType.Anchor:
                    case EscherRecordType.ClientAnchor:
                    case EscherRecordType.ClientData:
                    case EscherRecordType.ClientTextbox:
                        break;
                    case EscherRecordType.ShapeGroup:
                        {
                            EscherSpgrRecord spgr = (EscherSpgrRecord)child;
                            // Gives the shape the inner coordinate system its children are placed
                            // in.
                            shape.CoordOrigin = spgr.ToPointF();
                            shape.SetCoordSize(spgr.ToSizeF());
                            break;
                        }
                    default:
                        break;
                }
            }
            i++;
        }

        if (s26l != null)
        {
            // Converts the two anchor corners (x1, y1) and (x2, y2) into the shape's position and
            // size.
            ShapeBounds.ApplyTo(shape, s26l.GetX1(), s26l.GetY1(), s26l.GetX2(), s26l.GetY2());
        }
    }

    internal EscherSpContainer ConvertShape(ShapeBase shape, EscherShapeKind shapeKind)
    {
        // Create a container for this shape.
        EscherSpContainer spContainer = new EscherSpContainer();

        // For groups the coordinate record precedes the shape record in the container.
        if (shape.IsGroup)
        {
            // Group record first
            EscherSpgrRecord spgr = new EscherSpgrRecord();
            spgr.SetOrigin(shape.CoordOrigin);
            spgr.SetSize(shape.CoordSize);
            spContainer.GetChildren().Add(spgr);
        }

        EscherSpRecord sp = new EscherSpRecord();
        sp.SetShapeId(shape.Id);
        ShapeType shapeType = shape.ShapeType;

        // Groups are written as NonPrimitive and OLE objects and controls as Image; on read, the
        // group and OLE flags restore Group and OleObject.
        switch (shapeType)
        {
            case ShapeType.Group:
                sp.SetShapeType(ShapeType.NonPrimitive);
                break;
            case ShapeType.OleObject:
            case ShapeType.OleControl:
                sp.SetShapeType(ShapeType.Image);
                break;
            default:
                sp.SetShapeType(shape.ShapeType);
                break;
        }

        sp.SetGroup(shape.IsGroup);
        sp.SetBackground(shapeKind == EscherShapeKind.Background);
        sp.SetChild(shapeKind == EscherShapeKind.Child);
        sp.SetConnector(shape.IsConnector);
        // Only OLE shapes that are not inline carry the OLE flag.
        sp.SetOleShape(shape.IsOle ? !shape.IsInline : false);
        sp.SetHaveAnchor(!shape.IsGroup);
        sp.SetHaveSpt(true);
        sp.SetFlip(shape.FlipOrientation);

        // Attach the shape
        spContainer.GetChildren().Add(sp);

        // Two option records are filled together; each is added only if it received at least one
        // property, so empty option records are never written.
        EscherOptRecord objProperties = new EscherOptRecord(false);
        EscherOptRecord exObjProperties = new EscherOptRecord(true);

        // Encode the opt.
        foptConverter.Convert(shape, objProperties.GetEscherProperties(), exObjProperties.GetEscherProperties(), sp.IsChild());

        if (objProperties.GetEscherProperties().GetCount() > 0)
        {
            spContainer.GetChildren().Add(objProperties);
        }
        if (exObjProperties.GetEscherProperties().GetCount() > 0)
        {
            spContainer.GetChildren().Add(exObjProperties);
        }

        // An inline shape gets an anchor flagged inline and returns here, so it carries no client
        // data or textbox record.
        if (shapeKind == EscherShapeKind.InlineReal)
        {
            EscherClientAnchorRecord inlineAnchor = new EscherClientAnchorRecord();
            inlineAnchor.SetFlag(EscherClientAnchorFlags.Inline);
            spContainer.GetChildren().Add(inlineAnchor);
            return spContainer;
        }

        // Child shapes get no anchor; other shapes get either a child anchor holding their bounds
        // or an empty client anchor, depending on the new record's flags.
        if (!sp.IsChild())
        {
            if (sp.IsChildAnchored())
            {
                Escher26LWrapper s26 = new Escher26LWrapper();
                ShapeBounds bounds = ShapeBounds.FromShape(shape);
                // Bounds are truncated by the int cast, so a Left of 10.7 is stored as 10.
                s26.SetY1((int)bounds.Top);
                s26.SetX1((int)bounds.Left);
                s26.SetX2((int)bounds.Right);
                s26.SetY2((int)bounds.Bottom);
                spContainer.GetChildren().Add(s26);
            }
            else
            {
                EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord();
                spContainer.GetChildren().Add(clientAnchor);
            }
        }

        EscherClientDataRecord clientData = new EscherClientDataRecord();
        clientData.SetData(1);
        spContainer.GetChildren().Add(clientData);

        // A textbox record is written only when the shape has a nonzero text id.
        if (shape.Txid != 0)
        {
            EscherClientTextboxRecord clientTextbox = new EscherClientTextboxRecord();
            clientTextbox.SetTextId(shape.Txid);
            spContainer.GetChildren().Add(clientTextbox);
        }

        return spContainer;
    }

    /// <summary>
    /// Reads an inline shape and the picture records that follow it.
    /// </summary>
    internal static ShapeObject ConvertFromEscherForInline(BlipStore blipStore, BinaryReader reader, int startOffset)
    {
        // A zero offset means there is no inline shape, and an empty record collection is treated
        // the same way; both return null.
        if (startOffset == 0)
        {
            return null;
        }

        EscherRecordCollection collection = new EscherRecordCollection();
        collection.Load(reader, startOffset);

        if (collection.Count == 0)
        {
            return null;
        }

        // The first record must be the shape container, or the cast fails; the records after it
        // are scanned for picture entries.
        EscherSpContainer spContainer = (EscherSpContainer)collection.GetRecord(0);
        EscherBSERecord bseRec = null;
        BlipCollection blips = new BlipCollection();

        for (int index = 1; index < collection.Count; index++)
        {
            EscherRecord record = collection.GetRecord(index);
            if (record == null || record.GetHeader().GetRecordType() != EscherRecordType.Bse)
            {
                continue;
            }

            bseRec = (EscherBSERecord)record;
            // A BSE record without its own blip takes the blip record that immediately follows it.
            if (bseRec.GetBlip() == null && index + 1 < collection.Count && collection.GetRecord(index + 1) is EscherBlipRecord)
            {
                bseRec.SetBlip((EscherBlipRecord)collection.GetRecord(index + 1));
            }

            // Pictures are deduplicated by UID: an existing store entry is reused in place of the
            // new record, so blips refers to the store's record.
            EscherBSERecord existing = blipStore.FindBse(bseRec.GetBlip().GetUid());
            if (existing == null)
            {
                blipStore.AddBse(bseRec);
            }
            else
            {
                bseRec = existing;
            }
            ((BlipCollectionBase)blips).Add(bseRec);
        }

        // A converter built on only the blips found here, so the shape's picture references
        // resolve against them.
        ConverterServices services = new ConverterServices(blipStore.GetDocument(), blips, null);
        ShapeConverter shapeConverter = new ShapeConverter(services);
        ShapeObject shapeObj = shapeConverter.Convert(spContainer);
        shapeObj.TextWrappingStyle = TextWrappingStyle.Inline;
        return shapeObj;
    }

    /// <summary>
    /// Writes shape to stream in binary format.
    /// </summary>
    internal static void WriteEscher(ShapeBase shape, BinaryWriter writer)
    {
        // Shapes that need a dummy when inline get the fixed placeholder container instead of a
        // full conversion.
        if (shape.IsNeedDummyWhenInline)
        {
            WriteBlipRecord(shape, writer);
            return;
        }

        // standard rendering for other inline shapes
        WriteSpContainer(shape, writer);
    }

    /// <summary>
    /// Write a whole Escher container in byte.
    /// </summary>
    private static void WriteSpContainer(ShapeBase shape, BinaryWriter writer)
    {
        // Starts empty and reaches the converter through services; after the container is written,
        // its contents are written right behind it.
        BlipCollection blips = new BlipCollection();
        ConverterServices services = new ConverterServices(shape.Document, blips, null);

        ShapeConverter shapeConverter = new ShapeConverter(services);
        EscherSpContainer spContainer = shapeConverter.ConvertShape(shape, EscherShapeKind.InlineReal);

        // Taken before the container is written, so blips.Write receives the position where this
        // container starts.
        int fileOffsetInWord97Stream = (int)writer.BaseStream.Position;
        spContainer.Write(writer);
        blips.Write(writer, fileOffsetInWord97Stream);
    }

    private static void WriteBlipRecord(ShapeBase shape, BinaryWriter writer)
    {
        // A fixed container: image type, anchor flag, one set property in each option record, and
        // an inline client anchor, with no client data and no blips.
        EscherSpContainer spContainer = new EscherSpContainer();

        EscherSpRecord sp = new EscherSpRecord();
        sp.SetShapeId(shape.Id);
        sp.SetShapeType(ShapeType.Image);
        sp.SetHaveAnchor(true);
        sp.SetHaveSpt(true);
        spContainer.GetChildren().Add(sp);

        EscherOptRecord objProperties = new EscherOptRecord(false);
        objProperties.GetEscherProperties().AddProperty(0x7F, 0x01400040);
        spContainer.GetChildren().Add(objProperties);

        EscherOptRecord exObjProperties = new EscherOptRecord(true);
        exObjProperties.GetEscherProperties().AddProperty(0x53F, 0x10001);
        spContainer.GetChildren().Add(exObjProperties);

        EscherClientAnchorRecord clientAnchor = new EscherClientAnchorRecord();
        clientAnchor.SetFlag(EscherClientAnchorFlags.Inline);// For inline shape
        spContainer.GetChildren().Add(clientAnchor);

        spContainer.Write(writer);
    }
}
