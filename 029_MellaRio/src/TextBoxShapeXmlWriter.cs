/*
 * Writes a spreadsheet shape whose control data comes from a RadioButton out as XML, by overriding
 * the hooks of ShapeXmlWriterBase. Serialize is the entry point. It opens the shape element, adds
 * the id and style through base helpers, then adds conditional attributes for fill, line colour,
 * line weight and alternative text. After those it writes the fill and line format children and a
 * text box element whose content comes from WriteFont, and finishes with client data tagged by
 * GetTypeName. WriteControlData turns the radio button state into child elements, and
 * WriteShapeTypeContent emits fixed markup that does not depend on any shape.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;
using MellaRio;
using MellaRio.Core;
using Converter = MellaRio.Core.Converter;
using XlsShape = MellaRio.Core.Spreadsheet.Shapes.XlsShape;
using RelationsCollection = MellaRio.Core.Spreadsheet.XmlSerialization.RelationsCollection;
using TextBoxShapeBase = MellaRio.Core.Spreadsheet.Shapes.TextBoxShapeBase;
using RadioButton = MellaRio.RadioButton;

internal class TextBoxShapeXmlWriter : ShapeXmlWriterBase
{
    /// <summary>
    /// Numeric shape type code that the base writer uses for this kind of shape.
    /// </summary>
    protected override int GetShapeType()
    {
        return 201;
    }

    protected override string GetTypeName()
    {
        return Converter.Spreadsheet.ExcelStyle.CellsColor._s0(7);
    }

    /// <summary>
    /// Emits one element per radio button setting and writes optional ones only when they differ
    /// from a default. Two elements are unconditional; the rest depend on lock, check state, linked
    /// cell, shading and first-button flags.
    /// </summary>
    protected override void WriteControlData(XmlWriter writer, XlsShape shape)
    {
        RadioButton rb;
        int CheckState;
        string LinkedCell;

        if (writer == null)
        {
            throw new ArgumentNullException(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(22));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(22));
        }
        rb = shape as RadioButton;
        writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15));
        writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15));
        if (!rb.IsTextLocked)
        {
            writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15));
        }
        // The enum is cast to int so that zero can act as the default and be skipped, while any
        // other state is written as its number, e.g. a state of 1 becomes the text "1".
        CheckState = (int)rb.CheckState;
        if (CheckState != 0)
        {
            writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), CheckState.ToString());
        }
        // The linked cell is written only for the first button of a group, so later buttons in the
        // same group do not repeat the address; RangeAddressLocal supplies the local form of that
        // address.
        if (rb.LinkedCell != null && rb.IsFirstButton)
        {
            LinkedCell = rb.LinkedCell.RangeAddressLocal;
            writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(15), LinkedCell);
        }
        // Each of these two flags produces an element with empty content, so the element's
        // presence alone carries the setting.
        if (!rb.Display3DShading)
        {
            writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(24), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(24), string.Empty);
        }
        if (rb.IsFirstButton)
        {
            writer.WriteElementString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(24), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(24), string.Empty);
        }
    }

    /// <summary>
    /// Writes the button caption inside a font-tagged element and writes nothing when the caption
    /// is null or empty. The font is a fresh workbook font, not one read from the shape.
    /// </summary>
    protected override void WriteFont(XmlWriter writer, XlsShape shape)
    {
        RadioButton rb;
        string text;
        IFont iFont;

        rb = (RadioButton)shape;
        text = rb.Text;
        iFont = rb.Workbook.CreateFont();
        // The size is reduced by 2 points and later multiplied by 20 for the attribute; a created
        // font of size 10 gives 8, written as "160".
        iFont.Size -= 2;
        if (text == null || text.Length <= 0)
        {
            return;
        }
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(5));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(5), iFont.FontName);
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(5), (iFont.Size * 20).ToString());
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(5), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(5));
        writer.WriteString(text);
        writer.WriteEndElement();
    }

    /// <summary>
    /// Writes three fixed child elements with constant attributes; the shape is not consulted, so
    /// the output is identical every time.
    /// </summary>
    protected override void WriteShapeTypeContent(XmlWriter writer)
    {
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteEndElement();
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteEndElement();
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(1));
        writer.WriteEndElement();
    }

    /// <summary>
    /// Builds the complete element for a text-box-based shape. Every attribute is written before
    /// the first child element, because XmlWriter does not allow attributes once child content has
    /// started.
    /// </summary>
    public override void Serialize(XmlWriter writer, XlsShape shape, PackageContext context, RelationsCollection relations)
    {
        TextBoxShapeBase tb;
        string backColor;
        string foreColor;
        double dWeight;

        if (writer == null)
        {
            throw new ArgumentNullException(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        }
        if (shape == null)
        {
            throw new ArgumentNullException(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        }
        tb = shape as TextBoxShapeBase;
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        WriteShapeId(writer, shape);
        WriteShapeStyle(writer, shape);
        // A solid fill with an empty fore colour is treated as no fill. This sets HasFill to false
        // on the shape itself, so the change persists after serialization and also suppresses the
        // fill format child further down.
        if (tb.Fill.FillType == XlsFillType.SolidColor)
        {
            if (!ColorUtil.IsEmptyColor(tb.Fill.ForeColor))
            {
                foreColor = GetColorString(tb.Fill.ForeColor);
                writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), foreColor);
            }
            else
            {
                tb.HasFill = false;
            }
        }
        // When there is no fill or no line format, a marker attribute is written instead, so a
        // reader can tell the absence apart from a default.
        if (!tb.HasFill)
        {
            writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        }
        if (!tb.HasLineFormat)
        {
            writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        }
        // The line colour is left out when it equals the all-zero ARGB value.
        if (tb.Line.BackColor != Color.FromArgb(0, 0, 0, 0))
        {
            backColor = GetColorString(tb.Line.BackColor);
            writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), backColor);
        }
        if (tb.Line.Weight > 0)
        {
            dWeight = tb.Line.Weight;
            // InvariantCulture keeps a dot as the decimal separator regardless of the thread
            // culture, e.g. 0.75 rather than "0,75", before the unit suffix is appended.
            string sLineWeight = dWeight.ToString(CultureInfo.InvariantCulture) + Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10);
            writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), sLineWeight);
        }
        if (tb.AlternativeText != null)
        {
            writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), tb.AlternativeText);
        }
        // Base attributes and the fixed attribute come last among the attributes, since
        // SerializeFormat below may start child elements.
        WriteShapeAttributes(writer, shape);
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        if (tb.HasFill)
        {
            // Fill and line formats go through the same SerializeFormat call; the line one is
            // distinguished only by the context returned from GetLineContext.
            SerializeFormat(writer, shape, context, relations);
        }
        if (tb.HasLineFormat)
        {
            SerializeFormat(writer, tb, context.GetLineContext(), relations);
        }
        // These nested elements wrap the caption: the outer one holds the text box style and the
        // inner one the font element, and each is closed in reverse order.
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        WriteTextBoxStyle(writer, shape);
        writer.WriteStartElement(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        writer.WriteAttributeString(Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10), Converter.Spreadsheet.ExcelStyle.CellsColor._s0(10));
        WriteFont(writer, shape);
        writer.WriteEndElement();
        writer.WriteEndElement();
        // Client data is written after the text box is closed and receives the type name; the
        // final WriteEndElement then closes the shape element opened at the start.
        WriteClientData(writer, shape, GetTypeName());
        writer.WriteEndElement();
    }
}
