using System;
using System.Collections.Generic;
using System.Drawing;

using WelriTec;
using WelriTec.Documents;
using WelriTec.Collections;
using WelriTec.Fields;
using WelriTec.Formatting;
using System.Linq;
using System.Drawing.Drawing2D;

internal partial class DocumentPainter : DocumentLayouter, IDisposable
{
    /// <summary>
    /// Gets a border pen.
    /// </summary>
    /// <param name="hyperlinkBorder">The border.</param>
    /// <returns>Returns a border pen.</returns>
    private Pen CreateBorderPen(Border hyperlinkBorder)
    {
        Pen borderPen = null;

        // Create border color.
        System.Drawing.Color definedColor = System.Drawing.Color.Black;
        System.Drawing.Color borderColor = hyperlinkBorder.Color;

        // Border color is not empty.
        if (!borderColor.IsEmpty)
        {
            // Creates border color.
            if (borderColor.ToArgb() != 0)
                definedColor = hyperlinkBorder.Color;
        }

        // Creates a border pen.
        borderPen = new Pen(definedColor, hyperlinkBorder.LineWidth);

        // Gets border type.
        BorderStyle borderType = hyperlinkBorder.BorderType;

        switch (borderType)
        {
            case BorderStyle.Double:
                if (borderPen.Width < 1.5f)
                    borderPen.Width = 1.5f;
                borderPen.CompoundArray = new float[] { 0f, 0.3f, 0.7f, 1f };
                break;
            case BorderStyle.DotDash:
                borderPen.DashPattern = new float[] { 4, 3, 1, 3 };
                break;
            case BorderStyle.DotDotDash:
                borderPen.DashPattern = new float[] { 8, 3, 1, 3, 1, 3 };
                break;

            case BorderStyle.Triple:
                borderPen.Width = 1.5f;
                borderPen.CompoundArray = new float[] { 0f, 0.1f, 0.9f, 1f };
                break;

            case BorderStyle.Dot:
                borderPen.DashPattern = new float[] { 1, 2 };
                break;
            case BorderStyle.DashLargeGap:
                borderPen.DashPattern = new float[] { 3, 5 };
                break;
            case BorderStyle.DashSmallGap:
                borderPen.DashPattern = new float[] { 3, 3 };
                break;

            case BorderStyle.Outset:
                borderPen.Alignment = PenAlignment.Outset;
                break;
            case BorderStyle.Inset:
                borderPen.Alignment = PenAlignment.Inset;
                break;
        }

        borderPen.StartCap = LineCap.Square;
        borderPen.EndCap = LineCap.Square;

        return borderPen;
    }

    internal float GetContentWidth(DocumentObject FirstRun)
    {
        Paragraph documentObject = FirstRun.Owner as Paragraph;
        if (FirstRun.Owner is SDTInlineContent)
            documentObject = ((SDTInlineContent)FirstRun.Owner).OwnerParagraph;

        WelriTec.TableCell cell = documentObject.OwnerTextBody as WelriTec.TableCell;

        float additionalWidth = 0;
        if (cell.OwnerRow.OwnerTable.TableFormat.CellSpacing > 0)
        {
            additionalWidth = cell.OwnerRow.OwnerTable.TableFormat.CellSpacing * 2;
        }

        float pmargin = cell.LayoutWidth;
        IDualEndpoint textCell = ((LayoutItem)cell).GetLayoutInfo();
        float leftMargin = (float)(textCell.Primary().Left() + textCell.Secondary().Left() - additionalWidth);
        float rightMargin = (float)(textCell.Primary().Right() + textCell.Secondary().Right() - additionalWidth);
        float topMargin = (float)(textCell.Primary().Top() + textCell.Secondary().Top() - additionalWidth);
        float bottomMargin = (float)(textCell.Primary().Bottom() + textCell.Secondary().Bottom() - additionalWidth);
        pmargin = pmargin - leftMargin - rightMargin;

        if (cell.CellFormat.TextDirection != TextDirection.TopToBottom && FirstRun is TextRange)
        {
            pmargin = (float)(((LayoutItem)cell).GetLayoutInfo() as CellLayoutInfo).GetHeight() - topMargin - bottomMargin;
        }

        ParagraphLayoutInfo processor = ((LayoutItem)documentObject).GetLayoutInfo() as ParagraphLayoutInfo;
        if (processor.HasFirstLineIndent())
        {
            pmargin -= (float)(processor.Secondary().Left() + processor.Secondary().Right() + processor.GetFirstLineIndent() + processor.GetListIndent());
        }
        else
        {
            pmargin -= (float)(processor.Secondary().Left() + processor.Secondary().Right() + processor.GetListIndent());
        }
        return pmargin;
    }

