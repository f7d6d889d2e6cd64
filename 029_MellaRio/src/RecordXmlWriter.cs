/*
 * Writes a chart item's shape formatting as nested XML through an XmlTextWriter: its fill, its
 * line, an effects section, a border-format section and a shadow-format section. TryWrite builds a
 * writer for one ChartItem and calls WriteShapeProperties. That method first decides whether
 * anything is worth writing, then calls the section writers in a fixed order. When an item's
 * target is a TabState with a context entry, missing sections fall back to the formats of that
 * entry's DependencyHandler, and some of them are copied into the item itself. A second
 * constructor works from a CellValueContext, so WriteChartFormat can also write fills for cell
 * values. Throughout, attributes equal to their default values are left out, and -1 is the "no
 * alpha" value passed to the color writers.
 */
using System.Drawing;
using System.Xml;
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;

/// <summary>
/// Instances are built either for one chart item (the private constructor, reached through
/// TryWrite) or for a cell-value context (the internal constructor). isValueContext records which
/// of the two was used, and only the matching context field is set.
/// </summary>
internal class RecordXmlWriter
{
    /// <summary>
    /// Set only by the chart-item constructor. WritePictureFill uses it to register images when
    /// isValueContext is false.
    /// </summary>
    private PictureContext pictureContext;
    /// <summary>
    /// The chart item whose formats are written. It stays null when the writer is built from a
    /// CellValueContext, so on that path only WriteChartFormat and the helpers it reaches, none of
    /// which read this field, can be used.
    /// </summary>
    private ChartItem item;
    /// <summary>
    /// Read from the context's writer in both constructors. It is passed to every color write so
    /// that colors that are not plain RGB can be resolved through ResolveColor or ResolveArgb.
    /// </summary>
    private Workbook2 workbook;
    /// <summary>
    /// True only when built through the CellValueContext constructor. It decides which context
    /// registers picture-fill images.
    /// </summary>
    private bool isValueContext;
    private CellValueContext valueContext;

    /// <summary>
    /// Returns false and writes nothing when item is null, or when WriteShapeProperties finds no
    /// fill, line or format to emit. A true result means exactly one complete element was written
    /// to the writer.
    /// </summary>
    internal static bool TryWrite(XmlTextWriter writer, PictureContext context, ChartItem item)
    {
        if (item == null)
        {
            return false;
        }
        RecordXmlWriter recordWriter = new RecordXmlWriter(context, item);
        return recordWriter.WriteShapeProperties(writer);
    }

    /// <summary>
    /// context must be non-null and have a Writer, because the workbook is read from it
    /// immediately.
    /// </summary>
    private RecordXmlWriter(PictureContext context, ChartItem item)
    {
        this.pictureContext = context;
        this.workbook = context.Writer.Workbook;
        this.item = item;
    }

    /// <summary>
    /// Leaves item and pictureContext null. Only WriteChartFormat is meant to be called on an
    /// instance built this way.
    /// </summary>
    internal RecordXmlWriter(CellValueContext context)
    {
        this.isValueContext = true;
        this.valueContext = context;
        this.workbook = context.Writer.Workbook;
    }

    /// <summary>
    /// Collects the fill and line first and checks whether any section has content. Only then does
    /// it open the wrapper element and write each section, so an empty item leaves no trace in the
    /// output.
    /// </summary>
    private bool WriteShapeProperties(XmlTextWriter writer)
    {
        // Both the fill and the line are captured before Refresh runs. The format checks made
        // after Refresh query the item again.
        ShapeColorFormat colorFormat = this.item.ResolveValue();
        ElementRecord line = this.item.GetFormatValue();
        // If the item has no line format of its own, a target of kind 8 whose cell entry has value
        // kind 60 borrows the legend line from that entry's current record. The direct cast throws
        // if a kind-8 target is not a CellEntry.
        if (line == null && this.item.targetKind == (ChartElementType)8)
        {
            CellEntry entry = (CellEntry)this.item.target;
            if (entry.ValueKind() == (FunctionId)60)
            {
                line = entry.CurrentRecord().GetLegend();
            }
        }
        this.item.Refresh();
        bool hasFill = this.IsFillDefined(colorFormat);
        // A line that reports itself as automatic counts as absent. It is not written and does not
        // make the element non-empty.
        bool hasLine = line != null && !line.IsAutomatic();
        bool hasFormats = this.HasFormats();
        // This test uses only the item's own formats. Inherited fill, line or sections from a
        // TabState context are written only when the item has at least one of its own; otherwise
        // no element is produced and the method returns false.
        if (!hasFill && !hasLine && !hasFormats)
        {
            return false;
        }
        // The children follow in a fixed order: fill, line, effects, border-format section,
        // shadow-format section.
        writer.WriteStartElement("", null);
        if (hasFill)
        {
            this.WriteChartFormat(writer, colorFormat.ColorInfo());
        }
        else if (this.item.targetKind == (ChartElementType)5)
        {
            // For a kind-5 target that is a TabState with a context entry, the entry's resolved
            // fill is used instead. Unlike the effects and the border and shadow sections, it is
            // written directly and not copied into the item.
            TabState state = this.item.target as TabState;
            if (state != null)
            {
                CellEntry entry = state.Context();
                if (entry != null)
                {
                    ShapeColorFormat inherited = entry.DependencyHandler.ResolveValue();
                    if (inherited != null && this.IsFillDefined(inherited))
                    {
                        this.WriteChartFormat(writer, inherited.ColorInfo());
                    }
                }
            }
        }
        if (hasLine)
        {
            this.WriteLine(writer, line);
        }
        else if (this.item.targetKind == (ChartElementType)5)
        {
            // The same fallback applies to the line. The inherited line is written only if it
            // exists and is not automatic.
            TabState state = this.item.target as TabState;
            if (state != null)
            {
                CellEntry entry = state.Context();
                if (entry != null)
                {
                    ElementRecord inheritedLine = entry.DependencyHandler.GetFormatValue();
                    if (inheritedLine != null && !inheritedLine.IsAutomatic())
                    {
                        this.WriteLine(writer, inheritedLine);
                    }
                }
            }
        }
        // These three calls may copy inherited formats into the item as a side effect. Later reads
        // of the item then see those formats as its own.
        this.WriteEffects(writer);
        this.WriteScene3D(writer);
        this.WriteShape3D(writer);
        writer.WriteEndElement();
        return true;
    }

