/*
 * Serializes parts of a document through the shared writer, mainly text and picture watermarks,
 * plus a guard that picks out the leading item of a non-footer header paragraph. WriteWatermark
 * picks the text or picture path. Each path pairs every vcr call with a later parameterless vcq
 * call, so nesting stays balanced. Style strings are built separately by BuildTextStyle and
 * BuildPictureStyle and written as one value. The picture path shares the imageKey field across
 * calls, and auto-scaling changes the watermark object it is given.
 */
using System;
using System.Text;
using WelriTec;
using System.Drawing;
using WelriTec.Fields;
using WelriTec.Documents;
using DocHeaderFooter = WelriTec.HeaderFooter;
using System.Xml;
using WelriTec.Collections;

internal partial class DocxPackageWriter : IDisposable {

    /// <summary>
    /// A null range writes nothing; otherwise ExportRun's output is enclosed in one vcr/vcq pair.
    /// </summary>
    private void WriteParagraphs(WelriTec.Fields.TextRange A_0) {
        if (A_0 == null) {
            return;
        }
        writer.vcr(ColumnCollection.b("", 18), namespaceMap[ColumnCollection.b("", 18)]);
        ExportRun(A_0);
        writer.vcq();
    }

    /// <summary>
    /// Returns true only when the item has an owner paragraph, that paragraph sits in a header
    /// (directly or inside a table cell), the header is not one of the section's three footers, and
    /// the item is the paragraph's first child; for example, the second item of a header paragraph
    /// gives false.
    /// </summary>
    private bool ShouldExportParagraph(ParagraphBase A_0) {
        if (A_0.OwnerParagraph == null) {
            return false;
        }
        TableCell cell = A_0.OwnerParagraph.OwnerTextBody as TableCell;
        DocHeaderFooter headerfooter = null;
        // For a cell, the header or footer is found through the body that holds the cell's table,
        // not the cell itself.
        if (cell == null) {
            headerfooter = A_0.OwnerParagraph.OwnerTextBody as DocHeaderFooter;
        }
        else {
            headerfooter = cell.OwnerRow.OwnerTable.OwnerTextBody as DocHeaderFooter;
        }
        if (headerfooter == null) {
            return false;
        }
        Section ownerSection = headerfooter.Owner as Section;
        // Even, first-page and odd footers are all excluded, so only headers can reach the sibling
        // check below.
        if (ownerSection.HeadersFooters[HeaderFooterType.FooterEven] == headerfooter ||
            ownerSection.HeadersFooters[HeaderFooterType.FooterFirstPage] == headerfooter ||
            ownerSection.HeadersFooters[HeaderFooterType.FooterOdd] == headerfooter) {
            return false;
        }
        if (A_0.PreviousSibling != null) {
            return false;
        }
        return true;
    }

    private void WriteWatermark(WatermarkBase A_0) {
        // Every type other than TextWatermark goes down the picture path.
        if (A_0.Type == WelriTec.Documents.WatermarkType.TextWatermark) {
            WriteTextWatermark(A_0 as WelriTec.TextWatermark);
        }
        else {
            WritePictureWatermark(A_0 as WelriTec.PictureWatermark);
        }
    }

