/*
 * Builds VML markup for text and picture watermarks and writes field instruction runs through the
 * shared XML writer. ConvertTextWatermark returns a complete v:shape element as a string, while
 * ConvertPictureWatermark returns only the style text, and for auto-scaled pictures it also
 * changes the picture's scale values. ProcessField pushes non-text fields onto the field stack and
 * stops there. Some text field types go to dedicated writers, and the rest get a field start and
 * then a run holding an instruction element. SanitizeText and WriteTrimmedValue clean that
 * instruction text before it is written.
 */
using System;
using System.Drawing;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocumentExporter : IDisposable
{
    private string ConvertTextWatermark(TextWatermark shapeObject)
    {
        StringBuilder sbShape = new StringBuilder();
        // The style attribute stays open here so that the width, height and optional rotation can
        // be added before the closing quote below.
        sbShape.Append("<v:shape o:spid=\"_x0000_s102501\" type=\"#Wordinserted\" style=\"position:absolute;margin-el:0;width:");

        //if no exact shape width is given, derive it from the text size
        if (shapeObject.ShapeWidthInPixels == -1)
        {
            SizeF size = shapeObject.ShapeSize;
            // A width of -1 means no explicit width, so the text size is scaled instead: a
            // measured width of 100 gives "69.34". XmlConvert always writes a dot as the decimal
            // separator.
            sbShape.Append(XmlConvert.ToString(size.Width * 0.6934f));
        }
        else
        {
            // An explicit width is divided by 20, so 2000 becomes "100" before the "pt" unit.
            sbShape.Append(XmlConvert.ToString(shapeObject.ShapeWidthInPixels / 20f));
        }
        sbShape.Append("pt;height:");

        if (shapeObject.ShapeHeightInPixels == -1)
        {
            SizeF size = shapeObject.ShapeSize;
            // The height uses the same -1 rule with its own factor: a measured height of 40 gives
            // "26.8".
            sbShape.Append(XmlConvert.ToString(size.Height * 0.67f));
        }
        else
        {
            sbShape.Append(XmlConvert.ToString(shapeObject.ShapeHeightInPixels / 20f));
        }
        sbShape.Append("pt;");

        if (shapeObject.Layout == WatermarkLayout.Diagonal)
        {
            // No separator is needed here because "pt;" already ends the height, and the attribute
            // closes right after.
            sbShape.Append("rotation:315");
        }
        //Shape element start
        sbShape.Append("\" o:allowincell=\"f\" fillcolor=\"#A0A0A0\" stroked=\"f\"><v:fill opacity=\".5\"/></v:shape>");
        return sbShape.ToString();
    }

    private string ConvertPictureWatermark(PictureWatermark shapeObject)
    {
        float scale = 0;
        float shapeWidth = 0;
        float shapeHeight = 0;
        StringBuilder sbShape = new StringBuilder();

        // Inline pictures get only width and height, while floating pictures get absolute
        // position, alignment and origin properties.
        if (shapeObject.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            sbShape.Append("width:");
        }
        else
        {
            sbShape.Append("position:absolute");

            //Horizontal position and alignment
            if (shapeObject.WordPicture.HorizontalAlignment == ShapeHorizontalAlignment.None)
            {
                sbShape.Append(";margin-left:" + shapeObject.WordPicture.HorizontalPosition + "pt");
            }
            else
            {
                // When an alignment is set, the margin is reset to 0 so that only the alignment
                // places the shape.
                sbShape.Append(";margin-left:0");
                sbShape.Append(";mso-position-horizontal:" + HorizontalAlignmentValue(shapeObject.WordPicture.HorizontalAlignment));
            }

            //Vertical position and alignment
            if (shapeObject.WordPicture.VerticalAlignment == ShapeVerticalAlignment.None)
            {
                sbShape.Append(";margin-top:" + shapeObject.WordPicture.VerticalPosition + "pt");
            }
            else
            {
                sbShape.Append(";margin-top:0");
                sbShape.Append(";mso-position-vertical:" + VerticalAlignmentValue(shapeObject.WordPicture.VerticalAlignment));
            }
            sbShape.Append(";width:");
        }

        //fit the picture to the page when the scaling mode is "auto"
        if (shapeObject.ScalingAuto)
        {
            // Auto scaling fits the picture to the page as a percentage. With a client width of
            // 450 and a picture width of 300, the scale is 150. A taller-than-wide picture uses
            // the height instead, so a client height of 650 and a picture height of 500 give 130.
            float pageWidth = this.document.LastSection.PageSetup.ClientWidth;
            scale = pageWidth / shapeObject.WordPicture.Width * 100f;
            if (shapeObject.WordPicture.Width < shapeObject.WordPicture.Height)
            {
                float pageHeight = this.document.LastSection.PageSetup.ClientHeight;
                scale = pageHeight / shapeObject.WordPicture.Height * 100f;
            }
            // The computed scale is stored on the picture, and ScalingAuto is cleared, so a later
            // call does not compute it again.
            shapeObject.WordPicture.WidthScale = scale;
            shapeObject.WordPicture.HeightScale = scale;
            shapeObject.ScalingAuto = false;
        }

        //picture width and height multiply the scaling factor unless it is 0 or 100
        if (shapeObject.Scaling == 0f || shapeObject.Scaling == 100f)
        {
            shapeWidth = shapeObject.WordPicture.Width;
        }
        else
        {
            shapeWidth = shapeObject.WordPicture.Width * (shapeObject.Scaling / 100f);
        }
        // The comma is replaced so that cultures using a comma decimal separator still produce a
        // dot.
        sbShape.Append(shapeWidth.ToString().Replace(",", "."));
        sbShape.Append("pt;height:");

        if (shapeObject.Scaling == 0f || shapeObject.Scaling == 100f)
        {
            shapeHeight = shapeObject.WordPicture.Height;
        }
        else
        {
            shapeHeight = shapeObject.WordPicture.Height * (shapeObject.Scaling / 100f);
        }
        sbShape.Append(shapeHeight.ToString().Replace(",", "."));

        if (shapeObject.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            sbShape.Append("pt");
        }
        else
        {
            sbShape.Append("pt");
            // Only floating pictures say what their position is measured relative to.
            sbShape.Append(";mso-position-horizontal-relative:" + HorizontalOriginName(shapeObject.WordPicture.HorizontalOrigin));
            sbShape.Append(";mso-position-vertical-relative:" + VerticalOriginValue(shapeObject.WordPicture.VerticalOrigin));
        }
        return sbShape.ToString();
    }

    private void ProcessField(Field field)
    {
        // Non-text fields write nothing here and are only pushed onto the stack.
        if (!IsTextFieldType(field.Type))
        {
            FieldStack().Push(field);
            return;
        }

        FieldType type = field.Type;
        switch (type)
        {
            // Every case returns, so only the remaining text field types reach the generic
            // instruction writing below.
            case FieldType.FieldAdvance:
            case FieldType.FieldAddressBlock:
                this.WriteMergeField(field);
                return;
            case FieldType.FieldHyperlink:
                this.hasHyperlink = true;
                this.WriteHyperlink(field);
                return;
            case FieldType.FieldFileName:
                this.WriteFieldCode(field);
                return;
            case FieldType.FieldNext:
                // A converted FieldNext writes nothing at all.
                if (!field.ConvertedToText)
                {
                    this.WriteLockedField(field);
                }
                return;
            case FieldType.FieldIncludePicture:
                this.WriteIncludePicture(field);
                return;
        }

        // The field start is written first, then a run with the field's character formatting that
        // holds the instruction text.
        this.WriteField(field);
        this.writer.WriteStartElement("r", this.namespaceMap["w"]);
        this.WriteCharacterFormat2(field.CharacterFormat);
        // Fields inside a deleted revision use delInstrText so that the instruction stays marked
        // as deleted.
        if (field.CharacterFormat.IsDeleteRevision)
        {
            this.writer.WriteStartElement("delInstrText", this.namespaceMap["w"]);
        }
        else
        {
            this.writer.WriteStartElement("instrText", this.namespaceMap["w"]);
        }

        // Every type except the six listed gets xml:space="preserve", which keeps leading and
        // trailing spaces in its instruction text.
        if (field.Type != FieldType.FieldIndexEntry
            && field.Type != FieldType.FieldIndex
            && field.Type != FieldType.FieldUnknown
            && field.Type != FieldType.FieldPage
            && field.Type != FieldType.FieldPageRef
            && field.Type != FieldType.FieldMacroButton)
        {
            this.writer.WriteAttributeString("xml", "space", "http://www.w3.org/XML/1998/namespace", "preserve");
        }

        // Without an explicit code, the instruction is rebuilt from the field type, the text
        // format code, the value and the formatting string.
        if (string.IsNullOrEmpty(field.Code))
        {
            string fieldCode = GetFieldCode(field.Type);
            this.writer.WriteString(fieldCode);
            string formatCode = GetTextFormatCode(field.TextFormat);
            this.writer.WriteString(formatCode);

            // A value with a space is wrapped in Quote, for example My Title becomes Quote + My
            // Title + Quote. This is skipped when the value starts with a backslash, already
            // contains Quote, or belongs to a formula or expression field.
            if (field.Value == "\"")
            {
                field.m_fieldValue = Quote;
            }
            else if (field.Value != string.Empty
                && field.Value.Contains(" ")
                && field.Value.Length > 1
                && !field.Value.StartsWith("\\")
                && !field.Value.Contains(Quote)
                && field.Type != FieldType.FieldFormula
                && field.Type != FieldType.FieldExpression)
            {
                field.m_fieldValue = Quote + field.Value + Quote;
            }
            this.WriteTrimmedValue(field.Value);
            this.WriteTrimmedValue(field.m_formattingString);
        }
        else
        {
            this.writer.WriteString(SanitizeText(field.Code));
        }
        // The first call closes the instruction element and the second closes the run.
        this.writer.WriteEndElement();
        this.writer.WriteEndElement();
    }

    private string SanitizeText(string text)
    {
        // Both control characters become spaces, so an explicit code keeps its length.
        text = text.Replace('\u0001', ' ');
        text = text.Replace('\u000B', ' ');
        return text;
    }

    private void WriteTrimmedValue(string value)
    {
        if (value == null || value == string.Empty)
        {
            return;
        }
        int index = value.IndexOf('\u0001');
        if (index == -1)
        {
            this.writer.WriteString(value);
        }
        else
        {
            this.writer.WriteString(value.Substring(0, index));
        }
    }
}
