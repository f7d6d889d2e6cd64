/*
 * Builds inline style text for text and picture watermarks, and writes a document field through
 * nzz. A field is either queued on oeb(), handed to a per-type method, or written as a framed
 * sequence ended by two nzz.ᜁ calls. The picture overload reads page size from nzy.LastSection and
 * may rewrite the picture's scales, so it changes the watermark it describes.
 */
#region Using Directives

using System;
using System.Text;
using System.Xml;
using WelriTec;
using WelriTec.Documents;
using WelriTec.Fields;

#endregion

internal partial class sprᬶ : IDisposable
{
    #region Private Methods

    /// <summary>
    /// Writes width then height, each followed by "pt", with XmlConvert so decimals always use a
    /// dot; for example ShapeWidthInPixels 1440 gives 72pt, while -1 falls back to ShapeSize.Width
    /// 100 giving 69.34pt.
    /// </summary>
    private string ᜀ(TextWatermark A_0)
    {
        StringBuilder neb = new StringBuilder();
        neb.Append("");
        // -1 marks an unset explicit size, so the shape size with its factor is used instead.
        if (A_0.ShapeWidthInPixels != -1)
            neb.Append(XmlConvert.ToString(A_0.ShapeWidthInPixels / 20f));
        else
            neb.Append(XmlConvert.ToString(A_0.ShapeSize.Width * 0.6934f));
        neb.Append("pt");
        if (A_0.ShapeHeightInPixels != -1)
            neb.Append(XmlConvert.ToString(A_0.ShapeHeightInPixels / 20f));
        else
            neb.Append(XmlConvert.ToString(A_0.ShapeSize.Height * 0.67f));
        neb.Append("pt");
        if (A_0.Layout == WatermarkLayout.Diagonal)
            neb.Append("");
        neb.Append("");
        return neb.ToString();
    }