    /// <summary>
    /// A fill format in its default state counts as absent. Border and shadow formats count
    /// whenever they are present.
    /// </summary>
    private bool HasFormats()
    {
        return (this.item.GetFillFormat() != null && !this.item.GetFillFormat().IsDefault()) || this.item.GetBorderFormat() != null || this.item.GetShadowFormat() != null;
    }

    /// <summary>
    /// Writes the shadow-format section. When the item has none and its target is a TabState with a
    /// context entry, the inherited format is copied into the item through Shadow().CopyFrom and
    /// read back, so the item itself is changed.
    /// </summary>
    private void WriteShape3D(XmlTextWriter writer)
    {
        StyleContext shape = this.item.GetShadowFormat();
        if (shape == null && this.item.targetKind == (ChartElementType)5)
        {
            TabState state = this.item.target as TabState;
            if (state != null)
            {
                CellEntry entry = state.Context();
                if (entry != null)
                {
                    StyleContext inherited = entry.DependencyHandler.GetShadowFormat();
                    if (inherited != null)
                    {
                        this.item.Shadow().CopyFrom(inherited);
                        shape = this.item.GetShadowFormat();
                    }
                }
            }
        }
        if (shape == null)
        {
            return;
        }
        writer.WriteStartElement("", null);
        // Zero numeric values and alignment 14 are treated as defaults and left out.
        if (shape.indent != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.indent));
        }
        if (shape.height != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.height));
        }
        if (shape.width != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shape.width));
        }
        if (shape.Alignment != (FormulaToken4)14)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToLabel(shape.Alignment));
        }
        // Both nested size records go through WriteBevel. That method writes nothing for a record
        // whose Unit is 0, so a present record can still add no child.
        if (shape.FontStyles() != null)
        {
            this.WriteBevel(writer, shape.FontStyles(), "");
        }
        if (shape.Borders() != null)
        {
            this.WriteBevel(writer, shape.Borders(), "");
        }
        if (shape.BackColor() != null)
        {
            writer.WriteStartElement("", null);
            // Both colors in this section are written with alpha -1, so no alpha entry is added to
            // them.
            WriteCellValue(writer, shape.BackColor().bagm, -1, this.workbook);
            writer.WriteEndElement();
        }
        if (shape.ForeColor() != null)
        {
            writer.WriteStartElement("", null);
            WriteCellValue(writer, shape.ForeColor().bagm, -1, this.workbook);
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes nothing when Unit is 0. A width or height of 76200 and a Unit of 3 are defaults and
    /// are omitted. For example, WidthUnits 50800, HeightUnits 76200 and Unit 3 produce an element
    /// with only the width attribute.
    /// </summary>
    private void WriteBevel(XmlTextWriter writer, SizeInfo size, string suffix)
    {
        if (size.Unit == 0)
        {
            return;
        }
        writer.WriteStartElement("" + suffix, null);
        if (size.WidthUnits != 76200)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(size.WidthUnits));
        }
        if (size.HeightUnits != 76200)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(size.HeightUnits));
        }
        if (size.Unit != (DashKind)3)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToLabel(size.Unit));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the border-format section. It uses the same TabState fallback as WriteShape3D,
    /// copying the inherited format into item.BorderFormat() before reading it back.
    /// </summary>
    private void WriteScene3D(XmlTextWriter writer)
    {
        BorderFormat3 scene = this.item.GetBorderFormat();
        if (scene == null && this.item.targetKind == (ChartElementType)5)
        {
            TabState state = this.item.target as TabState;
            if (state != null)
            {
                CellEntry entry = state.Context();
                if (entry != null)
                {
                    BorderFormat3 inherited = entry.DependencyHandler.GetBorderFormat();
                    if (inherited != null)
                    {
                        this.item.BorderFormat().CopyFrom(inherited);
                        scene = this.item.GetBorderFormat();
                    }
                }
            }
        }
        if (scene == null)
        {
            return;
        }
        writer.WriteStartElement("", null);
        // The hlm and hlo children are always written and are dereferenced without a null check.
        // Only hlp is optional.
        this.WriteCamera(writer, scene.hlm());
        this.WriteLightRig(writer, scene.hlo());
        if (scene.hlp() != null)
        {
            this.WriteBackdrop(writer, scene.hlp());
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes the three coordinate triples in a fixed order: Header, Values, Labels.
    /// </summary>
    private void WriteBackdrop(XmlTextWriter writer, SeriesFormat backdrop)
    {
        writer.WriteStartElement("", null);
        this.WriteVector(writer, backdrop.Header, "", "");
        this.WriteVector(writer, backdrop.Values, "", "");
        this.WriteVector(writer, backdrop.Labels, "", "");
        writer.WriteEndElement();
    }

    /// <summary>
    /// All three coordinates are always written, including zeros, unlike most of the writers in
    /// this class.
    /// </summary>
    private void WriteVector(XmlTextWriter writer, Coordinates coordinates, string suffix, string prefix)
    {
        writer.WriteStartElement("" + suffix, null);
        writer.WriteAttributeString(prefix + "", EnumTextConverter2.ToInvariantString(coordinates.firstValue));
        writer.WriteAttributeString(prefix + "", EnumTextConverter2.ToInvariantString(coordinates.secondValue));
        writer.WriteAttributeString(prefix + "", EnumTextConverter2.ToInvariantString(coordinates.thirdValue));
        writer.WriteEndElement();
    }

    /// <summary>
    /// The display-mode and alignment labels are always written. The nested three-value element
    /// follows only when format is set.
    /// </summary>
    private void WriteLightRig(XmlTextWriter writer, FormatSet lightRig)
    {
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", EnumTextConverter2.ToLabel(lightRig.GetDisplayMode()));
        writer.WriteAttributeString("", EnumTextConverter2.ToLabel(lightRig.GetAlignment()));
        if (lightRig.format != null)
        {
            this.WriteRotation(writer, lightRig.format);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Kind is mapped through CellTokenMapper and always written. An interval of 0 and a timeout of
    /// 100000 are defaults and are omitted.
    /// </summary>
    private void WriteCamera(XmlTextWriter writer, TimeoutSettings camera)
    {
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", CellTokenMapper.ToRecordName(camera.Kind()));
        if (camera.intervalMilliseconds != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(camera.intervalMilliseconds));
        }
        if (camera.timeoutMilliseconds != 100000)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(camera.timeoutMilliseconds));
        }
        if (camera.extraTimeouts != null)
        {
            this.WriteRotation(writer, camera.extraTimeouts);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes Row, Column and Sheet as three attributes and skips none of them. Used by both the
    /// camera writer and the light-rig writer.
    /// </summary>
    private void WriteRotation(XmlTextWriter writer, CellAddress2 rotation)
    {
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rotation.Row));
        writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rotation.Column));
        writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rotation.Sheet));
        writer.WriteEndElement();
    }

    /// <summary>
    /// A fill format in its default state is treated like a missing one, both for the TabState
    /// fallback and for the final skip. A default inherited format is therefore neither copied nor
    /// written.
    /// </summary>
    private void WriteEffects(XmlTextWriter writer)
    {
        ChartFillFormat effects = this.item.GetFillFormat();
        if ((effects == null || effects.IsDefault()) && this.item.targetKind == (ChartElementType)5)
        {
            TabState state = this.item.target as TabState;
            if (state != null)
            {
                CellEntry entry = state.Context();
                if (entry != null)
                {
                    ChartFillFormat inherited = entry.DependencyHandler.GetFillFormat();
                    if (inherited != null && !inherited.IsDefault())
                    {
                        // Copying changes the item's own fill format, so later calls to HasFormats
                        // on this item see it as set.
                        this.item.FillFormat().CopyFrom(inherited);
                        effects = this.item.GetFillFormat();
                    }
                }
            }
        }
        if (effects == null || effects.IsDefault())
        {
            return;
        }
        writer.WriteStartElement("", null);
        if (effects.GetBorders() != null)
        {
            this.WriteBlur(writer, effects.GetBorders());
        }
        if (effects.GetFonts() != null)
        {
            this.WriteGlow(writer, effects.GetFonts());
        }
        // At most one of the three shadow kinds is written, in this order of precedence:
        // GetPatterns (inner), then GetProtection (outer), then GetAlignment (preset).
        if (effects.GetPatterns() != null)
        {
            this.WriteInnerShadow(writer, effects.GetPatterns());
        }
        else if (effects.GetProtection() != null)
        {
            this.WriteOuterShadow(writer, effects.GetProtection());
        }
        else if (effects.GetAlignment() != null)
        {
            this.WritePresetShadow(writer, effects.GetAlignment());
        }
        if (effects.GetNumberFormat() != null)
        {
            this.WriteReflection(writer, effects.GetNumberFormat());
        }
        // A SizeEmus of 0 means no extra child element is written.
        if (effects.SizeEmus != 0)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(effects.SizeEmus));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Values at their defaults are skipped. The default is 0 for OffsetTicks, Mode, Index,
    /// LengthTicks, Gain, Volume, Pan, Start and Table, and 100000 for Channel, Repeat, UpperLimit
    /// and LowerLimit. The flag attribute at the end appears only when Enabled is false.
    /// </summary>
    private void WriteReflection(XmlTextWriter writer, PlaybackState reflection)
    {
        writer.WriteStartElement("", null);
        if (reflection.OffsetTicks != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.OffsetTicks));
        }
        if (reflection.Channel != 100000)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Channel));
        }
        if (reflection.Mode != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Mode));
        }
        if (reflection.Index != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Index));
        }
        if (reflection.Repeat != 100000)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Repeat));
        }
        if (reflection.LengthTicks != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.LengthTicks));
        }
        if (reflection.Gain != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Gain));
        }
        if (reflection.Volume != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Volume));
        }
        if (reflection.UpperLimit != 100000d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.UpperLimit));
        }
        if (reflection.LowerLimit != 100000d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.LowerLimit));
        }
        if (reflection.Pan != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Pan));
        }
        if (reflection.Start != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(reflection.Start));
        }
        if (reflection.Table != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToText(reflection.Table));
        }
        if (!reflection.Enabled)
        {
            writer.WriteAttributeString("", "");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// name is written only when it is non-null and non-empty. The color gets its alpha from the
    /// shadow's Properties, or -1 when that alpha is missing.
    /// </summary>
    private void WritePresetShadow(XmlTextWriter writer, PresetShadowFormat shadow)
    {
        writer.WriteStartElement("", null);
        if (shadow.name != null && shadow.name.Length != 0)
        {
            writer.WriteAttributeString("", shadow.name);
        }
        if (shadow.rowHeight != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.rowHeight));
        }
        if (shadow.column != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.column));
        }
        if (shadow.GetFillColor() != null)
        {
            // GetAlpha returns -1 when no alpha is stored, and in that case WriteCellValue leaves
            // the color's effects unchanged.
            int alpha = this.GetAlpha(shadow.Properties);
            WriteCellValue(writer, shadow.GetFillColor().bagm, alpha, this.workbook);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// capacity and threshold default to 100000; the other numeric fields default to 0. The
    /// visibility flag is written only when the shadow is not visible.
    /// </summary>
    private void WriteOuterShadow(XmlTextWriter writer, CellFormat10 shadow)
    {
        writer.WriteStartElement("", null);
        if (shadow.length != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.length));
        }
        if (shadow.offset != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.offset));
        }
        if (shadow.width != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.width));
        }
        if (shadow.capacity != 100000)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.capacity));
        }
        if (shadow.threshold != 100000)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.threshold));
        }
        if (shadow.index != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.index));
        }
        if (shadow.order != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.order));
        }
        if (shadow.border != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToText(shadow.border));
        }
        if (!shadow.visible)
        {
            writer.WriteAttributeString("", "");
        }
        if (shadow.GetFillColor() != null)
        {
            int alpha = this.GetAlpha(shadow.Properties);
            // IsPlainBlack decides whether WriteCellValueOrNode first tries a named preset. For
            // any other color, or when no preset name resolves, the normal color element is
            // written.
            bool usePreset = this.IsPlainBlack(shadow.GetFillColor());
            WriteCellValueOrNode(writer, shadow.GetFillColor().bagm, alpha, this.workbook, usePreset);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// True only for a non-system color of kind 2 whose raw RGB value is 0.
    /// </summary>
    private bool IsPlainBlack(CellsColor color)
    {
        return !color.bagm.IsSystem() && color.bagm.Kind() == (FormulaErrorKind)2 && color.bagm.Rgb() == 0;
    }

    /// <summary>
    /// The three margins are omitted when 0. The color's alpha comes from GetDataLazy, and a plain
    /// black color may take the preset-name path.
    /// </summary>
    private void WriteInnerShadow(XmlTextWriter writer, CellStyle5 shadow)
    {
        writer.WriteStartElement("", null);
        if (shadow.marginLeft != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.marginLeft));
        }
        if (shadow.marginRight != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.marginRight));
        }
        if (shadow.marginTop != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(shadow.marginTop));
        }
        if (shadow.GetColor() != null)
        {
            int alpha = this.GetAlpha(shadow.GetDataLazy());
            bool usePreset = this.IsPlainBlack(shadow.GetColor());
            WriteCellValueOrNode(writer, shadow.GetColor().bagm, alpha, this.workbook, usePreset);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns -1 (no alpha) for a null collection, a Count of -1, or a missing key 10. Otherwise
    /// it returns the stored value, which must be a boxed int or the unboxing cast throws. For
    /// example, a stored 50000 is returned as 50000 and later written as the color's alpha entry.
    /// </summary>
    private int GetAlpha(BindingCollection properties)
    {
        if (properties == null)
        {
            return -1;
        }
        if (properties.Count == -1)
        {
            return -1;
        }
        object value = properties.pnd((PropertyKey)10);
        if (value == null)
        {
            return -1;
        }
        return (int)value;
    }

    /// <summary>
    /// Produces no element at all unless HasTint is true. Even then, a tintLevel of 0 is omitted.
    /// </summary>
    private void WriteGlow(XmlTextWriter writer, GlowFormat glow)
    {
        if (!glow.HasTint())
        {
            return;
        }
        writer.WriteStartElement("", null);
        if (glow.tintLevel != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(glow.tintLevel));
        }
        if (glow.GetColor() != null)
        {
            int alpha = this.GetAlpha(glow.ExtraProps());
            WriteCellValue(writer, glow.GetColor().bagm, alpha, this.workbook);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// A Duration of 0 is omitted. The flag attribute is added only when GetActive returns false.
    /// </summary>
    private void WriteBlur(XmlTextWriter writer, TimedSwitch blur)
    {
        writer.WriteStartElement("", null);
        if (blur.Duration != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(blur.Duration));
        }
        if (!blur.GetActive())
        {
            writer.WriteAttributeString("", "");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Returns false for a null format or for color type 0. It also returns false for one specific
    /// combination: status 3, underline 1 and a system background color in the alignment handler.
    /// Any other non-zero color type counts as a defined fill.
    /// </summary>
    private bool IsFillDefined(ShapeColorFormat colorFormat)
    {
        if (colorFormat == null || colorFormat.ColorType() == 0)
        {
            return false;
        }
        return !(colorFormat.ColorInfo().GetStatus() == (FillKind4)3 && colorFormat.ColorInfo().GetUnderline() == (ColorPalette6)1 && colorFormat.ColorInfo().GetAlignmentHandler().BackgroundColor.IsSystem());
    }

    /// <summary>
    /// Chooses the output by fill mode. Mode 1 writes an empty element and returns; 3 writes a
    /// gradient, 5 a pattern, 4 a picture and 2 a solid color. Any other mode writes nothing,
    /// leaving the caller's element without a fill child.
    /// </summary>
    internal void WriteChartFormat(XmlTextWriter writer, CellFormat2 format)
    {
        if (format.GetMode() == (FillKind)1)
        {
            writer.WriteElementString("", null);
            return;
        }
        if (format.GetMode() == (FillKind)3)
        {
            GradientFill gradient = format.GetFillHandler();
            this.WriteGradientFill(writer, gradient);
        }
        else if (format.GetMode() == (FillKind)5)
        {
            this.WritePatternFill(writer, format);
        }
        else if (format.GetMode() == (FillKind)4)
        {
            this.WritePictureFill(writer, format);
        }
        else if (format.GetMode() == (FillKind)2)
        {
            writer.WriteStartElement("", null);
            int alpha;
            // A raw transparency of 100000 means no alpha is passed (-1). Any other value is
            // passed unchanged; for example, 60000 becomes the alpha 60000.
            if (format.GetFontHandler().TransparencyRaw() != 100000)
            {
                alpha = format.GetFontHandler().TransparencyRaw();
            }
            else
            {
                alpha = -1;
            }
            WriteCellValue(writer, format.GetFontHandler().foregroundColors, alpha, this.workbook);
            writer.WriteEndElement();
        }
    }

    /// <summary>
    /// Registering the image returns the relation id that is written on the nested element. The
    /// chart-item path registers through pictureContext and the cell-value path through
    /// valueContext.Context, so the field matching isValueContext must be set.
    /// </summary>
    private void WritePictureFill(XmlTextWriter writer, CellFormat2 format)
    {
        WorkbookEncryption picture = format.GetBorderHandler();
        string relationId = null;
        if (!this.isValueContext)
        {
            relationId = this.pictureContext.RegisterShapeImage(picture.GetHeaderPayload());
        }
        else
        {
            relationId = this.valueContext.Context.RegisterImage(picture.GetHeaderPayload());
        }
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", relationId);
        // A spin count of 100000 is the default and adds no child element.
        if (picture.GetSpinCount() != 100000)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(picture.GetSpinCount()));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        // An empty element sits between the image reference and the tiling or stretching child.
        // IsAgileEncryption chooses which of those two children follows.
        writer.WriteElementString("", null);
        if (picture.IsAgileEncryption())
        {
            this.WriteTile(writer, picture);
        }
        else
        {
            this.WriteStretch(writer, picture);
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Every value that is 0 is omitted, and the non-zero doubles are cast to int. The Fill and
    /// Alignment labels are always written.
    /// </summary>
    private void WriteTile(XmlTextWriter writer, WorkbookEncryption picture)
    {
        PageLayout3 tile = picture.GetAgileInfo();
        writer.WriteStartElement("", null);
        if (tile.Width != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)tile.Width));
        }
        if (tile.Height != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)tile.Height));
        }
        if (tile.HorizontalGap != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)tile.HorizontalGap * 1000));
        }
        if (tile.VerticalGap != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)tile.VerticalGap * 1000));
        }
        writer.WriteAttributeString("", EnumTextConverter2.ToText(tile.Fill));
        writer.WriteAttributeString("", EnumTextConverter2.ToText(tile.Alignment));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Opens two nested elements and closes both. Each of the four doubles is cast to int and
    /// omitted when 0; for example, a Width of 12.9 is written as 12.
    /// </summary>
    private void WriteStretch(XmlTextWriter writer, WorkbookEncryption picture)
    {
        CellFormat4 stretch = picture.GetStandardInfo();
        writer.WriteStartElement("", null);
        writer.WriteStartElement("", null);
        if (stretch.Width != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)stretch.Width));
        }
        if (stretch.Height != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)stretch.Height));
        }
        if (stretch.Margin != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)stretch.Margin));
        }
        if (stretch.Depth != 0d)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString((int)stretch.Depth));
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Used for shape fills and also for gradient lines, through WriteLine.
    /// </summary>
    private void WriteGradientFill(XmlTextWriter writer, GradientFill gradient)
    {
        writer.WriteStartElement("", null);
        string rotate = gradient.isActive ? "" : "";
        writer.WriteAttributeString("", rotate);
        // The stop-list element is written only when there is at least one stop. Each stop
        // position is multiplied by 1000, so 0.25 becomes 250, and a raw scale of 100000 means no
        // alpha.
        if (gradient.Stops().Count > 0)
        {
            writer.WriteStartElement("", null);
            for (int i = 0; i < gradient.Stops().Count; i++)
            {
                // Stops are written in their collection order, and each stop's color gets its own
                // alpha.
                ColorTint stop = gradient.Stops().ampd(i);
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(stop.GetSeconds() * 1000d));
                int alpha;
                if (stop.GetRawScale() != 100000)
                {
                    alpha = stop.GetRawScale();
                }
                else
                {
                    alpha = -1;
                }
                WriteCellValue(writer, stop.Styles, alpha, this.workbook);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        // When a brush is present, IsSolidOrEmpty selects the offset form with its optional flag.
        // Otherwise the path form writes the format label and a nested tile-rectangle element.
        if (gradient.brush != null)
        {
            if (gradient.IsSolidOrEmpty())
            {
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(gradient.GetSolidBrush().Offset));
                if (gradient.GetSolidBrush().HasValue)
                {
                    writer.WriteAttributeString("", "");
                }
                writer.WriteEndElement();
            }
            else
            {
                CellFormatSnapshot path = gradient.GetGradientBrush();
                writer.WriteStartElement("", null);
                writer.WriteAttributeString("", EnumTextConverter2.ToText(path.Format));
                this.WriteTileRect(writer, path, "");
                writer.WriteEndElement();
            }
        }
        // A non-null PeekGradient adds one more tile-rectangle child after the brush part.
        if (gradient.PeekGradient() != null)
        {
            this.WriteTileRect(writer, gradient.PeekGradient(), "");
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Each of the four values is omitted when it is 0, so an all-zero rectangle becomes an empty
    /// element.
    /// </summary>
    private void WriteTileRect(XmlTextWriter writer, CellFormatSnapshot rect, string suffix)
    {
        writer.WriteStartElement("" + suffix, null);
        if (rect.Row != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rect.Row));
        }
        if (rect.Column != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rect.Column));
        }
        if (rect.ColumnSpan != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rect.ColumnSpan));
        }
        if (rect.RowSpan != 0)
        {
            writer.WriteAttributeString("", EnumTextConverter2.ToInvariantString(rect.RowSpan));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// The pattern attribute comes first, then the BackgroundColor child, then the ForegroundColor
    /// child. A TintLevel or ShadeLevel of 100 means no alpha; any other level is multiplied by
    /// 1000, so 40 becomes 40000.
    /// </summary>
    private void WritePatternFill(XmlTextWriter writer, CellFormat2 format)
    {
        CellShading shading = format.GetAlignmentHandler();
        string pattern = EnumTextConverter2.GetTokenText(shading.Pattern);
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", pattern);
        writer.WriteStartElement("", null);
        int backgroundAlpha;
        if (shading.TintLevel != 100)
        {
            backgroundAlpha = shading.TintLevel * 1000;
        }
        else
        {
            backgroundAlpha = -1;
        }
        WriteCellValue(writer, shading.BackgroundColor, backgroundAlpha, this.workbook);
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        int foregroundAlpha;
        if (shading.ShadeLevel != 100)
        {
            foregroundAlpha = shading.ShadeLevel * 1000;
        }
        else
        {
            foregroundAlpha = -1;
        }
        WriteCellValue(writer, shading.ForegroundColor, foregroundAlpha, this.workbook);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes one line element. It holds the width, cap and compound attributes, then a fill
    /// choice, then optional dash, join, head-end and tail-end children, in that order.
    /// </summary>
    private void WriteLine(XmlTextWriter writer, ElementRecord line)
    {
        writer.WriteStartElement("", null);
        object value = null;
        if (line.IsWidthSet())
        {
            // The width is converted from points through PointsToEmu before it is formatted.
            string width = EnumTextConverter2.ToInvariantString(EnumTextConverter2.PointsToEmu(line.GetWidth()));
            writer.WriteAttributeString("", width);
        }
        // The cap (key 2) and compound (key 0) attributes are read only for visible lines. Each
        // boxed value is cast to its own enum type.
        if (line.IsVisible())
        {
            value = line.GetFormulaBuffer().pnd((PropertyKey)2);
            if (value != null)
            {
                ColorValue cap = (ColorValue)value;
                writer.WriteAttributeString("", EnumTextConverter2.DescribeOutcome(cap));
            }
            value = line.GetFormulaBuffer().pnd(0);
            if (value != null)
            {
                DashStyle2 compound = (DashStyle2)value;
                writer.WriteAttributeString("", EnumTextConverter2.ToTypeName(compound));
            }
        }
        if (!line.IsVisible())
        {
            // An invisible line gets an empty fill element and no color.
            writer.WriteElementString("", null);
        }
        else if (line.aoli() == (BorderSide2)8 || line.aoli() == (BorderSide2)7 || line.aoli() == (BorderSide2)6)
        {
            this.WriteLinePattern(writer, line);
        }
        else if (line.IsColorSet())
        {
            if (line.aoll() == (FillPatternMode)3)
            {
                // Fill mode 3 reuses the gradient writer on the line's gradient; mode 1 writes a
                // solid color. Any other mode writes no fill child.
                this.WriteGradientFill(writer, line.GetGradient());
            }
            else if (line.aoll() == (FillPatternMode)1)
            {
                this.WriteSolidFill(writer, line);
            }
        }
        // Key 1 only signals that a dash style is set. The value actually written comes from
        // GetDashStyle.
        value = line.GetFormulaBuffer().pnd((PropertyKey)1);
        if (value != null)
        {
            string dash = EnumTextConverter2.ToFormatName(line.GetDashStyle());
            WriteValueElement(writer, "", "", dash);
        }
        this.WriteLineJoin(writer, line);
        this.WriteLineEnd(writer, line, true);
        this.WriteLineEnd(writer, line, false);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The head end reads keys 4, 5 and 6 (type, width, length); the tail end reads keys 7, 8 and
    /// 9.
    /// </summary>
    private void WriteLineEnd(XmlTextWriter writer, ElementRecord line, bool isHead)
    {
        object type = null;
        object width = null;
        object length = null;
        string suffix = null;
        if (isHead)
        {
            type = line.GetFormulaBuffer().pnd((PropertyKey)4);
            width = line.GetFormulaBuffer().pnd((PropertyKey)5);
            length = line.GetFormulaBuffer().pnd((PropertyKey)6);
            suffix = "";
        }
        else
        {
            type = line.GetFormulaBuffer().pnd((PropertyKey)7);
            width = line.GetFormulaBuffer().pnd((PropertyKey)8);
            length = line.GetFormulaBuffer().pnd((PropertyKey)9);
            suffix = "";
        }
        // No element is written when none of the three properties is set. Each one that is present
        // is cast to its own enum type.
        if (type == null && width == null && length == null)
        {
            return;
        }
        writer.WriteStartElement("" + suffix, null);
        if (type != null)
        {
            writer.WriteAttributeString("", EnumTextConverter2.DescribeConversion((Alignment9)type));
        }
        if (width != null)
        {
            writer.WriteAttributeString("", EnumTextConverter2.KindToText((ZoomLevel2)width));
        }
        if (length != null)
        {
            writer.WriteAttributeString("", EnumTextConverter2.DescribeStatus((SummaryType)length));
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Key 3 holds the join kind. Values 0, 1 and 2 each write their own element, and any other
    /// value writes nothing.
    /// </summary>
    private void WriteLineJoin(XmlTextWriter writer, ElementRecord line)
    {
        object value = line.GetFormulaBuffer().pnd((PropertyKey)3);
        if (value == null)
        {
            return;
        }
        AnchorCode join = (AnchorCode)value;
        if (join == (AnchorCode)1)
        {
            writer.WriteElementString("", null);
        }
        else if (join == (AnchorCode)2)
        {
            writer.WriteStartElement("", null);
            writer.WriteAttributeString("", "");
            writer.WriteEndElement();
        }
        else if (join == 0)
        {
            writer.WriteElementString("", null);
        }
    }

    /// <summary>
    /// The alpha comes from key 10 of the formula buffer, unboxed as an int, or stays -1 when
    /// missing.
    /// </summary>
    private void WriteSolidFill(XmlTextWriter writer, ElementRecord line)
    {
        writer.WriteStartElement("", null);
        int alpha = -1;
        object value = line.GetFormulaBuffer().pnd((PropertyKey)10);
        if (value != null)
        {
            alpha = (int)value;
        }
        WriteCellValue(writer, line.CellFormula, alpha, this.workbook);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The preset is chosen by aoli: 7 and 6 each have their own value, and 8 keeps the initial
    /// one. Both nested color children are written with fixed values rather than the line's own
    /// colors.
    /// </summary>
    private void WriteLinePattern(XmlTextWriter writer, ElementRecord line)
    {
        string preset = "";
        if (line.aoli() == (BorderSide2)7)
        {
            preset = "";
        }
        else if (line.aoli() == (BorderSide2)6)
        {
            preset = "";
        }
        writer.WriteStartElement("", null);
        writer.WriteAttributeString("", preset);
        writer.WriteStartElement("", null);
        WriteValueElement(writer, "", "", "");
        writer.WriteEndElement();
        writer.WriteStartElement("", null);
        WriteValueElement(writer, "", "", "");
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    /// <summary>
    /// Never tries a preset name; it always writes the normal color forms.
    /// </summary>
    internal static void WriteCellValue(XmlTextWriter writer, ColorValue2 color, int alpha, Workbook2 workbook)
    {
        WriteCellValueOrNode(writer, color, alpha, workbook, false);
    }

    /// <summary>
    /// Every path opens exactly one element, and the single WriteEndElement at the end closes it
    /// after the alpha and effects have been added as children.
    /// </summary>
    internal static void WriteCellValueOrNode(XmlTextWriter writer, ColorValue2 color, int alpha, Workbook2 workbook, bool usePreset)
    {
        bool written = false;
        if (usePreset)
        {
            // A null result from ResolveText falls through to the normal color forms below.
            string presetName = EnumTextConverter2.ResolveText(color.ResolveArgb(workbook));
            if (presetName != null)
            {
                writer.WriteStartElement("", "", null);
                writer.WriteAttributeString("", presetName);
                written = true;
            }
        }
        if (!written)
        {
            // Kind 4 writes an index-resolved attribute. Kind 2 formats the raw RGB value through
            // Color.FromArgb. Any other kind is resolved against the workbook.
            if (color.Kind() == (FormulaErrorKind)4)
            {
                writer.WriteStartElement("", "", null);
                writer.WriteAttributeString("", EnumTextConverter2.FormatIndexResolved(color.Rgb()));
            }
            else
            {
                writer.WriteStartElement("", "", null);
                if (color.Kind() == (FormulaErrorKind)2)
                {
                    writer.WriteAttributeString("", EnumTextConverter2.ColorToRgbHex(Color.FromArgb(color.Rgb())));
                }
                else
                {
                    writer.WriteAttributeString("", EnumTextConverter2.ColorToRgbHex(color.ResolveColor(workbook)));
                }
            }
        }
        // SetAlpha stores the alpha in the color's own effect list, so the loop below writes it.
        // It also stays on the color object after this call returns.
        if (alpha != -1)
        {
            SetAlpha(color, alpha);
        }
        if (color.GetEffects() != null)
        {
            // Effects without a name are skipped. Kinds 23 and 24 become empty elements; all
            // others become a value element carrying effect.Index.
            foreach (CacheSlot effect in color.Effects)
            {
                string name = GetEffectName(effect.Source);
                if (name == null)
                {
                    continue;
                }
                if (effect.Source == (OptionKind2)23 || effect.Source == (OptionKind2)24)
                {
                    writer.WriteElementString("" + name, null);
                }
                else
                {
                    WriteValueElement(writer, "", name, EnumTextConverter2.ToInvariantString(effect.Index));
                }
            }
        }
        writer.WriteEndElement();
    }

    /// <summary>
    /// Looks up the kind-2 entry: if it is missing, one is created holding alpha; if it exists, its
    /// Index is overwritten. For example, alpha 30000 on a color with no kind-2 entry adds one
    /// holding 30000, and a later call on the same color replaces that value.
    /// </summary>
    private static void SetAlpha(ColorValue2 color, int alpha)
    {
        if (alpha == -1)
        {
            return;
        }
        CacheSlot slot = color.Effects.FindEntry((OptionKind2)2);
        if (slot == null)
        {
            color.Effects.CreateEntry((OptionKind2)2, alpha);
            return;
        }
        slot.Index = alpha;
    }

    /// <summary>
    /// Maps each effect kind from 0 to 27 to the name appended to its element. Several kinds share
    /// a name, and any other kind returns null so that the caller skips it.
    /// </summary>
    private static string GetEffectName(OptionKind2 kind)
    {
        switch (kind)
        {
            case 0:
                return "none";
            case (OptionKind2)1:
                return "average";
            case (OptionKind2)2:
                return "bottom";
            case (OptionKind2)3:
                return "aboveAverage";
            case (OptionKind2)4:
                return "notContainsText";
            case (OptionKind2)5:
                return "containsText";
            case (OptionKind2)6:
                return "endsWith";
            case (OptionKind2)7:
                return "beginsWith";
            case (OptionKind2)8:
                return "duplicateValues";
            case (OptionKind2)9:
                return "iconSet";
            case (OptionKind2)10:
                return "databar";
            case (OptionKind2)11:
                return "dataBar";
            case (OptionKind2)12:
                return "colorScale";
            case (OptionKind2)13:
                return "cellIs";
            case (OptionKind2)14:
                return "cellIs";
            case (OptionKind2)15:
                return "colorscale";
            case (OptionKind2)16:
                return "top10";
            case (OptionKind2)17:
                return "expression";
            case (OptionKind2)18:
                return "dataBar";
            case (OptionKind2)19:
                return "";
            case (OptionKind2)20:
                return "uniqueValues";
            case (OptionKind2)21:
                return "cellIs";
            case (OptionKind2)22:
                return "cellIs";
            case (OptionKind2)23:
                return "expression";
            case (OptionKind2)24:
                return "expression";
            case (OptionKind2)25:
                return "top10";
            case (OptionKind2)26:
                return "cellIs";
            case (OptionKind2)27:
                return "cellIs";
            default:
                return null;
        }
    }

    /// <summary>
    /// Writes an element whose name ends in suffix, with a single attribute carrying value.
    /// </summary>
    private static void WriteAttributeElement(XmlTextWriter writer, string suffix, string value)
    {
        writer.WriteStartElement("" + suffix, null);
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }

    /// <summary>
    /// The element name is prefix followed by name, and its single attribute carries value.
    /// </summary>
    private static void WriteValueElement(XmlTextWriter writer, string prefix, string name, string value)
    {
        writer.WriteStartElement(prefix + "" + name, null);
        writer.WriteAttributeString("", value);
        writer.WriteEndElement();
    }
}
