/*
 * Serializes spreadsheet and chart objects to XML through an XmlTextWriter: a cell paired with a
 * reference cell, a comment shape, the canvas view, the pivots settings, border identifiers and a
 * fill source. Most methods open one element, add child values through WriteAttributeElement or
 * WriteQualifiedElement, hand nested parts to helpers such as WriteCell, WriteAnchor,
 * WriteExtensionLink and WriteElementNode, and then close that same element, so start and end
 * calls must stay balanced. Several of them read the shared chart field. Object links are written
 * as GetHashCode values in invariant form, so the same object written in two places yields the
 * same identifier.
 */
using System.Xml;

internal partial class SheetXmlWriter2
{
    /// <summary>
    /// Writes one element for a cell together with its reference cell. resolveFlag is passed on to
    /// ResolveCellValue, percent goes to WriteCell and scales the two optional numbers, and
    /// keepDefault decides whether referenceCell.rzx() may replace value2.
    /// </summary>
    private void WriteCellRecord(XmlTextWriter writer, CellProperties cell, CellProperties referenceCell, bool percent, bool resolveFlag, bool keepDefault)
    {
        // This element is closed at the end of the method, and every child written in between
        // belongs to it.
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14));
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), CellTokenMapper.ToInvariantString(cell.GetHashCode()));
        this.WriteCell(writer, cell, percent);
        string value = this.ResolveCellValue(cell, referenceCell, true, resolveFlag);
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), value);
        this.WriteCellDetails(writer, cell);
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), CellTokenMapper.ToInvariantString(referenceCell.GetHashCode()));
        // A reference cell of kind Scaled writes its numeric Scale(); any other kind writes the
        // token that aknf produces for the kind.
        if (referenceCell.rzr() == ValueKind5.Scaled)
        {
            WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), CellTokenMapper.ToInvariantString(referenceCell.Scale()));
        }
        else
        {
            WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), CellTokenMapper.aknf(referenceCell.rzr()));
        }
        // value2 keeps its first value unless keepDefault is false and referenceCell.rzx() returns
        // true.
        string value2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14);
        if (!keepDefault && referenceCell.rzx())
        {
            value2 = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14);
        }
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), value2);
        // The nested element from WriteCellElement comes before the two optional numbers, and this
        // order is kept in the output.
        this.WriteCellElement(writer, cell);
        // When rze() is true the first number is left out entirely. Otherwise rzf() is written,
        // divided by 100 when percent is set, so 150 becomes 1.5.
        if (!cell.rze())
        {
            double num = cell.rzf();
            if (percent)
            {
                num *= 0.01;
            }
            WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), CellTokenMapper.ToInvariantString(num));
        }
        // Same pattern for the second number: rzj() true skips it, and rzk() is scaled by 0.01
        // under percent.
        if (!cell.rzj())
        {
            double num2 = cell.rzk();
            if (percent)
            {
                num2 *= 0.01;
            }
            WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 14), CellTokenMapper.ToInvariantString(num2));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a child element that may be empty. The Parent() token is added only when it is
    /// nonzero, and the comment shape is added only when both conditions below hold.
    /// </summary>
    private void WriteCellElement(XmlTextWriter writer, CellProperties cell)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 1));
        if (cell.Parent() != 0)
        {
            WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 1), CellTokenMapper.aknf(cell.Parent()));
        }
        // Because of short-circuit evaluation, IsCommentHidden() is not called when ryw() is null.
        if (cell.ryw() != null && cell.IsCommentHidden())
        {
            this.WriteStyleRecord(writer, cell.Comment());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes a shape element: its anchor with three flags, style details when Text() is non-null,
    /// an extension link from GetSubscription(), and the shape content only when it differs from
    /// the chart filter's content.
    /// </summary>
    private void WriteStyleRecord(XmlTextWriter writer, ShapeFormat2 shape)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ై", 16));
        bool flag = shape.IsQueuedFlag();
        // flag2 needs both CanPresent() and IsQueuedFlag(), so it can be true only when flag is
        // true.
        bool flag2 = shape.CanPresent() && shape.IsQueuedFlag();
        this.WriteAnchor(writer, shape, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ై", 16), flag, flag2, shape.IsFrozen());
        if (shape.Text() != null)
        {
            this.WriteStyleDetails(writer, shape);
        }
        this.WriteExtensionLink(writer, shape.GetSubscription());
        // When AreEquivalentValues reports the content equal to chart.Filter().ResolveContent(),
        // no content node is written. Otherwise the built content is written with the shape's
        // rotation.
        if (!AreEquivalentValues(chart.Filter().ResolveContent(), shape.ResolveContent()))
        {
            this.WriteElementNode(writer, shape.BuildContent(), false, shape.Rotation(), (AttributeSet)null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing unless Text() and EncodedFormula() are both non-null.
    /// </summary>
    private void WriteStyleDetails(XmlTextWriter writer, ShapeFormat2 shape)
    {
        if (shape.Text() == null || shape.EncodedFormula() == null)
        {
            return;
        }
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 18));
        if (shape.EncodedFormula() != null)
        {
            string rawText = shape.RawText();
            string formula = shape.EncodedFormula();
            string[] array;
            // A non-null RawText becomes a one-element array passed with the formula to
            // WriteStringList; a null RawText passes null.
            if (rawText != null)
            {
                array = new string[1];
                array[0] = rawText;
            }
            else
            {
                array = null;
            }
            this.WriteStringList(writer, formula, array);
        }
        else
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 18));
            this.WriteTextRotation(writer, shape.VerticalAlignment(), false, shape.Rotation());
            writer.WriteElementString(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 18), (string)null);
            ElementDescriptor descriptor = ElementDescriptor.Create(shape, styleContext);
            this.WriteSheetData(writer, descriptor);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the canvas element only when chart.psj() is true. Its first value comes from the aknf
    /// token of yrr(), which may be replaced for an undocked canvas.
    /// </summary>
    private void WriteWorksheetView(XmlTextWriter writer)
    {
        if (!chart.psj())
        {
            return;
        }
        Canvas2 canvas = chart.Canvas;
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17));
        string value = CellTokenMapper.aknf(canvas.yrr());
        // The Length check protects the read of yri[16], which needs at least 17 entries.
        if (canvas.yrr() == MellaRio.LegendPositionType.NotDocked && canvas.yri.Length > 16)
        {
            // Shifting right by one drops the lowest bit, so 4 and 5 both give 2. Cases 0 to 4
            // each set a value, and any other result falls to the default branch.
            int num = canvas.yri[16] >> 1;
            switch (num)
            {
                case 0:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17);
                    break;
                case 1:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17);
                    break;
                case 2:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17);
                    break;
                case 3:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17);
                    break;
                case 4:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17);
                    break;
                default:
                    value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17);
                    break;
            }
        }
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17), value);
        // Row elements are written before the anchor, and the output keeps this order.
        this.WriteRowElements(writer, canvas);
        bool flag = canvas.IsQueuedFlag();
        bool flag2 = canvas.CanPresent() && canvas.IsQueuedFlag();
        this.WriteAnchor(writer, canvas, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17), flag, flag2, canvas.IsFrozen());
        // The attribute is written only when yrq is set; yrs() then picks which of the two values
        // is used.
        if (canvas.yrq)
        {
            if (canvas.yrs())
            {
                WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17));
            }
            else
            {
                WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 17));
            }
        }
        this.WriteExtensionLink(writer, canvas.GetSubscription());
        // As for shapes, content equal to the chart filter's content is left out. Here the
        // rotation passed is 0.
        if (!AreEquivalentValues(chart.Filter().ResolveContent(), canvas.ResolveContent()))
        {
            this.WriteElementNode(writer, canvas.BuildContent(), false, 0, (AttributeSet)null);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when chart.Pivots is null. Otherwise each of the four flags adds its
    /// attribute only when true, so false flags leave no trace in the element.
    /// </summary>
    private void WriteProtectionRecord(XmlTextWriter writer)
    {
        Cursor2 pivots = chart.Pivots;
        if (pivots != null)
        {
            writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12));
            if (pivots.IsLocked())
            {
                WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12));
            }
            if (pivots.IsHidden())
            {
                WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12));
            }
            if (pivots.IsPrintable())
            {
                WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12));
            }
            if (pivots.IsProtected())
            {
                WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 12));
            }
            // GetShapeList() acts only as a gate; the extension link itself is written from
            // GetConnectors().
            if (pivots.GetShapeList() != null)
            {
                this.WriteExtensionLink(writer, pivots.GetConnectors());
            }
            // FindLayer() is compared with the filter's content, but when they differ it is
            // GetLayer() that gets written.
            if (!AreEquivalentValues(chart.Filter().ResolveContent(), pivots.FindLayer()))
            {
                this.WriteElementNode(writer, pivots.GetLayer(), false, 0, (AttributeSet)null);
            }
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Adds values to the element that is already open and opens none of its own. GetVisible()
    /// chooses between the right/left border pair and the top/bottom pair, each written as a
    /// hash-code identifier.
    /// </summary>
    private void WriteColorElements2(XmlTextWriter writer, ChartFormat format)
    {
        string value;
        string value2;
        if (format.GetVisible())
        {
            value = CellTokenMapper.ToInvariantString(chart.RightBorder().GetHashCode());
            value2 = CellTokenMapper.ToInvariantString(chart.LeftBorder().GetHashCode());
        }
        else
        {
            value = CellTokenMapper.ToInvariantString(chart.TopBorder().GetHashCode());
            value2 = CellTokenMapper.ToInvariantString(chart.BottomBorder().GetHashCode());
        }
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 1), value);
        WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 1), value2);
        // A third identifier, taken from chart.psb(), is added only for shape types that
        // SegmentCollection2.IsFixedKind accepts.
        if (SegmentCollection2.IsFixedKind(format.GetShapeType()))
        {
            string value3 = CellTokenMapper.ToInvariantString(chart.psb().GetHashCode());
            WriteAttributeElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 1), value3);
        }
    }

    /// <summary>
    /// Writes a fill element with qualified children in a fixed order: orientation from
    /// IsVertical(), the Direction() token, then the Kind() display name, followed by the values
    /// that depend on the kind.
    /// </summary>
    private void WriteFillRecord(XmlTextWriter writer, CellSource source)
    {
        writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16));
        string value;
        if (source.IsVertical())
        {
            value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16);
        }
        else
        {
            value = MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16);
        }
        WriteQualifiedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), value);
        value = CellTokenMapper.aknf(source.Direction());
        WriteQualifiedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), value);
        value = CellTokenMapper.ToDisplayName(source.Kind());
        WriteQualifiedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), value);
        // For kind 0, the plus and minus value sets are written, each in its own wrapper and only
        // when non-null. A nonzero kind other than Formula writes Amount(), and Formula writes
        // neither.
        if (source.Kind() != 0)
        {
            if (source.Kind() != CellKind2.Formula)
            {
                WriteQualifiedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), CellTokenMapper.aknf(source.Amount()));
            }
        }
        else
        {
            if (source.PlusValues() != null)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16));
                // The four-argument WriteCell is called with both flags false.
                this.WriteCell(writer, source.PlusValues(), false, false);
                writer.WriteEndElement();
            }
            if (source.MinusValues() != null)
            {
                writer.WriteStartElement(MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16));
                this.WriteCell(writer, source.MinusValues(), false, false);
                writer.WriteEndElement();
            }
        }
        // The fixed child is written only when HasCap() is false.
        if (!source.HasCap())
        {
            WriteQualifiedElement(writer, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16), MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("̀ ू਄୆ை", 16));
        }
        // The extension link comes from source.Elements and is written last, just before the
        // element closes.
        this.WriteExtensionLink(writer, source.Elements);
        writer.WriteEndElement();
    }
}
