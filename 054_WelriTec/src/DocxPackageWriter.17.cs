/*
 * Turns watermark shapes into markup strings and writes Word field runs through the shared
 * `writer`. The field path also touches other shared state: `tagNames`, the open-field stack and
 * the `hasHyperlink` flag. Picture watermark markup reads page size from `document.LastSection`
 * and can change the picture's scale as it runs. `WriteField2` sends field types that have their
 * own writers to those writers. For the remaining field types it emits field characters,
 * instruction text and value text in a set order.
 */
using System;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

internal partial class DocxPackageWriter : IDisposable
{
    /// <summary>
    /// Appends a width and then a height. Each dimension uses the explicit pixel value divided by
    /// 20 when that value is set, or `ShapeSize` times a fixed factor otherwise. For example,
    /// `ShapeWidthInPixels` 2000 yields 100. `XmlConvert` keeps the number text independent of
    /// culture.
    /// </summary>
    private string ToTextWatermarkMarkup(TextWatermark shape)
    {
        StringBuilder result = new StringBuilder();

        result.Append("/r");

        // A value of -1 means no explicit pixel size was given, so the fallback from `ShapeSize`
        // is used.
        if (shape.ShapeWidthInPixels != -1)
            result.Append(XmlConvert.ToString((float)shape.ShapeWidthInPixels / 20));
        else
            result.Append(XmlConvert.ToString(shape.ShapeSize.Width * 0.6934f));

        result.Append("/");

        if (shape.ShapeHeightInPixels != -1)
            result.Append(XmlConvert.ToString((float)shape.ShapeHeightInPixels / 20));
        else
            result.Append(XmlConvert.ToString(shape.ShapeSize.Height * 0.67f));

        result.Append("");

        if (shape.Layout == WatermarkLayout.Horizontal)
            result.Append("");

        result.Append("/a");

        return result.ToString();
    }

    /// <summary>
    /// Wrapped pictures get placement parts before the size. Inline pictures skip them. After the
    /// size, wrapped pictures add their horizontal and vertical origins.
    /// </summary>
    private string ToPictureWatermarkMarkup(PictureWatermark shape)
    {
        StringBuilder result = new StringBuilder();

        if (shape.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            result.Append("");
        }
        else
        {
            result.Append("");

            // On each axis, a named alignment wins over a numeric position. The position is
            // written only when the alignment is None.
            if (shape.WordPicture.HorizontalAlignment != ShapeHorizontalAlignment.None)
            {
                result.Append("");
                result.Append("oahhal" + FormatHorizontalAlignment(shape.WordPicture.HorizontalAlignment));
            }
            else
            {
                result.Append("oahhpos" + shape.WordPicture.HorizontalPosition + "");
            }

            if (shape.WordPicture.VerticalAlignment != ShapeVerticalAlignment.None)
            {
                result.Append("");
                result.Append("oahval" + FormatVerticalAlignment(shape.WordPicture.VerticalAlignment));
            }
            else
            {
                result.Append("oahvpos" + shape.WordPicture.VerticalPosition + "");
            }

            result.Append("");
        }

        float scaleFactor;
        float tempWidth;
        float tempHeight;

        // Sets the scale so the picture fills the last section's client width. When the picture is
        // taller than wide, the client height is used instead. For example, client width 450 and
        // picture width 300 give 150. The scale is stored on the picture and `ScalingAuto` is
        // cleared, so this step runs once per shape.
        if (shape.ScalingAuto)
        {
            float horScale = document.LastSection.PageSetup.ClientWidth;
            scaleFactor = horScale / shape.WordPicture.Width * 100;

            if (shape.WordPicture.Width < shape.WordPicture.Height)
            {
                float verScale = document.LastSection.PageSetup.ClientHeight;
                scaleFactor = verScale / shape.WordPicture.Height * 100;
            }

            shape.WordPicture.WidthScale = scaleFactor;
            shape.WordPicture.HeightScale = scaleFactor;
            shape.ScalingAuto = false;
        }

        // A `Scaling` of 0 or 100 leaves the size unchanged. Any other value is treated as a
        // percentage.
        if (shape.Scaling != 0 && shape.Scaling != 100)
            tempWidth = shape.WordPicture.Width * (shape.Scaling / 100);
        else
            tempWidth = shape.WordPicture.Width;
        // A decimal point in the number becomes "p", so 12.5 is written as 12p5.
        result.Append(tempWidth.ToString().Replace(".", "p"));

        result.Append("/");

        if (shape.Scaling != 0 && shape.Scaling != 100)
            tempHeight = shape.WordPicture.Height * (shape.Scaling / 100);
        else
            tempHeight = shape.WordPicture.Height;
        result.Append(tempHeight.ToString().Replace(".", "p"));

        if (shape.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            result.Append("");
        }
        else
        {
            result.Append("");
            result.Append("oahrelh" + FormatHorizontalOrigin(shape.WordPicture.HorizontalOrigin));
            result.Append("oahrelv" + FormatVerticalOrigin(shape.WordPicture.VerticalOrigin));
        }

        return result.ToString();
    }

