/*
 * Writes a radio button as a VML shape. Serialize first writes the shape element's attributes,
 * which come from the text box fill, line and alternative text. It then writes child fill and line
 * elements, then a textbox whose body comes from WriteTextBoxBody, and then hands the shape to
 * SerializeShape together with ShapeName. The overrides give the fixed shape type number, the
 * radio button's shape name, its shape-type children and the control-specific elements. The
 * control elements include its check state, linked cell, 3D shading and whether it is the first
 * button of its group.
 */
using System;
using System.Drawing;
using System.Xml;

using MellaRio;
using MellaRio.Core;
using MellaRio.Core.Spreadsheet.Shapes;
using MellaRio.Core.Spreadsheet.XmlSerialization;

using RadioButton = MellaRio.RadioButton;

#region RadioButtonWriter

internal partial class RadioButtonWriter : ShapeXmlSerializer
{
    protected override int ShapeType()
    {
        return 201;
    }

    protected override string ShapeName()
    {
        return STRING_RADIO_BUTTON_SHAPE_NAME;
    }

    protected override void SerializeShapeAdditionalProperty(XmlWriter writer, XlsShape sh)
    {
        if (writer == null)
        {
            throw new ArgumentNullException(Errors.ARGUMENTNULL);
        }
        if (sh == null)
        {
            throw new ArgumentNullException(Errors.ARGUMENTNULL);
        }

        // Precondition: sh must be a RadioButton, because rb is used below without a null check.
        RadioButton rb = sh as RadioButton;

        // Auto fill and auto line are always written as false.
        writer.WriteElementString(STRING_ELEMENT_AUTO_FILL, STRING_EXCEL_NAMESPACE, STRING_CONST_FALSE);
        writer.WriteElementString(STRING_ELEMENT_AUTO_LINE, STRING_EXCEL_NAMESPACE, STRING_CONST_FALSE);

        // The lock-text element appears only when the text is unlocked, so a locked text writes
        // nothing.
        if (!rb.IsTextLocked)
        {
            writer.WriteElementString(STRING_ELEMENT_LOCK_TEXT, STRING_EXCEL_NAMESPACE, STRING_CONST_FALSE);
        }

        // A check state of zero writes no element. Any other state is written as its number, for
        // example 1 becomes "1".
        int checkState = (int)rb.CheckState;
        if (checkState != 0)
        {
            writer.WriteElementString(STRING_ELEMENT_CHECKED, STRING_EXCEL_NAMESPACE, checkState.ToString());
        }

        // The linked cell is written only on the first button of a group, as its local range
        // address.
        if (rb.LinkedCell != null && rb.IsFirstButton)
        {
            string link = rb.LinkedCell.RangeAddressLocal;
            writer.WriteElementString(XlsShape.STRING_FMLA_LINK, STRING_EXCEL_NAMESPACE, link);
        }

        // This is an empty element; its presence alone marks the button as drawn without 3D
        // shading.
        if (!rb.Display3DShading)
        {
            writer.WriteElementString(STRING_ELEMENT_NO_THREE_D, STRING_EXCEL_NAMESPACE, string.Empty);
        }

        if (rb.IsFirstButton)
        {
            writer.WriteElementString(STRING_ELEMENT_FIRST_BUTTON, STRING_EXCEL_NAMESPACE, string.Empty);
        }
    }

    protected override void WriteTextBoxBody(XmlWriter writer, XlsShape shape)
    {
        RadioButton control = (RadioButton)shape;
        string text = control.Text;
        //Saving the in cell font first
        IFont font = control.Workbook.CreateFont();
        font.Size -= 2;
        // Null or empty text leaves the div empty.
        if (text != null && text.Length > 0)
        {
            //Write Rich text
            writer.WriteStartElement(STRING_FONT);

            writer.WriteAttributeString(STRING_ATTRIBUTE_FACE, font.FontName);
            writer.WriteAttributeString(STRING_ATTRIBUTE_SIZE, (font.Size * 20).ToString());
            writer.WriteAttributeString(STRING_ATTRIBUTE_COLOR, STRING_FONT_DEFAULT_COLOR);
            writer.WriteString(text);

            writer.WriteEndElement(/*STRING_FONT*/);
        }
    }

