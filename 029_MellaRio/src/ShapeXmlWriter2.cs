using System;
using System.Collections;
using System.Drawing;
using System.Xml;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ShapeXmlWriter2
{
    #region Field

    private CellValueContext m_context;
    private string m_chartNamespace;
    private int m_dpiX;
    private DrawingObject m_shape;
    private string m_prefix;
    private FeatureState m_properties;
    private PictureCache m_pictureCache;

    #endregion

    #region Constructor

    internal ShapeXmlWriter2(CellValueContext context)
    {
        int key = 6;
        m_chartNamespace = RecordTableEnumerator.b("", key);
        m_context = context;
        m_dpiX = m_context.Writer.Workbook.adbc().rii();
        m_shape = m_context.Drawing;
        m_pictureCache = context.Context;
        if (m_context.Kind == SizeKind.Relative)
            m_prefix = RecordTableEnumerator.b("", key);
        else
            m_prefix = RecordTableEnumerator.b("", key);
        if (context.Drawing.Offset != null)
            m_properties = context.Drawing.Offset.Options;
    }

    #endregion

    #region Methods

    #region Serialize

    internal void WriteShape(XmlTextWriter writer)
    {
        int key = 12;
        if (!m_context.Handled)
        {
            switch (m_context.Kind)
            {
                case SizeKind.Absolute:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    break;
                case SizeKind.Relative:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_chartNamespace);
                    break;
                case SizeKind.OneCell:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    break;
                default:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    break;
            }
            if (m_context.Kind == SizeKind.TwoCell && m_shape.State() != ScaleMode.TwoCell)
            {
                string editAs = EnumTextConverter2.ToLabel(m_shape.State());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), editAs);
            }
            WriteAnchorPosition(writer);
        }

        WriteChartFrame(writer);
        WritePicture(writer);
        WriteGroupShape(writer);
        WriteAutoShape(writer);

        if (!m_context.Handled)
        {
            WriteClientData(writer);
            writer.WriteEndElement();
        }
    }

    internal void WriteShapeContent(XmlTextWriter writer)
    {
        int key = 2;
        if (!m_context.Handled)
        {
            switch (m_context.Kind)
            {
                case SizeKind.Absolute:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    break;
                case SizeKind.Relative:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_chartNamespace);
                    break;
                case SizeKind.OneCell:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    break;
                default:
                    writer.WriteStartElement(RecordTableEnumerator.b("", key));
                    break;
            }
            if (m_context.Kind == SizeKind.TwoCell && m_shape.State() != ScaleMode.TwoCell)
            {
                string editAs = EnumTextConverter2.ToLabel(m_shape.State());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), editAs);
            }
            WriteAnchorPosition(writer);
        }

        WriteWordArtShape(writer);

        if (!m_context.Handled)
        {
            WriteClientData(writer);
            writer.WriteEndElement();
        }
    }

    #endregion

    #region Shapes

    private void WriteGroupShape(XmlTextWriter writer)
    {
        int key = 3;
        if (m_shape.Mode() != ShapeKind.Group)
            return;

        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteGroupNonVisualProperties(writer);
        WriteShapeProperties(writer);
        ShapeGroup2 group = (ShapeGroup2)m_shape;
        DrawingObject[] children = group.GetChildArray();
        for (int i = 0; i < children.Length; i++)
        {
            CellValueContext childContext = new CellValueContext(m_pictureCache, children[i]);
            childContext.Handled = true;
            ShapeXmlWriter2 childWriter = new ShapeXmlWriter2(childContext);
            childWriter.WriteShape(writer);
        }
        writer.WriteEndElement();
    }

    private void WriteGroupNonVisualProperties(XmlTextWriter writer)
    {
        int key = 8;
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteNonVisualDrawingProperties(writer);
        string raw = GetRawXml(CellFlags.ShapeLocks);
        if (raw != null)
        {
            writer.WriteRaw(raw);
        }
        else
        {
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            if (m_shape.Locked)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteClientData(XmlTextWriter writer)
    {
        int key = 15;
        if (m_context.Kind == SizeKind.Relative)
            return;

        string raw = GetRawXml(CellFlags.ClientData);
        if (raw != null)
        {
            writer.WriteRaw(raw);
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (!m_shape.Enabled())
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        if (!m_shape.Active())
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
    }

    private bool IsConnector(DrawingObject shape)
    {
        if (shape.Offset == null || shape.Offset.Options == null || shape.Offset.Options.Context == null ||
            !shape.Offset.Options.Context.IsHidden)
            return false;

        if (shape.Mode() == ShapeKind.Line)
            return true;

        switch (shape.Options())
        {
            case CellErrorValue.Line:
            case CellErrorValue.StraightConnector1:
            case CellErrorValue.BentConnector2:
            case CellErrorValue.BentConnector3:
            case CellErrorValue.BentConnector4:
            case CellErrorValue.BentConnector5:
            case CellErrorValue.CurvedConnector2:
            case CellErrorValue.CurvedConnector3:
            case CellErrorValue.CurvedConnector4:
            case CellErrorValue.CurvedConnector5:
                return true;
        }
        return false;
    }

    private void WriteAutoShape(XmlTextWriter writer)
    {
        int key = 18;
        if (m_shape.Mode() == ShapeKind.Picture)
            return;

        if (m_shape.Mode() != ShapeKind.TextBox && !EnumTextConverter2.IsSuccessResult(m_shape))
        {
            if (m_shape.Mode() == ShapeKind.Group || m_shape.Options() != CellErrorValue.NotPrimitive)
                return;
        }

        bool isConnector = IsConnector(m_shape);
        if (!isConnector)
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        else
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));

        WriteShapeAttributes(writer);
        WriteShapeNonVisualProperties(writer);
        WriteShapeProperties(writer);
        WriteShapeStyle(writer);
        if (!isConnector)
            WriteTextBody(writer);
        writer.WriteEndElement();
    }

    private void WriteWordArtShape(XmlTextWriter writer)
    {
        int key = 6;
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteShapeAttributes(writer);
        WriteShapeNonVisualProperties(writer);
        WriteWordArtShapeProperties(writer);
        WriteWordArtBody(writer);
        writer.WriteEndElement();
    }

    private void WriteShapeStyle(XmlTextWriter writer)
    {
        int key = 14;
        BorderSet references = m_shape.GetLayout();
        if (references == null)
            return;

        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), references.Left.Name);
        RecordXmlWriter.WriteCellValue(writer, references.Left.Data, -1, m_context.Writer.Workbook);
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), references.Top.Name);
        RecordXmlWriter.WriteCellValue(writer, references.Top.Data, -1, m_context.Writer.Workbook);
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), references.Right.Name);
        RecordXmlWriter.WriteCellValue(writer, references.Right.Data, -1, m_context.Writer.Workbook);
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), references.Bottom.Name);
        RecordXmlWriter.WriteCellValue(writer, references.Bottom.Data, -1, m_context.Writer.Workbook);
        writer.WriteEndElement();

        writer.WriteEndElement();
    }

    private void WriteShapeNonVisualProperties(XmlTextWriter writer)
    {
        int key = 6;
        if (!IsConnector(m_shape))
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        else
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));

        WriteNonVisualDrawingProperties(writer);
        string raw = GetRawXml(CellFlags.ShapeLocks);
        if (raw != null)
        {
            writer.WriteRaw(raw);
        }
        else if (!IsConnector(m_shape))
        {
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
            if (m_shape.Mode() == ShapeKind.TextBox)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            if (m_shape.Locked)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            if (m_shape.Mode() == ShapeKind.TextBox)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    #endregion

    #region Text

    private void WriteTextParagraphs(XmlTextWriter writer)
    {
        int key = 4;
        RangeSegmenter props = m_shape.GetPropsIfCreated();
        if (props == null)
        {
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);
            return;
        }

        SourceEntry source;
        if (m_shape.Mode() != ShapeKind.TextBox)
        {
            source = SourceEntry.FromNodeSource(props, m_context.Writer.Workbook);
            SheetXmlWriter.WriteRichText(writer, source);
            return;
        }

        source = SourceEntry.FromWrapper((SheetRecord3)m_shape, m_context.Writer.Workbook);
        if (props.Text() == null && props.Span() > 0)
            SheetXmlWriter.WriteElementContent(writer, source);
        else
            SheetXmlWriter.WriteRichText(writer, source);
    }

    private void WriteWordArtParagraph(XmlTextWriter writer)
    {
        int key = 19;
        ShadowSource format = m_shape.CreateFormatter();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
#if MELLARIO_UNSETTLED_SHADOWSOURCE // the name table of the effect presets that atzf reads atzq into is held in no file
        string fontName = ShadowSource.atzf(format.atzq());
        if (fontName != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), fontName);
            writer.WriteEndElement();
        }
