/*
 * Serializes text and picture watermarks into strings and writes document fields through the
 * shared XML `writer`, using `namespaceMap`, `document` and the `hasHyperlink` flag. The text
 * watermark string carries a width and a height, each taken from an explicit pixel value or
 * derived from the shape size. The picture watermark string carries positioning, size and origins,
 * and auto-scaling changes the picture itself the first time it runs. `WriteField` pushes non-data
 * fields onto a stack, hands several field types to dedicated writers, and writes the rest as
 * nested elements holding character properties and field code text.
 */
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;
using System;
using System.Text;
using System.Xml;

internal partial class DocumentFieldWriter : IDisposable
{
    /// <summary>
    /// A pixel value of -1 means no explicit size, so the matching `ShapeSize` dimension is scaled
    /// by a fixed factor instead (width 100 gives 69.34). Otherwise the pixel value is divided by
    /// 20 (400 gives 20). `XmlConvert.ToString` formats these floats independently of the current
    /// culture.
    /// </summary>
    private string SerializeTextWatermark(TextWatermark A_0)
    {
        StringBuilder sb = new StringBuilder();
        sb.Append("");
        if (A_0.ShapeWidthInPixels == -1)
        {
            sb.Append(XmlConvert.ToString(A_0.ShapeSize.Width * 0.6934f));
        }
        else
        {
            float value = A_0.ShapeWidthInPixels / 20f;
            sb.Append(XmlConvert.ToString(value));
        }
        sb.Append("");
        if (A_0.ShapeHeightInPixels == -1)
        {
            sb.Append(XmlConvert.ToString(A_0.ShapeSize.Height * 0.67f));
        }
        else
        {
            float value = A_0.ShapeHeightInPixels / 20f;
            sb.Append(XmlConvert.ToString(value));
        }
        sb.Append("");
        if (A_0.Layout == WatermarkLayout.Diagonal)
        {
            sb.Append("");
        }
        sb.Append("");
        return sb.ToString();
    }
    /// <summary>
    /// Inline pictures skip positioning entirely. Floating pictures write a numeric position when
    /// an axis has no alignment, otherwise the alignment name, and they end with both origin names.
    /// </summary>
    private string SerializePictureWatermark(PictureWatermark A_0)
    {
        StringBuilder sb = new StringBuilder();
        if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            sb.Append("");
        }
        else
        {
            sb.Append("");
            if (A_0.WordPicture.HorizontalAlignment == ShapeHorizontalAlignment.None)
            {
                sb.Append("" + A_0.WordPicture.HorizontalPosition + "");
            }
            else
            {
                sb.Append("");
                sb.Append("" + GetHorizontalAlignmentName(A_0.WordPicture.HorizontalAlignment));
            }
            if (A_0.WordPicture.VerticalAlignment == ShapeVerticalAlignment.None)
            {
                sb.Append("" + A_0.WordPicture.VerticalPosition + "");
            }
            else
            {
                sb.Append("");
                sb.Append("" + GetVerticalAlignmentName(A_0.WordPicture.VerticalAlignment));
            }
            sb.Append("");
        }
        // Scales the picture so its width fills `ClientWidth`, or its height fills `ClientHeight`
        // for portrait pictures. For example, width 300 on a 450 client width gives 150; if the
        // height is 600 with a client height of 700, it gives about 116.67. Clearing `ScalingAuto`
        // makes later calls keep these scales.
        if (A_0.ScalingAuto)
        {
            float clientWidth = document.LastSection.PageSetup.ClientWidth;
            float scale = clientWidth / A_0.WordPicture.Width * 100f;
            if (A_0.WordPicture.Width < A_0.WordPicture.Height)
            {
                float clientHeight = document.LastSection.PageSetup.ClientHeight;
                scale = clientHeight / A_0.WordPicture.Height * 100f;
            }
            A_0.WordPicture.WidthScale = scale;
            A_0.WordPicture.HeightScale = scale;
            A_0.ScalingAuto = false;
        }
        float width;
        // Both 0 and 100 mean the picture is written at its own size. For example, `Scaling` 50 on
        // width 200 gives 100.
        if (A_0.Scaling == 0f || A_0.Scaling == 100f)
        {
            width = A_0.WordPicture.Width;
        }
        else
        {
            width = A_0.WordPicture.Width * (A_0.Scaling / 100f);
        }
        sb.Append(width.ToString().Replace("", ""));
        sb.Append("");
        float height;
        if (A_0.Scaling == 0f || A_0.Scaling == 100f)
        {
            height = A_0.WordPicture.Height;
        }
        else
        {
            height = A_0.WordPicture.Height * (A_0.Scaling / 100f);
        }
        sb.Append(height.ToString().Replace("", ""));
        if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
        {
            sb.Append("");
        }
        else
        {
            sb.Append("");
            sb.Append("" + HorizontalOriginName(A_0.WordPicture.HorizontalOrigin));
            sb.Append("" + GetVerticalOriginName(A_0.WordPicture.VerticalOrigin));
        }
        return sb.ToString();
    }
    private void WriteField(Field A_0)
    {
        // Non-data fields are only deferred onto the field stack, and nothing is written for them
        // here.
        if (!IsDataFieldType(A_0.Type))
        {
            EnsureFieldStack().Push(A_0);
            return;
        }
        switch (A_0.Type)
        {
            case FieldType.FieldAddressBlock:
            case FieldType.FieldAdvance:
                WriteMergeField(A_0);
                return;
            case FieldType.FieldHyperlink:
                // The flag is set before writing, so it stays true even if the hyperlink writer
                // fails.
                hasHyperlink = true;
                WriteHyperlinkField(A_0);
                return;
            case FieldType.FieldFileName:
                WriteFieldCode(A_0);
                return;
            case FieldType.FieldNext:
                // A `FieldNext` field already converted to text writes nothing.
                if (!A_0.ConvertedToText)
                {
                    WriteFieldResult(A_0);
                }
                return;
            case FieldType.FieldIncludePicture:
                WriteField2(A_0);
                return;
        }
        // Any other type writes its body, then an outer element holding the character properties.
        // The inner element is chosen by whether the run is a deleted revision.
        WriteFieldBody(A_0);
        writer.StartElementInNamespace("", namespaceMap[""]);
        WriteCharacterProperties(A_0.CharacterFormat);
        if (!A_0.CharacterFormat.IsDeleteRevision)
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
        }
        else
        {
            writer.StartElementInNamespace("", namespaceMap[""]);
        }
        // The listed types are written without the extra attribute.
        switch (A_0.Type)
        {
            case FieldType.FieldIndex:
            case FieldType.FieldIndexEntry:
            case FieldType.FieldMacroButton:
            case FieldType.FieldPage:
            case FieldType.FieldPageRef:
            case FieldType.FieldUnknown:
                break;
            default:
                writer.WriteFullAttribute("", "", "", "");
                break;
        }
        if (string.IsNullOrEmpty(A_0.Code))
        {
            string str2 = GetFieldCode(A_0.Type);
            writer.AddText(str2);
            string str3 = GetTextFormatSwitch(A_0.TextFormat);
            writer.AddText(str3);
            if (A_0.Value == "")
            {
                A_0.m_fieldValue = NewLine;
            }
            else if (A_0.Value != string.Empty
                && A_0.Value.Contains("")
                && A_0.Value.Length > 1
                && !A_0.Value.StartsWith("")
                && !A_0.Value.Contains(NewLine)
                && A_0.Type != FieldType.FieldFormula
                && A_0.Type != FieldType.FieldExpression)
            {
                // Values that already contain `NewLine`, and formula or expression fields, are not
                // wrapped. The wrapping rewrites `m_fieldValue` on the field itself.
                A_0.m_fieldValue = NewLine + A_0.Value + NewLine;
            }
            WriteUntilSeparator(A_0.Value);
            WriteUntilSeparator(A_0.m_formattingString);
        }
        else
        {
            string str4 = StripControlCharacters(A_0.Code);
            writer.AddText(str4);
        }
        // Closes the inner element and then the outer one. Every path that reaches this point
        // opened both.
        writer.EndElement();
        writer.EndElement();
    }
    private string StripControlCharacters(string A_0)
    {
        char c = '\u0001';
        A_0 = A_0.Replace(c, ' ');
        c = '\u000B';
        A_0 = A_0.Replace(c, ' ');
        return A_0;
    }
    private void WriteUntilSeparator(string A_0)
    {
        int num = 0;
        if (A_0 == null)
        {
            return;
        }
        if (A_0 == string.Empty)
        {
            return;
        }
        num = A_0.IndexOf('\u0001');
        if (num != -1)
        {
            writer.AddText(A_0.Substring(0, num));
        }
        else
        {
            writer.AddText(A_0);
        }
    }
}
