/*
 * Writes one spreadsheet drawing object as XML through an XmlTextWriter. The constructor caches
 * the context's owner shape, the exporter, a horizontal resolution, an element prefix chosen by
 * anchor kind and the owner's preserved FeatureState. WriteShape and WriteShapeCompact open an
 * anchor element, write the anchor position for the context's ResolutionKind, write the body
 * elements and close with client data; all of that wrapper is skipped when the context is locked.
 * Body writers check the shape's RecordKind themselves and return early when it does not fit. Many
 * helpers go through GetRaw and IsChanged, so a part kept as raw markup and not flagged as changed
 * is written verbatim rather than rebuilt. Groups recurse by building a locked child context and a
 * new writer for each child.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal class ShapeXmlWriter4
{
    /// <summary>
    /// Source of the owner shape, anchor kind, lock flag, label, table and the other per-object
    /// values read throughout; group children get their own context.
    /// </summary>
    private CellContext2 context;

    /// <summary>
    /// Set once in the constructor; written as an attribute on the anchor element only for relative
    /// anchors.
    /// </summary>
    private string namespaceUri;

    /// <summary>
    /// Read from the table at construction and passed as the resolution to every
    /// CellTokenMapper.aknf(value, resolution) conversion in the anchor writers and for X values in
    /// WriteTransform.
    /// </summary>
    private int horizontalResolution;

    /// <summary>
    /// Same object as context.Owner; nearly every helper reads it rather than going back to the
    /// context.
    /// </summary>
    private CellStyle9 shape;

    /// <summary>
    /// Put in front of many element names; the constructor picks it by whether the anchor is
    /// relative.
    /// </summary>
    private string prefix;

    /// <summary>
    /// Preserved per-shape state read by GetRaw and IsChanged. It stays null when the owner has no
    /// Bounds; GetRaw then returns null and IsChanged returns true, so every part is generated.
    /// </summary>
    private FeatureState state;

    /// <summary>
    /// Handed to each child context that WriteGroup builds, so children export through the same
    /// exporter.
    /// </summary>
    private SheetExporter exporter;

    /// <summary>
    /// The prefix must be chosen here, before any write call, because every prefixed element name
    /// is built from it.
    /// </summary>
    internal ShapeXmlWriter4(CellContext2 context)
    {
        namespaceUri = RecordTableEnumerator.b("", 9);
        this.context = context;
        horizontalResolution = this.context.Table.zik.acym().rfs();
        shape = this.context.Owner;
        exporter = context.apgl;
        if (this.context.Kind == ResolutionKind.Relative)
        {
            prefix = RecordTableEnumerator.b("", 9);
        }
        else
        {
            prefix = RecordTableEnumerator.b("", 9);
        }

        // Owner.Bounds may be null; state is then left null and the raw-markup fallbacks are
        // disabled.
        if (context.Owner.Bounds != null)
        {
            state = context.Owner.Bounds.akrx;
        }
    }

    /// <summary>
    /// Writes the full object: anchor wrapper, anchor position, then chart frame, text box, group
    /// or drawing element, and client data last.
    /// </summary>
    internal void WriteShape(System.Xml.XmlTextWriter writer)
    {
        // Group children run with IsLocked set, so they write no anchor wrapper, position or
        // client data and only their body elements land inside the parent group.
        if (!context.IsLocked)
        {
            switch (context.Kind)
            {
                case ResolutionKind.Absolute:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                    break;
                case ResolutionKind.Relative:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                    // Only relative anchors carry the namespace attribute cached in the
                    // constructor.
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 15), namespaceUri);
                    break;
                case ResolutionKind.OneCell:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                    break;
                default:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 15));
                    break;
            }

            // The edit-mode attribute goes out only for two-cell anchors whose shape Mode() is not
            // Alignment5.TwoCell; other anchor kinds never get it.
            if (context.Kind == ResolutionKind.TwoCell && shape.Mode() != Alignment5.TwoCell)
            {
                string editMode = CellTokenMapper.aknf(shape.Mode());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 15), editMode);
            }

            WriteAnchor(writer);
        }

        // All four are called in turn and each returns early unless the shape's kind fits, so
        // their order fixes the order of any output.
        WriteChartFrame(writer);
        WriteTextBox(writer);
        WriteGroup(writer);
        WriteDrawingElement(writer);
        // Must match the condition at the top: the anchor element opened there is closed only
        // here.
        if (!context.IsLocked)
        {
            WriteClientData(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Same anchor wrapper as WriteShape, but the body is always WriteUserShape, whatever the
    /// shape's kind.
    /// </summary>
    internal void WriteShapeCompact(System.Xml.XmlTextWriter writer)
    {
        if (!context.IsLocked)
        {
            switch (context.Kind)
            {
                case ResolutionKind.Absolute:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                    break;
                case ResolutionKind.Relative:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 9), namespaceUri);
                    break;
                case ResolutionKind.OneCell:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                    break;
                default:
                    writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                    break;
            }

            if (context.Kind == ResolutionKind.TwoCell && shape.Mode() != Alignment5.TwoCell)
            {
                string editMode = CellTokenMapper.aknf(shape.Mode());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), editMode);
            }

            WriteAnchor(writer);
        }

        WriteUserShape(writer);
        if (!context.IsLocked)
        {
            WriteClientData(writer);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Only group shapes produce output. Non-visual and shape properties come first, then each
    /// child in order, all inside one group element.
    /// </summary>
    private void WriteGroup(System.Xml.XmlTextWriter writer)
    {
        if (shape.Source() != RecordKind.Group)
        {
            return;
        }

        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 11));
        WriteGroupNonVisualProperties(writer);
        WriteShapeProperties(writer);
        ContainerNode container = (ContainerNode)shape;
        // The children are taken as an array once and written in array order.
        CellStyle9[] children = container.ToArray();
        for (int i = 0; i < children.Length; i++)
        {
            CellStyle9 child = children[i];
            CellContext2 childContext = new CellContext2(exporter, child);
            // Locking the child context stops the child writer from opening its own anchor or
            // client data inside this group.
            childContext.IsLocked = true;
            ShapeXmlWriter4 childWriter = new ShapeXmlWriter4(childContext);
            // The child writes to the same XmlTextWriter, so its elements nest inside the
            // still-open group element.
            childWriter.WriteShape(writer);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes drawing properties, then either the preserved non-visual shape markup or a generated
    /// two-level element whose inner element gets an attribute only when the shape is hidden.
    /// </summary>
    private void WriteGroupNonVisualProperties(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 1));
        WriteDrawingProperties(writer);
        string raw = GetRaw(CellFlags.NonVisualShapeProperties);
        if (raw != null)
        {
            writer.WriteRaw(raw);
        }
        else
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 1));
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            if (shape.get_Hidden())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Relative anchors get no client data. Preserved markup wins; otherwise one element is
    /// written, with one attribute when the shape is not locked and another when it is not
    /// printable.
    /// </summary>
    private void WriteClientData(System.Xml.XmlTextWriter writer)
    {
        if (context.Kind == ResolutionKind.Relative)
        {
            return;
        }

        string raw = GetRaw(CellFlags.ClientData);
        if (raw != null)
        {
            writer.WriteRaw(raw);
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        if (!shape.IsLocked())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        }

        if (!shape.IsPrintable())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// True only when the preserved state exists, has a context and that context's wae flag is set,
    /// and the shape is a Line record or its Style2 is the line or one of the listed connector
    /// presets. The checks read the shape field.
    /// </summary>
    private bool IsLineShape(CellStyle9 item)
    {
        if (shape.Bounds == null || shape.Bounds.akrx == null || shape.Bounds.akrx.context == null || !shape.Bounds.akrx.context.wae)
        {
            return false;
        }

        if (shape.Source() == RecordKind.Line)
        {
            return true;
        }

        switch (shape.Style2())
        {
            case ShapeKind5.Line:
            case ShapeKind5.StraightConnector1:
            case ShapeKind5.BentConnector2:
            case ShapeKind5.BentConnector3:
            case ShapeKind5.BentConnector4:
            case ShapeKind5.BentConnector5:
            case ShapeKind5.CurvedConnector2:
            case ShapeKind5.CurvedConnector3:
            case ShapeKind5.CurvedConnector4:
            case ShapeKind5.CurvedConnector5:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Text boxes never pass. Pictures and shapes for which CellTokenMapper.aknf(shape) is true go
    /// on; any other shape goes on only when it is not a group and its Style2 is NotPrimitive.
    /// </summary>
    private void WriteDrawingElement(System.Xml.XmlTextWriter writer)
    {
        if (shape.Source() == RecordKind.TextBox)
        {
            return;
        }

        if (shape.Source() != RecordKind.Picture && !CellTokenMapper.aknf(shape))
        {
            if (shape.Source() == RecordKind.Group)
            {
                return;
            }

            if (shape.Style2() != ShapeKind5.NotPrimitive)
            {
                return;
            }
        }

        // The result chooses the element name and whether a blip fill follows, so it is computed
        // once for both uses.
        bool isLine = IsLineShape(shape);
        if (!isLine)
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 11));
        }
        else
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 11));
        }

        WriteShapeAttributes(writer);
        WriteNonVisualProperties(writer);
        WriteShapeProperties(writer);
        WriteShapeStyle(writer);
        // Line shapes get no blip fill; all others get one, which may be raw markup or
        // regenerated.
        if (!isLine)
        {
            WriteBlipFill(writer);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Body used by WriteShapeCompact: attributes, non-visual properties, user-shape properties,
    /// then the frame and text body, always in that order.
    /// </summary>
    private void WriteUserShape(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 11));
        WriteShapeAttributes(writer);
        WriteNonVisualProperties(writer);
        WriteUserShapeProperties(writer);
        WriteUserShapeBody(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Nothing is written when the shape has no fill spec. Otherwise four child elements go inside
    /// one wrapper, each with its aqec text as an attribute and its aqed colour written by
    /// EffectWriter.apji with -1. The order is aqdx, aqdz, aqea, then aqdy.
    /// </summary>
    private void WriteShapeStyle(System.Xml.XmlTextWriter writer)
    {
        FillSpec3 style = shape.GetFill();
        if (style == null)
        {
            return;
        }

        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 15));
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), style.aqdx.aqec);
        EffectWriter.apji(writer, style.aqdx.aqed, -1, context.Table.zik);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), style.aqdz.aqec);
        EffectWriter.apji(writer, style.aqdz.aqed, -1, context.Table.zik);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), style.aqea.aqec);
        EffectWriter.apji(writer, style.aqea.aqed, -1, context.Table.zik);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 15));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 15), style.aqdy.aqec);
        EffectWriter.apji(writer, style.aqdy.aqed, -1, context.Table.zik);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// IsLineShape is asked twice: once for the element name and once to decide whether generated
    /// properties follow when no raw markup was kept.
    /// </summary>
    private void WriteNonVisualProperties(System.Xml.XmlTextWriter writer)
    {
        if (!IsLineShape(shape))
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 13));
        }
        else
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 13));
        }

        WriteDrawingProperties(writer);
        string raw = GetRaw(CellFlags.NonVisualShapeProperties);
        if (raw != null)
        {
            writer.WriteRaw(raw);
        }
        else if (!IsLineShape(shape))
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 13));
            // Pictures add an attribute to the outer generated element and another to the inner
            // one; hidden shapes add a further attribute to the inner one.
            if (shape.Source() == RecordKind.Picture)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 13));
            if (shape.get_Hidden())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
            }

            if (shape.Source() == RecordKind.Picture)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 13), RecordTableEnumerator.b("", 13));
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// With no current store an empty element is written. Non-pictures build the descriptor from
    /// the store. Pictures build it from the shape as a PageNode and use WriteRecord only when the
    /// store has no Name and a positive Extent; otherwise they use WriteSheetData.
    /// </summary>
    private void WriteImageData(System.Xml.XmlTextWriter writer)
    {
        SheetRow store = shape.CurrentStore();
        if (store == null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 8), null);
            return;
        }

        ElementDescriptor descriptor;
        if (shape.Source() != RecordKind.Picture)
        {
            descriptor = ElementDescriptor.Create(store, context.Table.zik);
            SheetXmlWriter2.WriteSheetData(writer, descriptor);
            return;
        }

        descriptor = ElementDescriptor.Create((PageNode)shape, context.Table.zik);
        if (store.Name() == null && store.Extent() > 0)
        {
            SheetXmlWriter2.WriteRecord(writer, descriptor);
            return;
        }

        SheetXmlWriter2.WriteSheetData(writer, descriptor);
    }

    /// <summary>
    /// Builds the frame's fill and text block from the shape's editor and outline. The nesting is
    /// one outer element, one containing element, and one element carrying the size and flags, into
    /// which the line, effects, outline effect and the two fill-name elements go. The text element
    /// is then written inside the containing element.
    /// </summary>
    private void WriteFillAndText(System.Xml.XmlTextWriter writer)
    {
        FillSpec fill = shape.CreateEditor();
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        // The optional name element goes first and only when FillSpec.atwx maps atxi() to a
        // non-null name.
        string fillName = FillSpec.atwx(fill.atxi());
        if (fillName != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), fillName);
            writer.WriteEndElement();
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        // atxa() is scaled by 100 and written as text; for example 11 becomes 1100.
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString(fill.atxa() * 100));
        if (fill.atxc())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }

        if (fill.atxb())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }

        if (fill.atxd())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }

        // The spacing attribute depends on the spacing ratio. Below 1 it is half the shortfall:
        // size 11 and ratio 0.8 give (int)(1100 × -0.2 / 2) = -110. Exactly 1 writes a fixed
        // value. Above 1 it is the full excess: ratio 1.5 gives (int)(1100 × 0.5) = 550.
        double spacing = fill.atxh();
        if (spacing < 1d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(fill.atxa() * 100 * (spacing - 1d) / 2d)));
        }
        else if (spacing == 1d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), RecordTableEnumerator.b("", 1));
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(fill.atxa() * 100 * (spacing - 1d))));
        }

        WriteLine(writer);
        WriteEffects(writer);
        ArcGeometry outline = shape.CreateOutline();
        // The outline block is written only when alqj() is true. Its distance is the length of the
        // (alpx, alpy) offset: offsets 3 and 4 give 5, which is then multiplied by EmusPerPoint.
        if (outline.alqj())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            double offsetX = outline.alpx();
            double offsetY = outline.alpy();
            double distance = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(distance * SpreadsheetConstants.EmusPerPoint)));
            string alignment = RecordTableEnumerator.b("", 1);
            double direction = 0d;
            // Direction is the angle of the offset in degrees, 0 to under 360. A zero X offset
            // gives 90 or -90 by the sign of Y. X=1, Y=-1 gives atan(-1) = -45, plus 360 = 315.
            // X=-1, Y=1 gives -45 + 180 = 135. X=-1, Y=-1 gives 45 + 180 = 225 and also changes
            // the alignment default.
            if (offsetX == 0d)
            {
                if (offsetY > 0d)
                {
                    direction = 90d;
                }
                else
                {
                    direction = -90d;
                }
            }
            else
            {
                direction = Math.Atan(offsetY / offsetX) / Math.PI * 180d;
                if (offsetX > 0d)
                {
                    if (offsetY < 0d)
                    {
                        direction += 360d;
                    }
                }
                else if (offsetY >= 0d)
                {
                    direction += 180d;
                }
                else
                {
                    alignment = RecordTableEnumerator.b("", 1);
                    direction += 180d;
                }
            }

            // The angle in degrees is scaled by SpreadsheetConstants.MillisecondsPerMinute and
            // truncated to int.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(direction * SpreadsheetConstants.MillisecondsPerMinute)));
            double scaleX = outline.alqb();
            // Each scale factor is written only when it differs from 1, scaled by MaxScaleFactor.
            if (scaleX != 1d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(scaleX * SpreadsheetConstants.MaxScaleFactor)));
            }

            double scaleY = outline.alpt();
            if (scaleY != 1d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(scaleY * SpreadsheetConstants.MaxScaleFactor)));
            }

            double skew = outline.alqc();
            // A non-zero skew is turned into an angle with atan; skew 1 gives 45 degrees before
            // scaling. It also replaces the alignment.
            if (skew != 0d)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(Math.Atan(skew) / Math.PI * 180d * SpreadsheetConstants.MillisecondsPerMinute)));
                alignment = RecordTableEnumerator.b("", 1);
            }

            // The nine sign combinations of alqh() and alqi() each set the alignment, so this
            // block always overrides the choices made above.
            double horizontal = outline.alqh();
            double vertical = outline.alqi();
            if (horizontal > 0d)
            {
                if (vertical > 0d)
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
                else if (vertical != 0d)
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
                else
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
            }
            else if (horizontal != 0d)
            {
                if (vertical > 0d)
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
                else if (vertical != 0d)
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
                else
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
            }
            else
            {
                if (vertical > 0d)
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
                else if (vertical != 0d)
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
                else
                {
                    alignment = RecordTableEnumerator.b("", 1);
                }
            }

            // The alignment attribute is skipped when the chosen text is empty.
            if (alignment != "")
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 1), alignment);
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            // Innermost colour element: its value comes from alpu(), and a child holds alpw()
            // scaled by MaxScaleFactor.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.aknf(outline.alpu()));
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString((int)(outline.alpw() * SpreadsheetConstants.MaxScaleFactor)));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        // When atwx() is non-null the same name is written on two consecutive elements.
        if (fill.atwx() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), fill.atwx());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 1));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 1), fill.atwx());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        // The text element holds atwz() with every occurrence of one token removed.
        writer.WriteElementString(RecordTableEnumerator.b("", 1), fill.atwz().Replace(RecordTableEnumerator.b("", 1), ""));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// When unchanged, the preserved markup is written if present and nothing is written otherwise.
    /// When changed, the element is rebuilt from the blip and image data.
    /// </summary>
    private void WriteBlipFill(System.Xml.XmlTextWriter writer)
    {
        if (!IsChanged(CellFlags.BlipFill))
        {
            TryWriteRaw(CellFlags.BlipFill, writer);
            return;
        }

        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 11));
        WriteBlip(writer);
        WriteImageData(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Frame properties come before the fill-and-text block inside the body element.
    /// </summary>
    private void WriteUserShapeBody(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 10));
        WriteFrameProperties(writer);
        WriteFillAndText(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Anchor and padding attributes are written only when they are not Brush2.Default. The
    /// compression value is replaced when the store exists and is not Visible. The four layout
    /// edges are written only when the layout is not Visible.
    /// </summary>
    private void WriteBlip(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 19));
        if (shape.Anchor() != Brush2.Default)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.TextDirectionToName(shape.Anchor()));
        }

        if (shape.Padding() != Brush2.Default)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.TextDirectionToName(shape.Padding()));
        }

        string compression = RecordTableEnumerator.b("", 19);
        SheetRow store = shape.CurrentStore();
        if (store != null && !store.Visible)
        {
            compression = RecordTableEnumerator.b("", 19);
        }

        writer.WriteAttributeString(RecordTableEnumerator.b("", 19), compression);
        ShapeFormat5 layout = shape.Layout;
        if (!layout.Visible())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.ToInvariantString(layout.LeftEmu()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.ToInvariantString(layout.WidthEmu()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.ToInvariantString(layout.TopEmu()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 19), CellTokenMapper.ToInvariantString(layout.HeightEmu()));
        }

        // Store-based attributes need a store: the end kind is written when it is not None, and
        // the style only when it is not None and maps to a non-null name.
        if (store != null)
        {
            if (store.EndKind() != Alignment7.None)
            {
                string endKind = CellTokenMapper.OperatorToText(store.EndKind());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 19), endKind);
            }

            if (store.Style() != BorderStyle9.None)
            {
                string style = CellTokenMapper.aknf(store.Style());
                if (style != null)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 19), style);
                }
            }
        }

        // A locked layout adds an empty child element after the attributes.
        if (layout.Locked())
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 19), null);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the frame's transform-like element, the preset geometry with adjustments and, when
    /// ShapeMetrics reports 3-D data, the scene and shape 3-D elements.
    /// </summary>
    private void WriteFrameProperties(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
        ShapeFormat5 layout = shape.Layout;
        if (!layout.Visible())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(layout.LeftEmu()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(layout.WidthEmu()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(layout.TopEmu()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString(layout.HeightEmu()));
        }

        if (layout.Locked())
        {
            writer.WriteElementString(RecordTableEnumerator.b("", 11), null);
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 11));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.akng(shape.Style2()));
        // Adjustments come from the shape's protection table; rjq() gives the count, and the
        // wrapper element is written only when that count is positive.
        ColorScheme adjustments = shape.get_Protection();
        int count = adjustments.rjq();
        if (count > 0)
        {
            int index = 1;
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            // Ids 327 to 336, ten in all, are visited in order. Absent ids are skipped and do not
            // advance the index, so the names present are numbered 1, 2, … without gaps.
            for (int id = 327; id <= 336; id++)
            {
                if (!adjustments.rjs(id))
                {
                    continue;
                }

                int value = adjustments.rjo(id);
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                // With a single adjustment the name is a fixed text with no number; with more, the
                // running index is appended.
                if (count <= 1)
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                }
                else
                {
                    writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11) + index);
                }

                // Values are rescaled from a 21600 base to a 100000 base and truncated: 10800
                // becomes 50000 and 5400 becomes 25000.
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11) + CellTokenMapper.ToInvariantString((int)(value / 21600d * 100000d)));
                writer.WriteEndElement();
                index++;
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        // ShapeMetrics is built from the shape; hnv() decides whether any 3-D output is written.
        ShapeMetrics metrics = new ShapeMetrics(shape);
        if (metrics.hnv())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            string camera = RecordTableEnumerator.b("", 11);
            double first = metrics.hok();
            double second = metrics.hol();
            double third = metrics.hom();
            // The camera name is chosen by the signs of hok(), hol() and hom(). Sign patterns not
            // matched keep the default set above.
            if (first > 0d)
            {
                if (second > 0d)
                {
                    if (third > 0d)
                    {
                        camera = RecordTableEnumerator.b("", 11);
                    }
                }
                else if (second == 0d)
                {
                    camera = RecordTableEnumerator.b("", 11);
                }
            }
            else if (first != 0d)
            {
                if (!(second > 0d) && second != 0d)
                {
                    if (third > 0d)
                    {
                        camera = RecordTableEnumerator.b("", 11);
                    }
                    else
                    {
                        camera = RecordTableEnumerator.b("", 11);
                    }
                }
            }
            else if (second == 0d)
            {
                camera = RecordTableEnumerator.b("", 11);
            }

            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), camera);
            // The rotation element is written only when either angle is non-zero.
            if (metrics.hoa() != 0d || metrics.hnz() != 0d)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                double latitude = metrics.hoa();
                // A positive latitude is mirrored, so 30 becomes 330. A negative longitude is
                // wrapped, so -45 becomes 315. Both are then scaled by MillisecondsPerMinute.
                if (latitude > 0d)
                {
                    latitude = 360d - latitude;
                }

                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString((int)(latitude * SpreadsheetConstants.MillisecondsPerMinute)));
                double longitude = metrics.hnz();
                if (longitude < 0d)
                {
                    longitude += 360d;
                }

                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString((int)(longitude * SpreadsheetConstants.MillisecondsPerMinute)));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), RecordTableEnumerator.b("", 11));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            string rig = RecordTableEnumerator.b("", 11);
            // The rig name has a default, which is replaced when hpe() is false.
            if (!metrics.hpe())
            {
                rig = RecordTableEnumerator.b("", 11);
            }

            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), rig);
            string lightDirection = RecordTableEnumerator.b("", 11);
            int depth = metrics.hos();
            int contour = metrics.hot();
            // The light direction depends on the signs of hos() and hot(). A positive depth
            // changes it only when the contour is positive; a zero depth picks by the contour's
            // sign; a negative depth keeps the default.
            if (depth > 0)
            {
                if (contour > 0)
                {
                    lightDirection = RecordTableEnumerator.b("", 11);
                }
            }
            else if (depth == 0 && contour != 0)
            {
                if (contour > 0)
                {
                    lightDirection = RecordTableEnumerator.b("", 11);
                }
                else
                {
                    lightDirection = RecordTableEnumerator.b("", 11);
                }
            }

            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), lightDirection);
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 11));
            // The depth value is hns() multiplied by EmusPerPoint, truncated, and then 27000 is
            // subtracted; hnw() chooses between two fixed texts for the next attribute.
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.ToInvariantString((int)(metrics.hns() * SpreadsheetConstants.EmusPerPoint) - 27000));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 11), metrics.hnw() ? RecordTableEnumerator.b("", 11) : RecordTableEnumerator.b("", 11));
            Color extrusionColor = metrics.hnu();
            // The colour child is written only for a non-empty Color.
            if (!extrusionColor.IsEmpty)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                writer.WriteStartElement(RecordTableEnumerator.b("", 11));
                writer.WriteAttributeString(RecordTableEnumerator.b("", 11), CellTokenMapper.aknf(extrusionColor));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only text boxes produce output. Their order is attributes, non-visual properties, text body,
    /// then shape properties.
    /// </summary>
    private void WriteTextBox(System.Xml.XmlTextWriter writer)
    {
        if (context.Owner.Source() != RecordKind.TextBox)
        {
            return;
        }

        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 19));
        WriteShapeAttributes(writer);
        WriteTextBoxNonVisualProperties(writer);
        WriteTextBody(writer);
        WriteShapeProperties(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the transform: rotation and flip attributes, then the offset and extent elements,
    /// and, for shapes whose IsEmpty() is true, the child offset and extent taken from the
    /// container's bounds.
    /// </summary>
    private void WriteTransform(System.Xml.XmlTextWriter writer)
    {
        int verticalResolution;
        int offsetX;
        int offsetY;
        int extentX;
        int extentY;
        bool flipHorizontal = shape.GetView().atzd().alqv();
        bool flipVertical = shape.GetView().atzd().alrb();
        // Charts use a prefixed element name; every other kind uses the bare name.
        if (shape.Source() != RecordKind.Chart)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        }
        else
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 0));
        }

        // Rotation is written only when non-zero, in units of 1/60000 degree: 45 degrees becomes
        // 2700000.
        if (shape.get_RotationDegrees() != 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString((int)(shape.get_RotationDegrees() * 60000d)));
        }

        if (flipVertical)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }

        if (flipHorizontal)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), RecordTableEnumerator.b("", 0));
        }

        verticalResolution = context.Table.zik.acym().rdr();
        // A shape inside a parent view is placed in the parent's coordinate space. Each coordinate
        // is scaled by a parent bound divided by 4000, rounded by adding 0.5 and truncating, and
        // the offsets are then shifted. For example, efi() = 1000 with Top = 8000 gives 2000.5,
        // which becomes 2000, plus the parent's Left.
        if (shape.HasParentView())
        {
            Units units = shape.GetView().atzc();
            ContainerNode parent = (ContainerNode)shape.GetContext();
            offsetX = (int)(units.efi() * (parent.ExtraData().Top / 4000d) + 0.5) + parent.ExtraData().Left;
            offsetY = (int)(units.efg() * (parent.ExtraData().Bottom / 4000d) + 0.5) + parent.ExtraData().Right;
            extentX = (int)(units.efl() * (parent.ExtraData().Top / 4000d) + 0.5);
            extentY = (int)(units.eez() * (parent.ExtraData().Bottom / 4000d) + 0.5);
        }
        else
        {
            // Top-level shapes with a non-relative anchor convert their twip offsets directly. X
            // uses the horizontal resolution and Y uses the vertical resolution read above.
            if (context.Kind != ResolutionKind.Relative)
            {
                offsetX = CellTokenMapper.aknf(shape.GetEndOffsetTwips(), horizontalResolution);
                offsetY = CellTokenMapper.aknf(shape.GetAlignedOffset(), verticalResolution);
            }
            else
            {
                int left;
                int top;
                int right;
                int bottom;
                shape.GetBounds(out left, out top, out right, out bottom);
                // Relative anchors turn the left and top bounds into fractions of 4000 capped at
                // 1, then take that share of the formula's width or height. Left 2000 gives 0.5 ×
                // width.
                double relativeX = Math.Min(1d, left / 4000d);
                double relativeY = Math.Min(1d, top / 4000d);
                double x = relativeX * context.Formula.pqp().GetWidthTwips();
                offsetX = CellTokenMapper.aknf((int)x, horizontalResolution);
                double y = relativeY * context.Formula.pqp().GetHeightTwips();
                offsetY = CellTokenMapper.aknf((int)y, verticalResolution);
            }

            extentX = CellTokenMapper.aknf(shape.GetWidthTwips(), horizontalResolution);
            // Negative converted extents are clamped to 0; offsets are not clamped.
            if (extentX < 0)
            {
                extentX = 0;
            }

            extentY = CellTokenMapper.aknf(shape.GetHeightTwips(), verticalResolution);
            if (extentY < 0)
            {
                extentY = 0;
            }
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(offsetX));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(offsetY));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 0));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(extentX));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(extentY));
        writer.WriteEndElement();
        // IsEmpty() shapes are cast to ContainerNode. The second pair of elements is written with
        // Left and Right in the first element and Top and Bottom in the second.
        if (shape.IsEmpty())
        {
            RectangleBounds childBounds = ((ContainerNode)shape).ExtraData();
            writer.WriteStartElement(RecordTableEnumerator.b("", 0));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(childBounds.Left));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(childBounds.Right));
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", 0));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(childBounds.Top));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 0), CellTokenMapper.ToInvariantString(childBounds.Bottom));
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one point element with x and y as invariant-culture attributes.
    /// </summary>
    private void WritePoint(System.Xml.XmlTextWriter writer, int x, int y)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 1));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString(x));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 1), CellTokenMapper.ToInvariantString(y));
        writer.WriteEndElement();
    }

    private void WriteGeometry(System.Xml.XmlTextWriter writer)
    {
        // Any Style2 other than NotPrimitive is written as a preset. A preset that
        // DecodeExtendedCharacter cannot map is written under a fixed fallback name; guides come
        // from the protection table's pairs.
        if (shape.Style2() != ShapeKind5.NotPrimitive)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
            AlphaSetting preset = CellTokenMapper.DecodeExtendedCharacter(shape.Style2());
            if (preset == AlphaSetting.Unknown)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }
            else
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), CellTokenMapper.akoe(preset));
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
            foreach (TextPair guide in shape.get_Protection().rjm())
            {
                WriteGuide(writer, guide);
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        // Custom geometry: LayoutItems() runs before the loop reads the path list, and each path
        // writes its flags and size followed by its commands.
        LayoutEngine2 layout = shape.Layout();
        ArrayList paths = layout.Items;
        layout.LayoutItems();
        for (int pathIndex = 0; pathIndex < paths.Count; pathIndex++)
        {
            Glyph path = (Glyph)paths[pathIndex];
            writer.WriteStartElement(RecordTableEnumerator.b("", 9));
            // The first flag is written when ahjw is set, the mode when ahjx is not Normal, and
            // another attribute when ahjy is false.
            if (path.ahjw)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }

            if (path.ahjx != ShapeAlignment.Normal)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), ErrorConverter.vyi(path.ahjx));
            }

            if (!path.ahjy)
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
            }

            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), CellTokenMapper.ToInvariantString((float)path.ahjz));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 9), CellTokenMapper.ToInvariantString((float)path.ahka));
            for (int commandIndex = 0; commandIndex < path.ahkc().Count; commandIndex++)
            {
                ParsedFormula command = (ParsedFormula)path.ahkc()[commandIndex];
                Point point;
                // MoveTo reads token 0, LineTo reads token 1, and CubicBezierTo reads tokens 1 to
                // 3 as points; Close writes an empty element. Commands of any other owner are
                // skipped.
                switch (command.Owner())
                {
                    case FormulaOwner.LineTo:
                        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                        point = (Point)command.Tokens()[1];
                        WritePoint(writer, point.X, point.Y);
                        writer.WriteEndElement();
                        break;
                    case FormulaOwner.CubicBezierTo:
                        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                        point = (Point)command.Tokens()[1];
                        WritePoint(writer, point.X, point.Y);
                        point = (Point)command.Tokens()[2];
                        WritePoint(writer, point.X, point.Y);
                        point = (Point)command.Tokens()[3];
                        WritePoint(writer, point.X, point.Y);
                        writer.WriteEndElement();
                        break;
                    case FormulaOwner.MoveTo:
                        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                        point = (Point)command.Tokens()[0];
                        WritePoint(writer, point.X, point.Y);
                        writer.WriteEndElement();
                        break;
                    case FormulaOwner.Close:
                        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
                        writer.WriteEndElement();
                        break;
                }
            }

            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// A guide is written only when both its name and its formula text are non-null.
    /// </summary>
    private void WriteGuide(System.Xml.XmlTextWriter writer, TextPair guide)
    {
        if (guide.First != null && guide.Second != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 17));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), guide.First);
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), guide.Second);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Changes the shape before writing: when the fill kind is 0 and ayen is set, the fill becomes
    /// RGB white. The change stays on the shape after this call.
    /// </summary>
    private void WriteEffects(System.Xml.XmlTextWriter writer)
    {
        if ((int)shape.get_Cell().ayeo() == 0 && shape.get_Cell().ayen)
        {
            shape.get_Cell().ayep(ColorKind.Rgb);
            shape.get_Cell().ayep().arjp(Color.White);
        }

        EffectWriter effectWriter = new EffectWriter(context);
        effectWriter.apjk(writer, shape.get_Cell());
    }

    /// <summary>
    /// The order is transform, geometry, effects, line, then the preserved extras. IsEmpty() shapes
    /// skip geometry and line.
    /// </summary>
    private void WriteShapeProperties(System.Xml.XmlTextWriter writer)
    {
        if (!shape.IsEmpty())
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 14));
        }
        else
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 14));
        }

        // A preserved black-and-white mode is copied onto the element as an attribute.
        string blackWhiteMode = GetRaw(CellFlags.BlackWhiteMode);
        if (blackWhiteMode != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 14), blackWhiteMode);
        }

        WriteTransform(writer);
        if (!shape.IsEmpty())
        {
            WriteGeometry(writer);
        }

        WriteEffects(writer);
        if (!shape.IsEmpty())
        {
            WriteLine(writer);
        }

        WriteEffectExtras(writer);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the transform, an element with one fixed attribute, and an empty element; the shape
    /// itself adds nothing beyond its transform.
    /// </summary>
    private void WriteUserShapeProperties(System.Xml.XmlTextWriter writer)
    {
        if (shape.IsEmpty())
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 14));
        }
        else
        {
            writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 14));
        }

        WriteTransform(writer);
        writer.WriteStartElement(RecordTableEnumerator.b("", 14), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 14), RecordTableEnumerator.b("", 14));
        writer.WriteEndElement();
        writer.WriteElementString(RecordTableEnumerator.b("", 14), null);
        writer.WriteEndElement();
    }

    /// <summary>
    /// A preserved effect list wins over an effect DAG, so at most one of the two is written. The
    /// 3-D and extension parts follow in a fixed order.
    /// </summary>
    private void WriteEffectExtras(System.Xml.XmlTextWriter writer)
    {
        if (!TryWriteRaw(CellFlags.EffectList, writer))
        {
            TryWriteRaw(CellFlags.EffectDag, writer);
        }

        TryWriteRaw(CellFlags.Scene3D, writer);
        TryWriteRaw(CellFlags.Shape3D, writer);
        TryWriteRaw(CellFlags.ShapeExtensions, writer);
    }

    /// <summary>
    /// Returns true only when preserved markup existed and was written.
    /// </summary>
    private bool TryWriteRaw(CellFlags flag, System.Xml.XmlTextWriter writer)
    {
        string raw = GetRaw(flag);
        if (raw != null)
        {
            writer.WriteRaw(raw);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Width and compound type are rebuilt from the shape's appearance when changed and otherwise
    /// taken from preserved markup. Cap and pen alignment come only from preserved markup.
    /// </summary>
    private void WriteLineAttributes(System.Xml.XmlTextWriter writer)
    {
        string width = GetRaw(CellFlags.LineWidth);
        if (IsChanged(CellFlags.LineWidth))
        {
            width = CellTokenMapper.ToInvariantString(CellTokenMapper.akng(shape.get_Appearance().LineWidth()));
        }

        if (width != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), width);
        }

        string cap = GetRaw(CellFlags.LineCap);
        if (cap != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), cap);
        }

        string compound = GetRaw(CellFlags.CompoundLine);
        if (IsChanged(CellFlags.CompoundLine))
        {
            compound = CellTokenMapper.akoe(shape.get_Appearance().Alignment());
        }

        if (compound != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), compound);
        }

        string alignment = GetRaw(CellFlags.PenAlignment);
        if (alignment != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 15), alignment);
        }
    }

    /// <summary>
    /// When unchanged, the first preserved fill found among no-fill, gradient and solid is written.
    /// </summary>
    private void WriteLineFill(System.Xml.XmlTextWriter writer)
    {
        if (!IsChanged(CellFlags.LineSolidFill))
        {
            if (TryWriteRaw(CellFlags.LineNoFill, writer))
            {
                return;
            }

            if (TryWriteRaw(CellFlags.LineGradientFill, writer))
            {
                return;
            }

            TryWriteRaw(CellFlags.LineSolidFill, writer);
            return;
        }

        // Rebuilt fills with a colour or opacity flag write nothing when the opacity is 1 and the
        // colour counts as none. Otherwise a colour and an alpha are written only where they
        // apply.
        if (shape.get_Appearance().ReadFlag(FlagKey.LineColor) || shape.get_Appearance().ReadFlag(FlagKey.LineOpacity))
        {
            Color color = shape.get_Appearance().FillColor();
            bool noColor = ColorHelper.adjm(color);
            double opacity = shape.get_Appearance().Opacity();
            if (opacity == 1d && noColor)
            {
                return;
            }

            writer.WriteStartElement(RecordTableEnumerator.b("", 16));
            if (!noColor)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                // Substring(2) drops the first two characters of the formatted ARGB value.
                string colorText = NumberFormatter3.ardm(color.ToArgb()).Substring(2);
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), colorText);
            }

            if (opacity != 1d)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", 16));
                // Opacity is scaled to 100000: 0.5 becomes 50000.
                int alpha = (int)(100000d * shape.get_Appearance().Opacity());
                writer.WriteAttributeString(RecordTableEnumerator.b("", 16), CellTokenMapper.ToInvariantString(alpha));
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }

        // With neither flag set, a fixed fill is written only for visible lines whose Style2
        // passes CellTokenMapper.aknf.
        if (shape.get_Appearance().Visible() && CellTokenMapper.aknf(shape.Style2()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 16));
            writer.WriteStartElement(RecordTableEnumerator.b("", 16));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// A changed dash writes nothing for Solid and otherwise writes the preset name. Unchanged
    /// dashes prefer preserved custom dash markup over preserved preset markup.
    /// </summary>
    private void WriteLineDash(System.Xml.XmlTextWriter writer)
    {
        if (IsChanged(CellFlags.PresetDash))
        {
            if (shape.get_Appearance().Anchor() == AlignmentKind6.Solid)
            {
                return;
            }

            string dash = CellTokenMapper.akng(shape.get_Appearance().Anchor());
            writer.WriteStartElement(RecordTableEnumerator.b("", 8));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), dash);
            writer.WriteEndElement();
            return;
        }

        if (TryWriteRaw(CellFlags.CustomDash, writer))
        {
            return;
        }

        TryWriteRaw(CellFlags.PresetDash, writer);
    }

    /// <summary>
    /// Every preserved join present is written in this order, followed by the line extensions.
    /// </summary>
    private void WriteLineJoin(System.Xml.XmlTextWriter writer)
    {
        TryWriteRaw(CellFlags.MiterJoin, writer);
        TryWriteRaw(CellFlags.RoundJoin, writer);
        TryWriteRaw(CellFlags.BevelJoin, writer);
        TryWriteRaw(CellFlags.LineExtensions, writer);
    }

    /// <summary>
    /// A visible line gets attributes, fill, dash, joins and both ends. An invisible line gets only
    /// the attributes and an empty child element.
    /// </summary>
    private void WriteLine(System.Xml.XmlTextWriter writer)
    {
        if (shape.get_Appearance().Visible())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 10));
            WriteLineAttributes(writer);
            WriteLineFill(writer);
            WriteLineDash(writer);
            WriteLineJoin(writer);
            WriteLineEnd(writer, true);
            WriteLineEnd(writer, false);
            writer.WriteEndElement();
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 10));
        WriteLineAttributes(writer);
        writer.WriteElementString(RecordTableEnumerator.b("", 10), null);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the head end or the tail end. Nothing is written when the style is None. Width and
    /// length are included only when the appearance store holds keys 466 and 467.
    /// </summary>
    private void WriteLineEnd(System.Xml.XmlTextWriter writer, bool isHead)
    {
        ShapeFormat3 appearance = shape.get_Appearance();
        AlignmentKind7 style;
        object width = null;
        object length = null;
        string suffix;
        if (isHead)
        {
            style = appearance.BeginStyle();
            if (appearance.Store()[(ushort)466] != null)
            {
                width = appearance.BeginWidth();
            }

            if (appearance.Store()[(ushort)467] != null)
            {
                length = appearance.BeginLength();
            }

            suffix = RecordTableEnumerator.b("", 10);
        }
        else
        {
            style = appearance.EndStyle();
            if (appearance.Store()[(ushort)466] != null)
            {
                width = appearance.EndWidth();
            }

            if (appearance.Store()[(ushort)467] != null)
            {
                length = appearance.EndLength();
            }

            suffix = RecordTableEnumerator.b("", 10);
        }

        if (style == AlignmentKind7.None)
        {
            return;
        }

        // The element name is a shared base with the head or tail suffix appended.
        writer.WriteStartElement(RecordTableEnumerator.b("", 10) + suffix, null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", 10), CellTokenMapper.DescribeAlignment(style));
        if (width != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), CellTokenMapper.aknf((ArrowWidth)width));
        }

        if (length != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 10), CellTokenMapper.DescribeState((AngleValue)length));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// The body-properties element carries context.Label, under an attribute name chosen by
    /// context.apgg. Preserved border colours and raw strings from eea go inside it; the insets
    /// follow, and unlocked shapes also get an empty nested pair.
    /// </summary>
    private void WriteTextBody(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 5));
        writer.WriteStartElement(RecordTableEnumerator.b("", 5));
        if (!context.apgg)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), context.Label);
        }
        else
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 5), context.Label);
        }

        if (context.Owner.Border.edz != null)
        {
            WriteBorderColors(writer);
        }

        if (context.Owner.Border.eea != null)
        {
            for (int i = 0; i < context.Owner.Border.eea.Count; i++)
            {
                writer.WriteRaw((string)context.Owner.Border.eea[i]);
            }
        }

        writer.WriteEndElement();
        WriteBodyInsets(writer);
        if (!shape.isLocked)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 5));
            writer.WriteStartElement(RecordTableEnumerator.b("", 5));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Two coloured child elements are written from edz, each colour passed to EffectWriter.apji
    /// with its own extra value.
    /// </summary>
    private void WriteBorderColors(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        EffectWriter.apji(writer, context.Owner.Border.edz.ajhv.baef, context.Owner.Border.edz.ajhw, context.Table.zik);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        EffectWriter.apji(writer, context.Owner.Border.edz.ajhx.baef, context.Owner.Border.edz.ajhy, context.Table.zik);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Nothing is written when all four insets are zero. Only positive insets are written, scaled
    /// by 100000 (0.05 becomes 5000), in the order right, left, bottom, top.
    /// </summary>
    private void WriteBodyInsets(System.Xml.XmlTextWriter writer)
    {
        BorderSet border = shape.Border;
        double left = border.eeb();
        double top = border.eec();
        double right = border.eed();
        double bottom = border.eee();
        if (left == 0d && top == 0d && right == 0d && bottom == 0d)
        {
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", 8));
        if (right > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString((int)(right * 100000d)));
        }

        if (left > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString((int)(left * 100000d)));
        }

        if (bottom > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString((int)(bottom * 100000d)));
        }

        if (top > 0d)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 8), CellTokenMapper.ToInvariantString((int)(top * 100000d)));
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Non-visual text-box properties: drawing properties, then a fixed inner element with one
    /// fixed attribute.
    /// </summary>
    private void WriteTextBoxNonVisualProperties(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 9));
        WriteDrawingProperties(writer);
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 9));
        writer.WriteStartElement(RecordTableEnumerator.b("", 9));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 9), RecordTableEnumerator.b("", 9));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Called first by every non-visual writer. A preserved id is preferred; otherwise context.apge
    /// is used unless it is -1.
    /// </summary>
    private void WriteDrawingProperties(System.Xml.XmlTextWriter writer)
    {
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 18));
        string id = GetRaw(CellFlags.ObjectId);
        if (id != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), id);
        }
        else if (context.apge != -1)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), CellTokenMapper.ToInvariantString(context.apge));
        }

        // Summary, label and caption are each skipped when null or empty; only the summary goes
        // through EncodeName.
        string summary = shape.get_Summary();
        if (summary != null && summary != "")
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), CellTokenMapper.EncodeName(summary));
        }

        string label = shape.Label;
        if (label != null && label != "")
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), label);
        }

        string caption = shape.Caption;
        if (caption != null && caption != "")
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), caption);
        }

        if (shape.get_Wrapped())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), RecordTableEnumerator.b("", 18));
        }

        // context.apgh, when set, becomes an attribute of a child element; preserved hyperlink and
        // extension markup follow verbatim.
        if (context.apgh != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", 18));
            writer.WriteAttributeString(RecordTableEnumerator.b("", 18), context.apgh);
            writer.WriteEndElement();
        }

        string hyperlink = GetRaw(CellFlags.Hyperlink);
        if (hyperlink != null)
        {
            writer.WriteRaw(hyperlink);
        }

        string extensions = GetRaw(CellFlags.NonVisualExtensions);
        if (extensions != null)
        {
            writer.WriteRaw(extensions);
        }

        writer.WriteEndElement();
    }

    /// <summary>
    /// Only charts produce output: a frame holding attributes, non-visual properties, the
    /// transform, and graphic data whose innermost element references context.Label.
    /// </summary>
    private void WriteChartFrame(System.Xml.XmlTextWriter writer)
    {
        if (context.Owner.Source() != RecordKind.Chart)
        {
            return;
        }

        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 2));
        WriteShapeAttributes(writer);
        writer.WriteStartElement(prefix + RecordTableEnumerator.b("", 2));
        WriteDrawingProperties(writer);
        writer.WriteElementString(prefix + RecordTableEnumerator.b("", 2), null);
        writer.WriteEndElement();
        WriteTransform(writer);
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), RecordTableEnumerator.b("", 2));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 2), context.Label);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns null when there is no preserved state or it has no context, which sends every caller
    /// to its generated output.
    /// </summary>
    private string GetRaw(CellFlags flag)
    {
        if (state != null && state.context != null)
        {
            return state.GetFieldValue(flag);
        }

        return null;
    }

    /// <summary>
    /// Returns true when there is no preserved state or it has no context, so without state every
    /// part counts as changed.
    /// </summary>
    private bool IsChanged(CellFlags flag)
    {
        if (state != null && state.context != null)
        {
            return state.HasFlag(flag);
        }

        return true;
    }

    private void WriteShapeAttributes(System.Xml.XmlTextWriter writer)
    {
        // A preserved macro wins over shape.Formula.
        string macro = GetRaw(CellFlags.Macro);
        if (macro != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), macro);
        }
        else if (shape.Formula != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), shape.Formula);
        }

        string textLink = GetRaw(CellFlags.TextLink);
        if (textLink != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), textLink);
        }

        string locksText = GetRaw(CellFlags.LocksText);
        if (locksText != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), locksText);
        }
        else if (shape.Source() == RecordKind.Picture)
        {
            PageNode page = (PageNode)shape;
            if (!page.EnsureStore().IsHidden())
            {
                writer.WriteAttributeString(RecordTableEnumerator.b("", 17), RecordTableEnumerator.b("", 17));
            }
        }

        // A preserved published value returns early, so Formula() is not written in that case.
        string published = GetRaw(CellFlags.Published);
        if (published != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), published);
            return;
        }

        string formula = shape.Formula();
        if (formula != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", 17), formula);
        }
    }

    /// <summary>
    /// Anchor kinds other than Absolute, Relative and OneCell fall to the two-cell writer.
    /// </summary>
    private void WriteAnchor(System.Xml.XmlTextWriter writer)
    {
        switch (context.Kind)
        {
            case ResolutionKind.Absolute:
                WriteAbsoluteAnchor(writer);
                return;
            case ResolutionKind.Relative:
                WriteRelativeAnchor(writer);
                return;
            case ResolutionKind.OneCell:
                WriteOneCellAnchor(writer);
                return;
            default:
                WriteTwoCellAnchor(writer);
                return;
        }
    }

    /// <summary>
    /// Each bound is divided by 4000 and capped at 1 (3000 gives 0.75, 5000 gives 1) and written as
    /// element text. The from element holds left and top; the to element holds right and bottom.
    /// </summary>
    private void WriteRelativeAnchor(System.Xml.XmlTextWriter writer)
    {
        int left;
        int top;
        int right;
        int bottom;
        shape.GetBounds(out left, out top, out right, out bottom);
        double fromX = Math.Min(1d, left / 4000d);
        double fromY = Math.Min(1d, top / 4000d);
        double toX = Math.Min(1d, right / 4000d);
        double toY = Math.Min(1d, bottom / 4000d);
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteString(CellTokenMapper.ToInvariantString(fromX));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteString(CellTokenMapper.ToInvariantString(fromY));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteString(CellTokenMapper.ToInvariantString(toX));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 2));
        writer.WriteString(CellTokenMapper.ToInvariantString(toY));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Widths under 911 are replaced by 900 × 600 before conversion; width 500 with height 2000
    /// becomes 900 and 600. The height is replaced too. The position element carries two fixed
    /// attributes.
    /// </summary>
    private void WriteAbsoluteAnchor(System.Xml.XmlTextWriter writer)
    {
        int width = shape.GetWidthTwips();
        int height = shape.GetHeightTwips();
        if (width < 911)
        {
            width = 900;
            height = 600;
        }

        width = CellTokenMapper.aknf(width, horizontalResolution);
        height = CellTokenMapper.aknf(height, horizontalResolution);
        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), RecordTableEnumerator.b("", 16));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 16));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), CellTokenMapper.ToInvariantString(width));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 16), CellTokenMapper.ToInvariantString(height));
        writer.WriteEndElement();
    }

    /// <summary>
    /// The column comes from EndX() and the row from StartX(). The pixel offsets and the twip
    /// extents are converted with the horizontal resolution.
    /// </summary>
    private void WriteOneCellAnchor(System.Xml.XmlTextWriter writer)
    {
        int column = shape.EndX();
        int columnOffset = shape.GetColumnPixels();
        int row = shape.StartX();
        int rowOffset = shape.GetRowHeight();
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteString(CellTokenMapper.ToInvariantString(column));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteString(CellTokenMapper.ToInvariantString(CellTokenMapper.aknf(columnOffset, horizontalResolution)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteString(CellTokenMapper.ToInvariantString(row));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteString(CellTokenMapper.ToInvariantString(CellTokenMapper.aknf(rowOffset, horizontalResolution)));
        writer.WriteEndElement();
        writer.WriteEndElement();
        int width = shape.GetWidthTwips();
        int height = shape.GetHeightTwips();
        width = CellTokenMapper.aknf(width, horizontalResolution);
        height = CellTokenMapper.aknf(height, horizontalResolution);
        writer.WriteStartElement(RecordTableEnumerator.b("", 18));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), CellTokenMapper.ToInvariantString(width));
        writer.WriteAttributeString(RecordTableEnumerator.b("", 18), CellTokenMapper.ToInvariantString(height));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each offset is remeasured with SumSpan or MeasureColumnSpan from offset 0 to the raw offset
    /// within its own column or row, then converted with the horizontal resolution.
    /// </summary>
    private void WriteTwoCellAnchor(System.Xml.XmlTextWriter writer)
    {
        int fromColumn = shape.EndX();
        int fromColumnOffset = shape.EndY();
        fromColumnOffset = shape.SumSpan(fromColumn, 0, fromColumn, fromColumnOffset);
        int fromRow = shape.StartX();
        int fromRowOffset = shape.StartY();
        fromRowOffset = shape.MeasureColumnSpan(fromRow, 0, fromRow, fromRowOffset);
        int toColumn = shape.ComputeStartPixels();
        int toColumnOffset = shape.ComputeEndPixels();
        toColumnOffset = shape.SumSpan(toColumn, 0, toColumn, toColumnOffset);
        int toRow = shape.ComputeTotalExtent();
        int toRowOffset = shape.ComputeBaseline();
        toRowOffset = shape.MeasureColumnSpan(toRow, 0, toRow, toRowOffset);
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(fromColumn));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(CellTokenMapper.aknf(fromColumnOffset, horizontalResolution)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(fromRow));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(CellTokenMapper.aknf(fromRowOffset, horizontalResolution)));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(toColumn));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(CellTokenMapper.aknf(toColumnOffset, horizontalResolution)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(toRow));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", 7));
        writer.WriteString(CellTokenMapper.ToInvariantString(CellTokenMapper.aknf(toRowOffset, horizontalResolution)));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }
}