#endif

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(format.atzi() * 100));
#if MELLARIO_UNSETTLED_SHADOWSOURCE // which of the effect's flags (bold, italic, ...) atzk, atzj and atzl read is not known
        if (format.atzk())
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        if (format.atzj())
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        if (format.atzl())
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
#endif

        double spacing = format.atzp();
        if (spacing < 1d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(format.atzi() * 100 * (spacing - 1d) / 2d)));
        else if (spacing != 1d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(format.atzi() * 100 * (spacing - 1d))));
        else
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        WriteLine(writer);
        WriteFill(writer);

        PropertyAccessor shadow = m_shape.Handle2();
        if (shadow.AutoFit)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            double offsetX = shadow.MarginLeft;
            double offsetY = shadow.MarginRight;
            double distance = Math.Sqrt(offsetX * offsetX + offsetY * offsetY);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(distance * ExcelConstants.EmusPerPoint)));

            double direction;
            if (offsetX == 0d)
            {
                direction = offsetY > 0d ? 90d : -90d;
            }
            else
            {
                direction = Math.Atan(offsetY / offsetX) / Math.PI * 180d;
                if (offsetX > 0d)
                {
                    if (offsetY < 0d)
                        direction += 360d;
                }
                else
                {
                    direction += 180d;
                }
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(direction * ExcelConstants.MsPerMinute)));

            double zoom = shadow.Zoom;
            if (zoom != 1d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(zoom * ExcelConstants.CentiUnitsPerUnit)));
            double step = shadow.Step;
            if (step != 1d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(step * ExcelConstants.CentiUnitsPerUnit)));
            double skew = shadow.MinValue;
            if (skew != 0d)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(Math.Atan(skew) / Math.PI * 180d * ExcelConstants.MsPerMinute)));

            double vertical = shadow.HeightInches;
            double horizontal = shadow.WidthInches;
            string alignment;
            if (vertical > 0d)
            {
                if (horizontal > 0d)
                    alignment = RecordTableEnumerator.b("", key);
                else if (horizontal != 0d)
                    alignment = RecordTableEnumerator.b("", key);
                else
                    alignment = RecordTableEnumerator.b("", key);
            }
            else if (vertical != 0d)
            {
                if (horizontal > 0d)
                    alignment = RecordTableEnumerator.b("", key);
                else if (horizontal != 0d)
                    alignment = RecordTableEnumerator.b("", key);
                else
                    alignment = RecordTableEnumerator.b("", key);
            }
            else
            {
                if (horizontal > 0d)
                    alignment = RecordTableEnumerator.b("", key);
                else if (horizontal != 0d)
                    alignment = RecordTableEnumerator.b("", key);
                else
                    alignment = RecordTableEnumerator.b("", key);
            }
            if (alignment != "")
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), alignment);

            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ColorToRgbHex(shadow.BorderColor));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(shadow.ScaleFactor * ExcelConstants.CentiUnitsPerUnit)));
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        if (format.atzf() != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), format.atzf());
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), format.atzf());
            writer.WriteEndElement();
        }

        writer.WriteEndElement();
        writer.WriteElementString(RecordTableEnumerator.b("", key), format.atzh().Replace(RecordTableEnumerator.b("", key), ""));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteTextBody(XmlTextWriter writer)
    {
        int key = 7;
        if (!IsModified(CellFlags.TextBody))
        {
            WriteRawXml(CellFlags.TextBody, writer);
            return;
        }
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteBodyProperties(writer);
        WriteTextParagraphs(writer);
        writer.WriteEndElement();
    }

    private void WriteWordArtBody(XmlTextWriter writer)
    {
        int key = 11;
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteWordArtBodyProperties(writer);
        WriteWordArtParagraph(writer);
        writer.WriteEndElement();
    }

    private void WriteBodyProperties(XmlTextWriter writer)
    {
        int key = 10;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (m_shape.Primary() != CommentVisibility.Overflow)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ModeToName(m_shape.Primary()));
        if (m_shape.Secondary() != CommentVisibility.Overflow)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ModeToName(m_shape.Secondary()));

        string wrap = RecordTableEnumerator.b("", key);
        RangeSegmenter props = m_shape.GetPropsIfCreated();
        if (props != null && !props.visible)
            wrap = RecordTableEnumerator.b("", key);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), wrap);

        StyleProperties2 frame = m_shape.TextFrame();
        if (!frame.FlagThree())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.WidthRaw()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.SpacingRaw()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.HeightRaw()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.PaddingRaw()));
        }

        if (props != null)
        {
            if (props.Alignment() != ItemKind.Top)
            {
                string anchor = EnumTextConverter2.FormatTokenKind(props.Alignment());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), anchor);
            }
            if (props.Mode() != BlendMode.Horizontal)
            {
                string vertical = EnumTextConverter2.ToText(props.Mode());
                if (vertical != null)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), vertical);
            }
        }

        if (frame.FlagOne())
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);
        writer.WriteEndElement();
    }

    private void WriteWordArtBodyProperties(XmlTextWriter writer)
    {
        int key = 13;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        StyleProperties2 frame = m_shape.TextFrame();
        if (!frame.FlagThree())
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.WidthRaw()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.SpacingRaw()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.HeightRaw()));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(frame.PaddingRaw()));
        }
        if (frame.FlagOne())
            writer.WriteElementString(RecordTableEnumerator.b("", key), null);

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.GetCodeText(m_shape.Options()));
        PageMargins style = m_shape.Style();
        int count = style.CountOptions();
        if (count > 0)
        {
            int index = 1;
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            for (int id = 327; id <= 336; id++)
            {
                if (!style.HasRawValue(id))
                    continue;
                int value = style.GetRawValue(id);
                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                if (count > 1)
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + index);
                else
                    writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key) + EnumTextConverter2.ToInvariantString((int)(value / 21600d * 100000d)));
                writer.WriteEndElement();
                index++;
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();

        ShapeOptions options = new ShapeOptions(m_shape);
        if (options.Option703Flag3())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            string preset = RecordTableEnumerator.b("", key);
            double tiltX = options.Option715();
            double tiltY = options.Option716();
            double tiltZ = options.Option717();
            if (tiltX > 0d)
            {
                if (tiltY > 0d)
                {
                    if (tiltZ > 0d)
                        preset = RecordTableEnumerator.b("", key);
                }
                else if (tiltY == 0d)
                {
                    preset = RecordTableEnumerator.b("", key);
                }
            }
            else if (tiltX == 0d)
            {
                if (tiltY == 0d)
                    preset = RecordTableEnumerator.b("", key);
            }
            else if (tiltY < 0d)
            {
                if (tiltZ > 0d)
                    preset = RecordTableEnumerator.b("", key);
                else
                    preset = RecordTableEnumerator.b("", key);
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), preset);

            if (options.Option705() != 0d || options.Option704() != 0d)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                double latitude = options.Option705();
                if (latitude > 0d)
                    latitude = 360d - latitude;
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(latitude * ExcelConstants.MsPerMinute)));
                double longitude = options.Option704();
                if (longitude < 0d)
                    longitude += 360d;
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(longitude * ExcelConstants.MsPerMinute)));
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
                writer.WriteEndElement();
            }
            writer.WriteEndElement();

            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            string rig = RecordTableEnumerator.b("", key);
            if (!options.Option767Flag0())
                rig = RecordTableEnumerator.b("", key);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), rig);

            string lightDirection = RecordTableEnumerator.b("", key);
            int lightX = options.Option723();
            int lightY = options.Option724();
            if (lightX > 0)
            {
                if (lightY > 0)
                    lightDirection = RecordTableEnumerator.b("", key);
            }
            else if (lightX == 0)
            {
                if (lightY > 0)
                    lightDirection = RecordTableEnumerator.b("", key);
                else if (lightY != 0)
                    lightDirection = RecordTableEnumerator.b("", key);
            }
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), lightDirection);
            writer.WriteEndElement();
            writer.WriteEndElement();

            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(options.Option645() * ExcelConstants.EmusPerPoint) - 27000));
            string material = options.Option703Flag2() ? RecordTableEnumerator.b("", key) : RecordTableEnumerator.b("", key);
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), material);
            Color extrusionColor = options.Option647();
            if (!extrusionColor.IsEmpty)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ColorToRgbHex(extrusionColor));
                writer.WriteEndElement();
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    #endregion

    #region Picture and chart

    private void WritePicture(XmlTextWriter writer)
    {
        int key = 8;
        if (m_context.Drawing.Mode() != ShapeKind.Picture)
            return;

        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteShapeAttributes(writer);
        WritePictureNonVisualProperties(writer);
        WriteBlipFill(writer);
        WriteShapeProperties(writer);
        writer.WriteEndElement();
    }

    private void WriteBlipFill(XmlTextWriter writer)
    {
        int key = 1;
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (!m_context.IsAlternate)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_context.RelationId);
        else
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_context.RelationId);

        if (m_context.Drawing.Handle().ColorSlots != null)
            WriteBlipColors(writer);
        if (m_context.Drawing.Handle().Items != null)
        {
            for (int i = 0; i < m_context.Drawing.Handle().Items.Count; i++)
                writer.WriteRaw((string)m_context.Drawing.Handle().Items[i]);
        }
        writer.WriteEndElement();

        WriteSourceRectangle(writer);
        if (!m_shape.IsUpdating)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WriteBlipColors(XmlTextWriter writer)
    {
        int key = 8;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        RecordXmlWriter.WriteCellValue(writer, m_context.Drawing.Handle().ColorSlots.FirstColor.bagm, m_context.Drawing.Handle().ColorSlots.FirstIndex, m_context.Writer.Workbook);
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        RecordXmlWriter.WriteCellValue(writer, m_context.Drawing.Handle().ColorSlots.SecondColor.bagm, m_context.Drawing.Handle().ColorSlots.SecondIndex, m_context.Writer.Workbook);
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteSourceRectangle(XmlTextWriter writer)
    {
        int key = 10;
        CellStyle7 crop = m_shape.Handle();
        double leading = crop.Leading();
        double trailing = crop.Trailing();
        double bottom = crop.Bottom();
        double hanging = crop.Hanging();
        if (leading == 0d && trailing == 0d && bottom == 0d && hanging == 0d)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        if (bottom > 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(bottom * 100000d)));
        if (leading > 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(leading * 100000d)));
        if (hanging > 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(hanging * 100000d)));
        if (trailing > 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(trailing * 100000d)));
        writer.WriteEndElement();
    }

    private void WritePictureNonVisualProperties(XmlTextWriter writer)
    {
        int key = 11;
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteNonVisualDrawingProperties(writer);
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteChartFrame(XmlTextWriter writer)
    {
        int key = 3;
        if (m_context.Drawing.Mode() != ShapeKind.Chart)
            return;

        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteShapeAttributes(writer);
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        WriteNonVisualDrawingProperties(writer);
        writer.WriteElementString(m_prefix + RecordTableEnumerator.b("", key), null);
        writer.WriteEndElement();
        WriteTransform(writer);
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_context.RelationId);
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    #endregion

    #region Non-visual properties

    private void WriteNonVisualDrawingProperties(XmlTextWriter writer)
    {
        int key = 10;
        writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        string id = GetRawXml(CellFlags.ShapeId);
        if (id != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), id);
        else if (m_context.PictureIndex != -1)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(m_context.PictureIndex));

        string name = m_shape.Key();
        if (name != null && name != "")
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), CellTokenMapper.EncodeName(name));

        string description = m_shape.Expression();
        if (description != null && description != "")
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), description);

        string title = m_shape.AlternativeText();
        if (title != null && title != "")
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), title);

        if (m_shape.IsHidden())
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        if (m_context.ResolvedName != null)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_context.ResolvedName);
            writer.WriteEndElement();
        }

        string hyperlinks = GetRawXml(CellFlags.Hyperlinks);
        if (hyperlinks != null)
            writer.WriteRaw(hyperlinks);

        string extensions = GetRawXml(CellFlags.NonVisualExtensions);
        if (extensions != null)
            writer.WriteRaw(extensions);
        writer.WriteEndElement();
    }

    private void WriteShapeAttributes(XmlTextWriter writer)
    {
        int key = 15;
        string macro = GetRawXml(CellFlags.Macro);
        if (macro != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), macro);
        else if (m_shape.Caption() != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), m_shape.Caption());

        string published = GetRawXml(CellFlags.Published);
        if (published != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), published);

        string locksText = GetRawXml(CellFlags.LocksText);
        if (locksText != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), locksText);
        else if (m_shape.Mode() == ShapeKind.TextBox && !((SheetRecord3)m_shape).GetProps().IsDirty)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        string textLink = GetRawXml(CellFlags.TextLink);
        if (textLink != null)
        {
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), textLink);
            return;
        }
        string formula = m_shape.GetFormulaText();
        if (formula != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), formula);
    }

    #endregion

    #region Shape properties

    private void WriteShapeProperties(XmlTextWriter writer)
    {
        int key = 14;
        if (!m_shape.HasHyperlink())
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        else
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));

        string mode = GetRawXml(CellFlags.BlackWhiteMode);
        if (mode != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), mode);

        WriteTransform(writer);
        if (!m_shape.HasHyperlink())
            WriteGeometry(writer);
        WriteFill(writer);
        if (!m_shape.HasHyperlink())
            WriteLine(writer);
        WriteEffects(writer);
        writer.WriteEndElement();
    }

    private void WriteWordArtShapeProperties(XmlTextWriter writer)
    {
        int key = 14;
        if (m_shape.HasHyperlink())
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));
        else
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));

        WriteTransform(writer);
        writer.WriteStartElement(RecordTableEnumerator.b("", key), null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteElementString(RecordTableEnumerator.b("", key), null);
        writer.WriteEndElement();
    }

    private void WriteTransform(XmlTextWriter writer)
    {
        int key = 16;
        bool flipVertical = m_shape.get_Context().aubl().IsFlippedVertically();
        bool flipHorizontal = m_shape.get_Context().aubl().IsFlippedHorizontally();
        if (m_shape.Mode() != ShapeKind.Chart)
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
        else
            writer.WriteStartElement(m_prefix + RecordTableEnumerator.b("", key));

        if (m_shape.HeightValue != 0d)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((int)(m_shape.HeightValue * 60000d)));
        if (flipHorizontal)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        if (flipVertical)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));

        int dpiY = m_context.Writer.Workbook.adbc().rgm();
        int x = 0;
        int y = 0;
        int width = 0;
        int height = 0;
        if (m_shape.IsNestedShape())
        {
            RowFormat bounds = m_shape.get_Context().aubk();
            ShapeGroup2 group = (ShapeGroup2)m_shape.Tag;
            x = (int)(bounds.Index() * (group.GroupStyle().Top / 4000d) + 0.5) + group.GroupStyle().Left;
            y = (int)(bounds.Level() * (group.GroupStyle().Bottom / 4000d) + 0.5) + group.GroupStyle().Right;
            width = (int)(bounds.Span() * (group.GroupStyle().Top / 4000d) + 0.5);
            height = (int)(bounds.Count() * (group.GroupStyle().Bottom / 4000d) + 0.5);
        }
        else
        {
            if (m_context.Kind != SizeKind.Relative)
            {
                x = EnumTextConverter2.PixelsToEmu(m_shape.ResolveWidth(), m_dpiX);
                y = EnumTextConverter2.PixelsToEmu(m_shape.GetFrozenExtent(), dpiY);
            }
            else
            {
                int left, top, right, bottom;
                m_shape.GetPlacement(out left, out top, out right, out bottom);
                double relativeX = Math.Min(1d, left / 4000d);
                double relativeY = Math.Min(1d, top / 4000d);
                double offsetX = relativeX * m_context.Sheet.ChartShape().GetWidthPixels();
                x = EnumTextConverter2.PixelsToEmu((int)offsetX, m_dpiX);
                double offsetY = relativeY * m_context.Sheet.ChartShape().GetHeightPixels();
                y = EnumTextConverter2.PixelsToEmu((int)offsetY, dpiY);
            }
            width = EnumTextConverter2.PixelsToEmu(m_shape.GetWidthPixels(), m_dpiX);
            if (width < 0)
                width = 0;
            height = EnumTextConverter2.PixelsToEmu(m_shape.GetHeightPixels(), dpiY);
            if (height < 0)
                height = 0;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(x));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(y));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(width));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(height));
        writer.WriteEndElement();

        if (m_shape.HasHyperlink())
        {
            Insets2 childBounds = ((ShapeGroup2)m_shape).GroupStyle();
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(childBounds.Left));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(childBounds.Right));
            writer.WriteEndElement();
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(childBounds.Top));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(childBounds.Bottom));
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
    }

    private void WritePoint(XmlTextWriter writer, int x, int y)
    {
        int key = 5;
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(x));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(y));
        writer.WriteEndElement();
    }

    private void WriteGeometry(XmlTextWriter writer)
    {
        int key = 18;
        if (m_shape.Options() != CellErrorValue.NotPrimitive)
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            FunctionCode preset = EnumTextConverter2.ToLegacyScanCode(m_shape.Options());
            if (preset == (FunctionCode)5) // the rectangle preset (ToLegacyScanCode maps legacy code 1 to 5)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            else
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.GetRecordName(preset));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            foreach (StringPair guide in m_shape.Style().Entries())
                WriteGuide(writer, guide);
            writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        BoundsTracker tracker = m_shape.Helper();
        ArrayList paths = tracker.Items();
        tracker.UpdateExtents();
        for (int pathIndex = 0; pathIndex < paths.Count; pathIndex++)
        {
            EntryCollection path = (EntryCollection)paths[pathIndex];
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            if (path.isEnabled)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            if (path.kind != AlignmentKind2.Normal)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), CodeConverter.ModeToString(path.kind));
            if (!path.isActive)
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((float)path.startOffset));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString((float)path.endOffset));

            for (int segmentIndex = 0; segmentIndex < path.GetEntries().Count; segmentIndex++)
            {
                ItemHolder2 segment = (ItemHolder2)path.GetEntries()[segmentIndex];
                Point point;
                switch (segment.Owner)
                {
                    case CategoryKind.LineTo:
                        writer.WriteStartElement(RecordTableEnumerator.b("", key));
                        point = (Point)segment.Items()[1];
                        WritePoint(writer, point.X, point.Y);
                        writer.WriteEndElement();
                        break;
                    case CategoryKind.CubicBezierTo:
                        writer.WriteStartElement(RecordTableEnumerator.b("", key));
                        point = (Point)segment.Items()[1];
                        WritePoint(writer, point.X, point.Y);
                        point = (Point)segment.Items()[2];
                        WritePoint(writer, point.X, point.Y);
                        point = (Point)segment.Items()[3];
                        WritePoint(writer, point.X, point.Y);
                        writer.WriteEndElement();
                        break;
                    case CategoryKind.MoveTo:
                        writer.WriteStartElement(RecordTableEnumerator.b("", key));
                        point = (Point)segment.Items()[0];
                        WritePoint(writer, point.X, point.Y);
                        writer.WriteEndElement();
                        break;
                    case CategoryKind.Close:
                        writer.WriteStartElement(RecordTableEnumerator.b("", key));
                        writer.WriteEndElement();
                        break;
                }
            }
            writer.WriteEndElement();
        }
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteGuide(XmlTextWriter writer, StringPair guide)
    {
        int key = 12;
        if (guide.First == null || guide.Second == null)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), guide.First);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), guide.Second);
        writer.WriteEndElement();
    }

    private void WriteFill(XmlTextWriter writer)
    {
        if (m_shape.Drawing().aygw() == 0 && m_shape.Drawing().Dirty)
        {
            m_shape.Drawing().SetMode(FillKind.Solid);
            m_shape.Drawing().GetFontHandler().SetForegroundColor(Color.White);
        }
        RecordXmlWriter recordWriter = new RecordXmlWriter(m_context);
        recordWriter.WriteChartFormat(writer, m_shape.Drawing());
    }

    private void WriteEffects(XmlTextWriter writer)
    {
        bool written = WriteRawXml(CellFlags.EffectList, writer);
        if (!written)
            WriteRawXml(CellFlags.EffectDag, writer);
        WriteRawXml(CellFlags.Scene3D, writer);
        WriteRawXml(CellFlags.Shape3D, writer);
        WriteRawXml(CellFlags.ShapeExtensions, writer);
    }

    #endregion

    #region Line

    private void WriteLine(XmlTextWriter writer)
    {
        int key = 18;
        if (m_shape.Borders().Visible())
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            WriteLineAttributes(writer);
            WriteLineFill(writer);
            WriteLineDash(writer);
            WriteLineJoin(writer);
            WriteLineEnd(writer, true);
            WriteLineEnd(writer, false);
            writer.WriteEndElement();
            return;
        }
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        WriteLineAttributes(writer);
        writer.WriteElementString(RecordTableEnumerator.b("", key), null);
        writer.WriteEndElement();
    }

    private void WriteLineAttributes(XmlTextWriter writer)
    {
        int key = 0;
        string width = GetRawXml(CellFlags.LineWidth);
        if (IsModified(CellFlags.LineWidth))
            width = EnumTextConverter2.ToInvariantString(EnumTextConverter2.PointsToEmu(m_shape.Borders().LineWidth()));
        if (width != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), width);

        string cap = GetRawXml(CellFlags.LineCap);
        if (cap != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), cap);

        string compound = GetRawXml(CellFlags.LineCompound);
        if (IsModified(CellFlags.LineCompound))
            compound = EnumTextConverter2.ToTypeName(m_shape.Borders().FillMode());
        if (compound != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), compound);

        string alignment = GetRawXml(CellFlags.LineAlignment);
        if (alignment != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), alignment);
    }

    private void WriteLineFill(XmlTextWriter writer)
    {
        int key = 10;
        if (!IsModified(CellFlags.LineSolidFill))
        {
            if (WriteRawXml(CellFlags.LineNoFill, writer))
                return;
            if (WriteRawXml(CellFlags.LineGradientFill, writer))
                return;
            WriteRawXml(CellFlags.LineSolidFill, writer);
            return;
        }

        if (m_shape.Borders().TestFlag(FlagId.LineColor) || m_shape.Borders().TestFlag(FlagId.LineOpacity))
        {
            Color color = m_shape.Borders().FillColor();
            bool isEmpty = ColorHelper.IsEmptyColor(color);
            double opacity = m_shape.Borders().Opacity();
            if (opacity == 1d && isEmpty)
                return;

            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            if (!isEmpty)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                string rgb = ValueConverter2.IntegerToWideString(color.ToArgb()).Substring(2);
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), rgb);
            }
            if (opacity != 1d)
            {
                writer.WriteStartElement(RecordTableEnumerator.b("", key));
                int alpha = (int)(100000d * m_shape.Borders().Opacity());
                writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(alpha));
                writer.WriteEndElement();
            }
            if (!isEmpty)
                writer.WriteEndElement();
            writer.WriteEndElement();
            return;
        }

        if (m_shape.Borders().Visible() && EnumTextConverter2.IsInCodeRange(m_shape.Options()))
        {
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteStartElement(RecordTableEnumerator.b("", key));
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
            writer.WriteEndElement();
            writer.WriteEndElement();
        }
    }

    private void WriteLineDash(XmlTextWriter writer)
    {
        int key = 11;
        if (!IsModified(CellFlags.LinePresetDash))
        {
            if (!WriteRawXml(CellFlags.LineCustomDash, writer))
                WriteRawXml(CellFlags.LinePresetDash, writer);
            return;
        }
        if (m_shape.Borders().LineStyle() == ChartMarkerKind.Solid)
            return;

        string dash = EnumTextConverter2.ToKeyword(m_shape.Borders().LineStyle());
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), dash);
        writer.WriteEndElement();
    }

    private void WriteLineJoin(XmlTextWriter writer)
    {
        WriteRawXml(CellFlags.LineJoinRound, writer);
        WriteRawXml(CellFlags.LineJoinBevel, writer);
        WriteRawXml(CellFlags.LineJoinMiter, writer);
        WriteRawXml(CellFlags.LineExtensions, writer);
    }

    private void WriteLineEnd(XmlTextWriter writer, bool head)
    {
        int key = 16;
        ShapeFormat2 borders = m_shape.Borders();
        Alignment9 type;
        ZoomLevel2? width = null;
        SummaryType? length = null;
        string suffix;
        if (head)
        {
            type = borders.HorizontalAlign();
            if (borders.PropertyTable().axqm(466) != null)
                width = borders.VerticalAlign();
            if (borders.PropertyTable().axqm(467) != null)
                length = borders.Rotation();
            suffix = RecordTableEnumerator.b("", key);
        }
        else
        {
            type = borders.TextWrap();
            if (borders.PropertyTable().axqm(466) != null)
                width = borders.VerticalJustify();
            if (borders.PropertyTable().axqm(467) != null)
                length = borders.Indent();
            suffix = RecordTableEnumerator.b("", key);
        }

        if (type == Alignment9.None)
            return;

        writer.WriteStartElement(RecordTableEnumerator.b("", key) + suffix, null);
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.DescribeConversion(type));
        if (width != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.KindToText(width.Value));
        if (length != null)
            writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.DescribeStatus(length.Value));
        writer.WriteEndElement();
    }

    #endregion

    #region Stored properties

    private bool WriteRawXml(CellFlags flag, XmlTextWriter writer)
    {
        string raw = GetRawXml(flag);
        if (raw != null)
        {
            writer.WriteRaw(raw);
            return true;
        }
        return false;
    }

    private string GetRawXml(CellFlags flag)
    {
        if (m_properties == null || m_properties.Context == null)
            return null;
        return m_properties.GetFieldValue(flag);
    }

    private bool IsModified(CellFlags flag)
    {
        if (m_properties == null || m_properties.Context == null)
            return true;
        return m_properties.HasFlag(flag);
    }

    #endregion

    #region Anchors

    private void WriteAnchorPosition(XmlTextWriter writer)
    {
        switch (m_context.Kind)
        {
            case SizeKind.Absolute:
                WriteAbsoluteAnchor(writer);
                return;
            case SizeKind.Relative:
                WriteRelativeAnchor(writer);
                return;
            case SizeKind.OneCell:
                WriteOneCellAnchor(writer);
                return;
            default:
                WriteTwoCellAnchor(writer);
                return;
        }
    }

    private void WriteRelativeAnchor(XmlTextWriter writer)
    {
        int key = 6;
        int left, top, right, bottom;
        m_shape.GetPlacement(out left, out top, out right, out bottom);
        double fromX = Math.Min(1d, left / 4000d);
        double fromY = Math.Min(1d, top / 4000d);
        double toX = Math.Min(1d, right / 4000d);
        double toY = Math.Min(1d, bottom / 4000d);

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(fromX));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(fromY));
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(toX));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(toY));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    private void WriteAbsoluteAnchor(XmlTextWriter writer)
    {
        int key = 2;
        int width = m_shape.GetWidthPixels();
        int height = m_shape.GetHeightPixels();
        if (width < 911)
        {
            width = 900;
            height = 600;
        }
        width = EnumTextConverter2.PixelsToEmu(width, m_dpiX);
        height = EnumTextConverter2.PixelsToEmu(height, m_dpiX);

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), RecordTableEnumerator.b("", key));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(width));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(height));
        writer.WriteEndElement();
    }

    private void WriteOneCellAnchor(XmlTextWriter writer)
    {
        int key = 9;
        int fromColumn = m_shape.Top();
        int fromColumnOffset = m_shape.GetColumnOffset();
        int fromRow = m_shape.Left();
        int fromRowOffset = m_shape.GetRowOffset();

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(fromColumn));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(EnumTextConverter2.PixelsToEmu(fromColumnOffset, m_dpiX)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(fromRow));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(EnumTextConverter2.PixelsToEmu(fromRowOffset, m_dpiX)));
        writer.WriteEndElement();
        writer.WriteEndElement();

        int width = m_shape.GetWidthPixels();
        int height = m_shape.GetHeightPixels();
        width = EnumTextConverter2.PixelsToEmu(width, m_dpiX);
        height = EnumTextConverter2.PixelsToEmu(height, m_dpiX);
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(width));
        writer.WriteAttributeString(RecordTableEnumerator.b("", key), EnumTextConverter2.ToInvariantString(height));
        writer.WriteEndElement();
    }

    private void WriteTwoCellAnchor(XmlTextWriter writer)
    {
        int key = 11;
        int fromColumn = m_shape.Top();
        int fromColumnOffset = m_shape.Bottom();
        fromColumnOffset = m_shape.SumSpanWidthByRows(fromColumn, 0, fromColumn, fromColumnOffset);
        int fromRow = m_shape.Left();
        int fromRowOffset = m_shape.Right();
        fromRowOffset = m_shape.SumSpanWidth(fromRow, 0, fromRow, fromRowOffset);
        int toColumn = m_shape.GetLeftEdge();
        int toColumnOffset = m_shape.GetTopEdge();
        toColumnOffset = m_shape.SumSpanWidthByRows(toColumn, 0, toColumn, toColumnOffset);
        int toRow = m_shape.Extent();
        int toRowOffset = m_shape.Offset2();
        toRowOffset = m_shape.SumSpanWidth(toRow, 0, toRow, toRowOffset);

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(fromColumn));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(EnumTextConverter2.PixelsToEmu(fromColumnOffset, m_dpiX)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(fromRow));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(EnumTextConverter2.PixelsToEmu(fromRowOffset, m_dpiX)));
        writer.WriteEndElement();
        writer.WriteEndElement();

        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(toColumn));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(EnumTextConverter2.PixelsToEmu(toColumnOffset, m_dpiX)));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(toRow));
        writer.WriteEndElement();
        writer.WriteStartElement(RecordTableEnumerator.b("", key));
        writer.WriteString(EnumTextConverter2.ToInvariantString(EnumTextConverter2.PixelsToEmu(toRowOffset, m_dpiX)));
        writer.WriteEndElement();
        writer.WriteEndElement();
    }

    #endregion

    #endregion
}