    private Image ScaleImage(System.Drawing.Image img, float maxWidth, float maxHeight)
    {
        int imgWidth = img.Width, imgHeight = img.Height, sourceX = 0, sourceY = 0, destX = 0, destY = 0;
        int thumbWidth = (int)maxWidth, thumbHeight = (int)maxHeight;
        if (img.Width <= maxWidth && img.Height <= maxHeight)
            return img;

        if (thumbWidth <= 0)
            thumbWidth = 1;
        if (thumbHeight <= 0)
            thumbHeight = 1;

        Bitmap newImage = new Bitmap(thumbWidth, thumbHeight, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
        newImage.SetResolution(img.HorizontalResolution, img.VerticalResolution);
        using (Graphics oGraphics = Graphics.FromImage(newImage))
        {
            oGraphics.Clear(Color.White);
            oGraphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
            oGraphics.DrawImage(img, new Rectangle(destX, destY, thumbWidth, thumbHeight), new Rectangle(sourceX, sourceY, imgWidth, imgHeight), GraphicsUnit.Pixel);
            oGraphics.Dispose();
        }
        return newImage;
    }

    /// <summary>
    /// Adding the link occurrence.
    /// </summary>
    /// <param name="hyperLink">To get the hyper link details.</param>
    /// <param name="linkBounds">To get the hyperlink bounds.</param>
    private void RegisterHyperlink(Hyperlink hyperLink, RectangleF linkBounds)
    {
        LayoutFragment hyperlinkObject = null;
        Dictionary<string, LayoutFragment> bookmark = null;

        string filedValue = string.Empty;
        switch (hyperLink.Type)
        {
            case (HyperlinkType.FileLink):
                filedValue = hyperLink.FilePath;
                break;
            case (HyperlinkType.WebLink):
            case (HyperlinkType.EMailLink):
                filedValue = hyperLink.Uri;
                break;
            case (HyperlinkType.Bookmark):
                bookmark = new Dictionary<string, LayoutFragment>();
                hyperlinkObject = new LayoutFragment();
                hyperlinkObject.Text = hyperLink.Field.Value.Replace("\\l", string.Empty);
                break;
            default:
                break;
        }

        if (bookmark == null)
        {
            // Add the hyperlink collection.
            Dictionary<string, RectangleF> hyperlinkOccurences = new Dictionary<string, RectangleF>();
            hyperlinkOccurences.Add(filedValue, linkBounds);
            if (!bookmarkRegions.Contains(hyperlinkOccurences))
                bookmarkRegions.Add(hyperlinkOccurences);
        }
        else
        {
            // While using bookmark.
            if (hyperLink.BookmarkName.ToLower().StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 2)))
                hyperlinkObject.Bounds = DefaultBounds;
            else
                hyperlinkObject.Bounds = linkBounds;

            hyperlinkObject.EndOffset = GetPageIndex();
            bookmark.Add(hyperlinkObject.Text, hyperlinkObject);

            // Append when there is no duplicate.
            if (!HasBookmark(hyperlinkObject.Text))
                Sections.Add(bookmark);
        }
        return;
    }

    /// <summary>
    /// To check if the link already contains bookmark.
    /// </summary>
    /// <param name="filedValue">To get the field value.</param>
    /// <returns>Returns the bool result.</returns>
    private bool HasBookmark(string filedValue)
    {
        bool result = false;

        // Verify all the bookmarks.
        foreach (var dictionary in Sections)
        {
            // TO check if the file value exist or not.
            if (dictionary.ContainsKey(filedValue))
            {
                // Returns the true result if there is damicate.
                result = true;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Ensure the table of content entry.
    /// </summary>
    /// <param name="curentParagraph">To get the current paragraph.</param>
    /// <param name="bookmark">To get the bookmark.</param>
    private void ApplyTocEntry(Paragraph curentParagraph, LayoutFragment bookmark)
    {
        if (bookmark.Text == null || !bookmark.Text.StartsWith(Spire.CompoundFile.Doc.ClipboardData.b("", 2)))
            return;

        int outlineLevel = curentParagraph.Format.OutlineLevelEx;
        curentParagraph.Document.TOC.UpdateLevels();
        bookmark.Label = curentParagraph.Text;

        if (curentParagraph.Document.TOC.TOCLevels.Contains(outlineLevel))
            bookmark.Level = outlineLevel;

        if (bookmark.Level == 0 && curentParagraph.Format.OutlineLevelEx <= 9)
            bookmark.Level = curentParagraph.Format.OutlineLevelEx;
    }

    /// <summary>
    /// Gets the length of the text that fits in the max width.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="measurer">The text measurer.</param>
    /// <param name="specialText">The special text.</param>
    /// <param name="maxWidth">The max allowable width.</param>
    /// <param name="forceMeasure">Whether the text is measured character by character.</param>
    /// <param name="breakWords">Whether words may be broken.</param>
    /// <param name="lineWidth">The line width.</param>
    /// <param name="remainingWidth">The remaining width.</param>
    /// <returns></returns>
    internal int FitTextLength(string text, TextMeasurer measurer, string specialText, double maxWidth
        , bool forceMeasure, bool breakWords, float lineWidth, float remainingWidth)
    {
        if (text == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        if (measurer == null)
            throw new ArgumentNullException(Spire.CompoundFile.Doc.ClipboardData.b("", 12));
        if (maxWidth < 0)
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 12), maxWidth, Spire.CompoundFile.Doc.ClipboardData.b("", 12));

        int result = -1;
        if (lineWidth == 0f)
            lineWidth = (float)maxWidth;

        if (text.Length == 0)
            return result;

        if (maxWidth <= 0 && !(lineWidth < 0f))
            return result;

        int startIndex = 0;
        int length = 0;
        double fittedWidth = 0;

        // Adds the parts while they fit.
        while ((length = FindLastSpaceIndex(text, startIndex)) > -1)
        {
            SizeF size = measurer.MeasureString(this, text.Substring(startIndex, length));
            if (size.Width + fittedWidth > maxWidth)
                break;

            fittedWidth += size.Width;
            startIndex += length;
        }

        result = FindFitIndex(text, measurer, specialText, length, result, forceMeasure, breakWords, maxWidth, lineWidth);
        return result;
    }

    /// <summary>
    /// Finds the index after which the text wraps.
    /// </summary>
    /// <param name="text">The text.</param>
    /// <param name="measurer">The text measurer.</param>
    /// <param name="lineIndex">The line index.</param>
    /// <param name="wrapIndex">The known wrap index.</param>
    /// <param name="measureAll">Whether the text is measured character by character.</param>
    /// <param name="breakWords">Whether words may be broken.</param>
    /// <param name="maxWidth">The max allowable width.</param>
    /// <param name="availableWidth">The available width.</param>
    /// <param name="lineWidth">The line width.</param>
    /// <returns></returns>
    internal int FindWrapIndex(string text, TextMeasurer measurer, int lineIndex, int wrapIndex
        , bool measureAll, bool breakWords, double maxWidth, float availableWidth, float lineWidth)
    {
        TextRange textRange = (object)measurer as TextRange;

        if (wrapIndex < 0 || measureAll || breakWords)
        {
            // Finds the first character that exceeds the max width.
            for (int index = 0; index < text.Length; index++)
            {
                SizeF size = measurer.MeasureString(this, text.Substring(0, index + 1));
                if (size.Width > maxWidth)
                {
                    wrapIndex = index - 1;
                    if (wrapIndex == -1 && breakWords && size.Width > GetContentWidth(textRange))
                        wrapIndex = 0;
                    if (availableWidth < 0f)
                        wrapIndex = 0;
                    break;
                }
            }

            // Moves the wrap index back to a word boundary.
            string[] words = text.Split(new char[] { ' ' });
            int remSpaces = wrapIndex;
            if (!HasWideCharacter(text) && !breakWords
                && Math.Round((double)lineWidth, 2) == Math.Round(maxWidth, 2) && lineIndex != 1)
            {
                for (int i = 0; i < words.Length; ++i)
                {
                    if (words[i].Length - 1 > remSpaces)
                    {
                        wrapIndex -= remSpaces + 1;
                        break;
                    }
                    else
                        remSpaces -= words[i].Length + 1;
                }
            }
        }

        if (lineIndex == 1 && !HasWideCharacter(text))
        {
            SizeF textSize = measurer.MeasureString(this, text);
            if (Math.Round((double)lineWidth, 2) == Math.Round(maxWidth, 2)
                && !WouldOverflow(textRange, textSize, availableWidth)
                && (!(textSize.Width > availableWidth) || Math.Round((double)availableWidth, 2) > Math.Round(maxWidth, 2)))
                wrapIndex = -1;
        }

        // The whole text fits.
        if (wrapIndex < 0)
            wrapIndex = text.Length - 1;
        return wrapIndex;
    }
}