    private string ᜀ(PictureWatermark A_0)
    {
        StringBuilder neb = new StringBuilder();
        if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
            neb.Append("mso-wrap-style:none");
        else
        {
            neb.Append("");
            // With no alignment the absolute position in points is written, otherwise the keyword
            // that ᜀ returns for the alignment.
            if (A_0.WordPicture.HorizontalAlignment == ShapeHorizontalAlignment.None)
                neb.Append("mso-position-horizontal:" + A_0.WordPicture.HorizontalPosition + "pt");
            else
            {
                neb.Append("");
                neb.Append(";mso-position-horizontal:" + ᜀ(A_0.WordPicture.HorizontalAlignment));
            }

            if (A_0.WordPicture.VerticalAlignment == ShapeVerticalAlignment.None)
                neb.Append(";mso-position-vertical:" + A_0.WordPicture.VerticalPosition + "pt");
            else
            {
                neb.Append("");
                neb.Append(";mso-position-vertical:" + ᜀ(A_0.WordPicture.VerticalAlignment));
            }

            neb.Append("");
        }

        // Fits the picture to the client width, or to the client height when it is taller than
        // wide; for example client width 400 and picture width 200 give scale 200 on both axes,
        // and clearing the flag stops this from running again.
        if (A_0.ScalingAuto)
        {
            float scale = nzy.LastSection.PageSetup.ClientWidth / A_0.WordPicture.Width * 100f;
            if (A_0.WordPicture.Width < A_0.WordPicture.Height)
                scale = nzy.LastSection.PageSetup.ClientHeight / A_0.WordPicture.Height * 100f;
            A_0.WordPicture.WidthScale = scale;
            A_0.WordPicture.HeightScale = scale;
            A_0.ScalingAuto = false;
        }

        float width = A_0.WordPicture.Width;
        // Scaling 0 and 100 both leave the size unchanged, while 50 turns width 300 into 150.
        if (A_0.Scaling != 0f && A_0.Scaling != 100f)
            width = A_0.WordPicture.Width * (A_0.Scaling / 100f);
        // float.ToString follows the current culture, so "150,5" becomes "150.5".
        neb.Append(width.ToString().Replace(",", "."));
        neb.Append(";height:");

        float height = A_0.WordPicture.Height;
        if (A_0.Scaling != 0f && A_0.Scaling != 100f)
            height = A_0.WordPicture.Height * (A_0.Scaling / 100f);
        neb.Append(height.ToString().Replace(",", "."));

        if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline)
            neb.Append(";position:absolute");
        else
        {
            neb.Append("");
            neb.Append(";mso-width-relative:" + ᜁ(A_0.WordPicture.HorizontalOrigin));
            neb.Append(";mso-height-relative:" + ᜁ(A_0.WordPicture.VerticalOrigin));
        }
        return neb.ToString();
    }

    private void ᜉ(Field A_0)
    {
        // Types that ᜁ rejects are pushed to oeb() and nothing is written for them here.
        if (!ᜁ(A_0.Type))
        {
            oeb().Push(A_0);
            return;
        }

        switch (A_0.Type)
        {
            case FieldType.FieldAddressBlock:
            case FieldType.FieldAdvance:
                {
                    ᜆ(A_0);
                    return;
                }
            case FieldType.FieldHyperlink:
                {
                    // oca is set before ᜂ runs.
                    oca = true;
                    ᜂ(A_0);
                    return;
                }
            case FieldType.FieldFileName:
                {
                    ᜅ(A_0);
                    return;
                }
            case FieldType.FieldNext:
                {
                    // A FieldNext already converted to text writes nothing.
                    if (!A_0.ConvertedToText)
                        ᜄ(A_0);
                    return;
                }
            case FieldType.FieldIncludePicture:
                {
                    ᜈ(A_0);
                    return;
                }
        }

        ᜃ(A_0);
        nzz.ᜃ("", odc[""]);
        ᜊ(A_0.CharacterFormat);
        if (A_0.CharacterFormat.IsDeleteRevision)
            nzz.ᜃ("", odc[""]);
        else
            nzz.ᜃ("", odc[""]);

        // These six types skip the four-argument nzz.ᜀ call; all other types make it.
        if (A_0.Type != FieldType.FieldIndexEntry
            && A_0.Type != FieldType.FieldIndex
            && A_0.Type != FieldType.FieldUnknown
            && A_0.Type != FieldType.FieldPage
            && A_0.Type != FieldType.FieldPageRef
            && A_0.Type != FieldType.FieldMacroButton)
        {
            nzz.ᜀ("", "", "", "");
        }

        // With no code, the type name, text format, value and formatting string are written in
        // that order.
        if (string.IsNullOrEmpty(A_0.Code))
        {
            nzz.ᜀ(ᜀ(A_0.Type));
            nzz.ᜀ(ᜁ(A_0.TextFormat));
            if (A_0.Value == "")
            {
                A_0.m_fieldValue = nzu;
            }
            else if (A_0.Value != string.Empty
                && A_0.Value.Contains("")
                && A_0.Value.Length > 1
                && !A_0.Value.StartsWith("")
                && !A_0.Value.Contains(nzu)
                && A_0.Type != FieldType.FieldFormula
                && A_0.Type != FieldType.FieldExpression)
            {
                // Wraps the value in nzu on both sides only when it passes every test above and is
                // not a formula or expression field.
                A_0.m_fieldValue = nzu + A_0.Value + nzu;
            }

            ᜋ(A_0.Value);
            ᜋ(A_0.m_formattingString);
        }
        else
        {
            // Code is written after control characters are turned into spaces.
            nzz.ᜀ(ᜌ(A_0.Code));
        }

        nzz.ᜁ();
        nzz.ᜁ();
    }

    /// <summary>
    /// Each U+0001 and U+000B becomes a space, so the length stays the same.
    /// </summary>
    private string ᜌ(string A_0)
    {
        A_0 = A_0.Replace('\u0001', ' ');
        A_0 = A_0.Replace('\u000B', ' ');
        return A_0;
    }

    private void ᜋ(string A_0)
    {
        if (A_0 == null || A_0 == string.Empty)
            return;
        int i = A_0.IndexOf('\u0001');
        if (i != -1)
            nzz.ᜀ(A_0.Substring(0, i));
        else
            nzz.ᜀ(A_0);
    }
    #endregion
}