    private void WriteTextWatermark(WelriTec.TextWatermark A_0) {
        writer.vcr(ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)]);
        writer.vcr(ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)]);
        writer.vcr(ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)]);
        // A fresh Guid is appended, so each call writes a different identifier even for the same
        // watermark.
        writer.vco(ColumnCollection.b("", 5), ColumnCollection.b("", 5) + Guid.NewGuid().ToString());
        writer.vco(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        writer.vcq(ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)], ColumnCollection.b("", 5));
        string text = BuildTextStyle(A_0);
        writer.vco(ColumnCollection.b("", 5), text);
        StringBuilder stringBuilder = new StringBuilder();
        writer.vco(ColumnCollection.b("", 5), ColumnCollection.b("", 5) + ColorToHex(A_0.Color));
        writer.vco(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
        if (A_0.Semitransparent) {
            writer.vcr(ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)]);
            writer.vco(ColumnCollection.b("", 5), ColumnCollection.b("", 5));
            writer.vcq();
        }
        // This vcr and the three at the top are closed by the four vcq calls at the end; the
        // semitransparent branch opens and closes its own pair.
        writer.vcr(ColumnCollection.b("", 5), namespaceMap[ColumnCollection.b("", 5)]);
        stringBuilder.Remove(0, stringBuilder.Length);
        stringBuilder.Append(ColumnCollection.b("", 5) + this.adip);
        // Any occurrence of adiq is removed from the font name, and the result is wrapped in adip
        // on both sides.
        stringBuilder.Append(A_0.FontName.Replace(this.adiq, string.Empty));
        stringBuilder.Append(this.adip);
        // Only sizes other than 36 and 144 are written out; a size of 48 is appended between two
        // fragments, while 36 or 144 gets a single fixed fragment instead.
        if (A_0.FontSize != 36f && A_0.FontSize != 144.0f) {
            stringBuilder.Append(ColumnCollection.b("", 5));
            stringBuilder.Append(A_0.FontSize);
            stringBuilder.Append(ColumnCollection.b("", 5));
        }
        else {
            stringBuilder.Append(ColumnCollection.b("", 5));
        }
        writer.vco(ColumnCollection.b("", 5), stringBuilder.ToString());
        // The text gets the same adiq removal as the font name before it is written.
        writer.vco(ColumnCollection.b("", 5), A_0.Text.Replace(this.adiq, string.Empty));
        writer.vcq();
        writer.vcq();
        writer.vcq();
        writer.vcq();
    }

    private void WritePictureWatermark(WelriTec.PictureWatermark A_0) {
        writer.vcr(ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)]);
        writer.vcr(ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)]);
        writer.vcr(ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)]);
        writer.vco(ColumnCollection.b("", 8), ColumnCollection.b("", 8) + Guid.NewGuid().ToString());
        writer.vco(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
        writer.vcq(ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)], ColumnCollection.b("", 8));
        string text = BuildPictureStyle(A_0);
        writer.vco(ColumnCollection.b("", 8), text);
        writer.vcr(ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)]);
        // The key is created once, when empty, and then reused by every later picture watermark
        // written by this instance.
        if (imageKey == string.Empty) {
            imageKey = NextNumberedId();
        }
        writer.vcq(ColumnCollection.b("", 8), namespaceMap[ColumnCollection.b("", 8)], imageKey);
        // Washout adds two extra attributes inside the same element, written before the four
        // closing vcq calls.
        if (A_0.IsWashout) {
            writer.vco(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
            writer.vco(ColumnCollection.b("", 8), ColumnCollection.b("", 8));
        }
        writer.vcq();
        writer.vcq();
        writer.vcq();
        writer.vcq();
    }

    private string BuildTextStyle(WelriTec.TextWatermark A_0) {
        StringBuilder stringBuilder = new StringBuilder();
        stringBuilder.Append(ColumnCollection.b("", 16));
        // A width of -1 means no pixel value; otherwise it is divided by 20, so 2880 gives 144.
        if (A_0.ShapeWidthInPixels != -1) {
            float num = A_0.ShapeWidthInPixels / 20f;
            stringBuilder.Append(XmlConvert.ToString(num));
        }
        else {
            // Without a pixel width the shape width is scaled by 0.6934, so 200 gives 138.68;
            // XmlConvert keeps the number culture-invariant.
            stringBuilder.Append(XmlConvert.ToString(A_0.ShapeSize.Width * 0.6934f));
        }
        stringBuilder.Append(ColumnCollection.b("", 16));
        if (A_0.ShapeHeightInPixels != -1) {
            float num2 = A_0.ShapeHeightInPixels / 20f;
            stringBuilder.Append(XmlConvert.ToString(num2));
        }
        else {
            // Height uses its own factor of 0.67, so a height of 100 gives 67.
            stringBuilder.Append(XmlConvert.ToString(A_0.ShapeSize.Height * 0.67f));
        }
        stringBuilder.Append(ColumnCollection.b("", 16));
        if (A_0.Layout == WatermarkLayout.Diagonal) {
            stringBuilder.Append(ColumnCollection.b("", 16));
        }
        stringBuilder.Append(ColumnCollection.b("", 16));
        return stringBuilder.ToString();
    }

    private string BuildPictureStyle(WelriTec.PictureWatermark A_0) {
        StringBuilder stringBuilder = new StringBuilder();
        // Inline pictures get one fixed fragment; floating pictures get alignment or position on
        // each axis, with alignment used whenever it is not None.
        if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline) {
            stringBuilder.Append(ColumnCollection.b("", 14));
        }
        else {
            stringBuilder.Append(ColumnCollection.b("", 14));
            if (A_0.WordPicture.HorizontalAlignment != ShapeHorizontalAlignment.None) {
                stringBuilder.Append(ColumnCollection.b("", 14));
                stringBuilder.Append(ColumnCollection.b("", 14) + HorizontalAlignmentValue(A_0.WordPicture.HorizontalAlignment));
            }
            else {
                stringBuilder.Append(ColumnCollection.b("", 14) + A_0.WordPicture.HorizontalPosition + ColumnCollection.b("", 14));
            }
            if (A_0.WordPicture.VerticalAlignment != ShapeVerticalAlignment.None) {
                stringBuilder.Append(ColumnCollection.b("", 14));
                stringBuilder.Append(ColumnCollection.b("", 14) + VerticalAlignmentValue(A_0.WordPicture.VerticalAlignment));
            }
            else {
                stringBuilder.Append(ColumnCollection.b("", 14) + A_0.WordPicture.VerticalPosition + ColumnCollection.b("", 14));
            }
            stringBuilder.Append(ColumnCollection.b("", 14));
        }
        if (A_0.ScalingAuto) {
            // Auto-scaling fits the page client width, for example 450 over a width of 300 gives
            // 150; a picture taller than wide fits the client height instead.
            float num3 = this.adit.LastSection.PageSetup.ClientWidth / A_0.WordPicture.Width * 100f;
            if (A_0.WordPicture.Width < A_0.WordPicture.Height) {
                num3 = this.adit.LastSection.PageSetup.ClientHeight / A_0.WordPicture.Height * 100f;
            }
            A_0.WordPicture.WidthScale = num3;
            A_0.WordPicture.HeightScale = num3;
            // Both scales are stored on the picture and the flag is cleared, so this fit runs once
            // per watermark and changes the caller's object.
            A_0.ScalingAuto = false;
        }
        float num2 = default(float);
        // A scaling of 0 or 100 uses the raw width; otherwise 50 on a width of 200 gives 100.
        if (A_0.Scaling == 0f || A_0.Scaling == 100f) {
            num2 = A_0.WordPicture.Width;
        }
        else {
            num2 = A_0.WordPicture.Width * (A_0.Scaling / 100f);
        }
        // The number goes through Replace before it is appended.
        stringBuilder.Append(num2.ToString().Replace(ColumnCollection.b("", 14), ColumnCollection.b("", 14)));
        stringBuilder.Append(ColumnCollection.b("", 14));
        float num = default(float);
        if (A_0.Scaling == 0f || A_0.Scaling == 100f) {
            num = A_0.WordPicture.Height;
        }
        else {
            num = A_0.WordPicture.Height * (A_0.Scaling / 100f);
        }
        stringBuilder.Append(num.ToString().Replace(ColumnCollection.b("", 14), ColumnCollection.b("", 14)));
        // Floating pictures also get their horizontal and vertical origin tokens after the size.
        if (A_0.WordPicture.TextWrappingStyle == TextWrappingStyle.Inline) {
            stringBuilder.Append(ColumnCollection.b("", 14));
        }
        else {
            stringBuilder.Append(ColumnCollection.b("", 14));
            stringBuilder.Append(
                ColumnCollection.b("", 14) + FormatHorizontalOrigin(A_0.WordPicture.HorizontalOrigin)
            );
            stringBuilder.Append(
                ColumnCollection.b("", 14) + VerticalOriginToken(A_0.WordPicture.VerticalOrigin)
            );
        }
        return stringBuilder.ToString();
    }

}