    protected override void WriteShapeTypeContent(XmlWriter writer)
    {
        // Three fixed children follow: a stroke with a miter join, a path with shadow, extrusion,
        // stroke and fill turned off and a rect connect type, and a lock element.
        writer.WriteStartElement(STRING_ELEMENT_STROKE, STRING_VML_NAMESPACE);
        writer.WriteAttributeString(STRING_ATTRIBUTE_JOIN_STYLE, STRING_CONST_MITER);
        writer.WriteEndElement();

        writer.WriteStartElement(STRING_ELEMENT_PATH, STRING_VML_NAMESPACE);
        writer.WriteAttributeString(STRING_ATTRIBUTE_SHADOW_OK, STRING_CONST_FALSE_SHORT);
        writer.WriteAttributeString(STRING_ATTRIBUTE_EXTRUSION_OK, STRING_OFFICE_NAMESPACE, STRING_CONST_FALSE_SHORT);
        writer.WriteAttributeString(STRING_ATTRIBUTE_STROKE_OK, STRING_CONST_FALSE_SHORT);
        writer.WriteAttributeString(STRING_ATTRIBUTE_FILL_OK, STRING_CONST_FALSE_SHORT);
        writer.WriteAttributeString(STRING_ATTRIBUTE_CONNECT_TYPE, STRING_OFFICE_NAMESPACE, STRING_CONST_RECT);
        writer.WriteEndElement();

        writer.WriteStartElement(STRING_ELEMENT_LOCK, STRING_OFFICE_NAMESPACE);
        writer.WriteAttributeString(STRING_ATTRIBUTE_EXT, STRING_VML_NAMESPACE, STRING_CONST_EDIT);
        writer.WriteAttributeString(STRING_ATTRIBUTE_SHAPE_TYPE, STRING_CONST_TRUE_SHORT);
        writer.WriteEndElement();
    }

    public override void Serialize(XmlWriter writer, XlsShape shape, WorksheetPartWriter context, RelationsCollection relations)
    {
        TextBoxShapeBase txtBox;
        double weight;
        string value;

        if (writer == null)
        {
            throw new ArgumentNullException(Errors.ARGUMENTNULL);
        }
        if (shape == null)
        {
            throw new ArgumentNullException(Errors.ARGUMENTNULL);
        }

        // Precondition: shape must be a TextBoxShapeBase, because the fill and line reads below
        // use txtBox without a null check.
        txtBox = shape as TextBoxShapeBase;
        writer.WriteStartElement(STRING_CONST_SHAPE_PROPERTIES, STRING_VML_NAMESPACE);
        WriteShapeReference(writer, shape);
        WriteStringListAttribute(writer, shape);

        //Fill Properties
        if (txtBox.Fill.FillType == ShapeFillType.SolidColor)
        {
            // An empty solid fore colour clears HasFill on the shape itself. This leads to the
            // no-fill attribute below and also skips SerializeTextboxFill later.
            if (ColorHelper.IsEmptyColor(txtBox.Fill.ForeColor))
            {
                txtBox.HasFill = false;
            }
            else
            {
                value = FormatColor(txtBox.Fill.ForeColor);
                writer.WriteAttributeString(STRING_ATTRIBUTE_FILL_COLOR, value);
            }
        }

        if (!txtBox.HasFill)
        {
            writer.WriteAttributeString(STRING_SOLID_FILL, STRING_CONST_NO_FILL);
        }

        if (!txtBox.HasLineFormat)
        {
            writer.WriteAttributeString(STRING_CONST_VALUE, STRING_CONST_NONE);
        }

        //Line Properties
        if (txtBox.Line.BackColor != Color.FromArgb(0, 0, 0, 0))
        {
            value = FormatColor(txtBox.Line.BackColor);
            writer.WriteAttributeString(STRING_ATTRIBUTE_STROKE_COLOR, value);
        }

        if (txtBox.Line.Weight > 0)
        {
            weight = txtBox.Line.Weight;
            // The weight text ends with the suffix constant, so a weight of 0.75 is written as
            // "0.75" followed by that suffix.
            value = weight.ToString() + STRING_WEIGHT_EMPTY;
            writer.WriteAttributeString(STRING_WEIGHT_WEIGHT, value);
        }

        // Only null is skipped, so an empty alternative text is still written as an attribute.
        if (txtBox.AlternativeText != null)
        {
            writer.WriteAttributeString(STRING_ALTERMATIVE_TEXT, txtBox.AlternativeText);
        }

        WriteShapeProperties(writer, shape);
        // XmlWriter accepts attributes only before the element's first child, so every attribute,
        // this one included, must be written before the fill, line and textbox children below.
        writer.WriteAttributeString(STRING_ATTRIBUTE_INSET_MODE, STRING_OFFICE_NAMESPACE, STRING_CONST_AUTO);

        if (txtBox.HasFill)
        {
            SerializeTextboxFill(writer, shape, context, relations);
        }

        if (txtBox.HasLineFormat)
        {
            WriteLine(writer, txtBox, context.GetContext(), relations);
        }

        // The textbox holds a div with a text-align style whose content comes from
        // WriteTextBoxBody.
        writer.WriteStartElement(STRING_ELEMENT_TEXTBOX, STRING_VML_NAMESPACE);
        WriteShapeListAttribute(writer, shape);
        writer.WriteStartElement(STRING_ELEMENT_DIV);
        writer.WriteAttributeString(STRING_ATTRIBUTE_STYLE, STRING_CONST_TEXT_ALIGN);
        WriteTextBoxBody(writer, shape);
        writer.WriteEndElement();
        writer.WriteEndElement();

        SerializeShape(writer, shape, ShapeName());

        // This closes the shape element opened at the start of the method.
        writer.WriteEndElement();
    }
}

#endregion