    /// <summary>
    /// Unsupported field types are pushed onto the open-field stack and nothing is written for
    /// them. Types with their own writers return early, and `FieldAdvance` shares the address-block
    /// writer. Any other type falls through to the generic run sequence below.
    /// </summary>
    private void WriteField2(Field field)
    {
        if (!IsSupportedFieldType(field.Type))
        {
            GetOpenFields().Push(field);
            return;
        }

        switch (field.Type)
        {
            case FieldType.FieldAdvance:
            case FieldType.FieldAddressBlock:
                WriteAddressBlockField(field);
                return;
            case FieldType.FieldHyperlink:
                // Records that the document contains a hyperlink before the hyperlink is written.
                hasHyperlink = true;
                WriteHyperlink(field);
                return;
            case FieldType.FieldFileName:
                WriteFieldCode(field);
                return;
            case FieldType.FieldNext:
                // Fields already converted to text produce no output here.
                if (!field.ConvertedToText)
                    WriteFieldValue(field);
                return;
            case FieldType.FieldIncludePicture:
                WriteField3(field);
                return;
        }

        WriteField(field);
        writer.WriteInstructionText("", tagNames[""]);
        WriteRunProperties(field.CharacterFormat);
        if (field.CharacterFormat.IsDeleteRevision)
            writer.WriteInstructionText("", tagNames[""]);
        else
            writer.WriteInstructionText("", tagNames[""]);

        // These field types are written without this extra field character.
        if (field.Type != FieldType.FieldIndexEntry
            && field.Type != FieldType.FieldIndex
            && field.Type != FieldType.FieldUnknown
            && field.Type != FieldType.FieldPage
            && field.Type != FieldType.FieldPageRef
            && field.Type != FieldType.FieldMacroButton)
        {
            writer.WriteFieldChar("", "", "", "");
        }

        // Without stored code, the instruction is built from the field type plus its text format.
        // Otherwise the stored code is written after control characters are removed.
        if (string.IsNullOrEmpty(field.Code))
        {
            string strInstructionType = GetFieldCode(field.Type);
            writer.WriteInstructionText(strInstructionType);
            string textFormat = ConvertTextFormat(field.TextFormat);
            writer.WriteInstructionText(textFormat);

            if (field.Value == "")
            {
                field.m_fieldValue = FieldMarker;
            }
            else if (field.Value != string.Empty
                && field.Value.Contains("")
                && field.Value.Length > 1
                && !field.Value.StartsWith("")
                && !field.Value.Contains(FieldMarker)
                && field.Type != FieldType.FieldFormula
                && field.Type != FieldType.FieldExpression)
            {
                field.m_fieldValue = FieldMarker + field.Value + FieldMarker;
            }

            WriteFieldValue(field.Value);
            WriteFieldValue(field.m_formattingString);
        }
        else
        {
            writer.WriteInstructionText(SanitizeFieldCode(field.Code));
        }

        // Two field characters close the field sequence opened above.
        writer.WriteFieldChar();
        writer.WriteFieldChar();
    }

    /// <summary>
    /// Replaces each U+0001 and U+000B with a space, so the code's length and the positions of
    /// other characters stay the same.
    /// </summary>
    private string SanitizeFieldCode(string code)
    {
        code = code.Replace('\u0001', ' ');
        code = code.Replace('\u000B', ' ');
        return code;
    }

    private void WriteFieldValue(string text)
    {
        if (text == null || text == string.Empty)
            return;

        int searchForIndex = text.IndexOf('\u0001');
        if (searchForIndex == -1)
        {
            writer.WriteInstructionText(text);
            return;
        }

        writer.WriteInstructionText(text.Substring(0, searchForIndex));
    }
}
