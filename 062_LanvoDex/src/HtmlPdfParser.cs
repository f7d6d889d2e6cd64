/*
 * Turns a string of simple inline HTML into an ordered list of ExtractedText runs. Each run holds
 * its text, a font derived from the default font according to its tag, and the cursor position
 * where it starts. ParseHtml walks the string from left to right: plain text before a tag is
 * handled inline, and a tag with its text is handed to ExtractTags_NoReturn. Both paths classify
 * the tag with extractDataFromTag, restyle the font through applyPDFFont and applyFontStyle, then
 * move the cursor along X with GetCursorPosition. Runs collect in the shared static
 * allExtractedText, which each ParseHtml call clears, so the next call empties and refills the
 * list a previous call returned.
 */
using System;
using System.Collections.Generic;

using System.Drawing;
using LanvoDex.Actions;
using LanvoDex.Graphics;

using LanvoDex.HtmlToPdf;

class HtmlPdfParser
{
    //members & variables
    internal static List<ExtractedText> allExtractedText = new List<ExtractedText>();


    internal static List<ExtractedText> ParseHtml(string textToWorkWith, PointF _cp, PdfFontBase defaultFont)
    {
        //clear items
        allExtractedText.Clear();

        // Only the whole input is trimmed; later remainders are not, so a space that follows a
        // closing tag becomes the start of the next plain-text run.
        textToWorkWith = textToWorkWith.Trim();

        ExtractedText tmpEt;
        int FirstTag = 0;
        SizeF tmpSize;

        //  we need to know where the first tag is, because we want to make sure that we deal first with pure text that maybe at the beginning of the string.
        while (FirstTag >= 0)
        {
            // When no '<' is left, FirstTag becomes -1, the whole remainder becomes the last run,
            // and the while condition then ends the loop.
            FirstTag = textToWorkWith.IndexOf('<');

            //anything other than a tag at the beginning means there is actual text on the first bit
            if (FirstTag != 0)
            {
                //text_only
                tmpEt = new ExtractedText();
                // Plain text is classified by passing a fixed tag string through the same lookup
                // used for real tags.
                extractDataFromTag(tmpEt, PdfNamedAction.DecryptString("", 13));

                // The font must be set before applyPDFFont, because applyFontStyle builds the new
                // font from the run's current one.
                tmpEt.Font = defaultFont; //we put the current font to be the default.
                applyPDFFont(tmpEt);

                if (FirstTag > 0)
                    tmpEt.TextOnly = textToWorkWith.Substring(0, FirstTag);
                else
                    tmpEt.TextOnly = textToWorkWith;

                // GetCursorPosition stores the run's start and measures TextOnly with the run's
                // Font, so both must already be set.
                _cp = GetCursorPosition(tmpEt, _cp); //update position
                allExtractedText.Add(tmpEt); //we keep them in that order

                if (FirstTag > 0)
                {
                    // If the run ends in a space, the cursor moves further right by the measured
                    // width of a fixed string, on top of the width already added for the run's own
                    // text.
                    if (tmpEt.TextOnly != null && tmpEt.TextOnly.Length > 0 && tmpEt.TextOnly[tmpEt.TextOnly.Length - 1] == ' ')
                    {
                        tmpSize = tmpEt.Font.MeasureString(PdfNamedAction.DecryptString("", 13));
                        _cp.X += tmpSize.Width;
                    }

                    // The consumed text is dropped so the string now starts at '<' and the next
                    // pass takes the tag branch.
                    textToWorkWith = textToWorkWith.Substring(FirstTag, textToWorkWith.Length - FirstTag);
                }
            }
            else
            {
                //we start with a tag
                _cp = ExtractTags_NoReturn(ref textToWorkWith, FirstTag, _cp, defaultFont);
            }

        } //end while

        return allExtractedText;
    } //end ParseHtml()

    /// <summary>
    /// A sligthly modified version of ParseHtml that deals with a single tag and simply returns the cursor PointF (rather than a list of extracted text items)
    /// </summary>
    private static PointF ExtractTags_NoReturn(ref string textToWorkWith, int FirstTag, PointF _cp, PdfFontBase defaultFont)
    {
        ExtractedText tmpEt = new ExtractedText();

        // For example, with "<b>hi</b> rest", '>' is at index 2, so numberOfChars is 3 and the tag
        // is "<b>". The remainder "hi</b> rest" gives FirstTag 2 and text "hi".
        int numberOfChars = textToWorkWith.IndexOf('>') + 1;
        string TagToExtractFrom = textToWorkWith.Substring(FirstTag, numberOfChars);

        extractDataFromTag(tmpEt, TagToExtractFrom);

        //now we need to extract the text that goes with this tag.
        textToWorkWith = textToWorkWith.Substring(numberOfChars, textToWorkWith.Length - numberOfChars);
        // The input must contain another '<' after the opening tag, because the run's text reaches
        // exactly up to it.
        FirstTag = textToWorkWith.IndexOf('<');
        tmpEt.TextOnly = textToWorkWith.Substring(0, FirstTag); //the text goes up to the next tag.

        tmpEt.Font = defaultFont; //we put the current font to be the default.
        applyPDFFont(tmpEt);

        _cp = GetCursorPosition(tmpEt, _cp);

        // The next tag is skipped as the end of this run, whatever its name. In
        // "<b>x<i>y</i></b>", "<i>" closes the bold run "x", and the rest is parsed again by
        // ParseHtml.
        numberOfChars = textToWorkWith.IndexOf('>') + 1;
        allExtractedText.Add(tmpEt); //we keep them in that order

        textToWorkWith = textToWorkWith.Substring(numberOfChars, textToWorkWith.Length - numberOfChars);
        string trimmed = textToWorkWith.Trim();

        return _cp;
    } //end ExtractTags_NoReturn()

    //actual methods
    private static void extractDataFromTag(ExtractedText _et, string tmpTag)
    {
        // Brackets and spaces are removed from both ends only, and the name is lowercased, so "<H1
        // >" becomes "h1" before lookup.
        tmpTag = tmpTag.Trim(new Char[] { '<', '>', ' ' });
        string tmpTag_low = tmpTag.ToLower();

        // The name-to-code table is built on first use and cached in
        // LookupTables.StringCodeTable08, so later calls only look names up.
        if (LookupTables.StringCodeTable08 == null)
        {
            Dictionary<string, int> table = new Dictionary<string, int>(16);
            table.Add(PdfNamedAction.DecryptString("", 5), 0);
            table.Add(PdfNamedAction.DecryptString("", 5), 1);
            table.Add(PdfNamedAction.DecryptString("", 5), 2);
            table.Add(PdfNamedAction.DecryptString("", 5), 3);
            table.Add(PdfNamedAction.DecryptString("", 5), 4);
            table.Add(PdfNamedAction.DecryptString("", 5), 5);
            table.Add(PdfNamedAction.DecryptString("", 5), 6);
            table.Add(PdfNamedAction.DecryptString("", 5), 7);
            table.Add(PdfNamedAction.DecryptString("", 5), 8);
            table.Add(PdfNamedAction.DecryptString("", 5), 9);
            table.Add(PdfNamedAction.DecryptString("", 5), 10);
            table.Add(PdfNamedAction.DecryptString("", 5), 11);
            table.Add(PdfNamedAction.DecryptString("", 5), 12);
            table.Add(PdfNamedAction.DecryptString("", 5), 13);
            table.Add(PdfNamedAction.DecryptString("", 5), 14);
            table.Add(PdfNamedAction.DecryptString("", 5), 15);
            LookupTables.StringCodeTable08 = table;
        }

        int tagCode;
        // A name that is not in the table leaves TagType as it was.
        if (LookupTables.StringCodeTable08.TryGetValue(tmpTag_low, out tagCode))
        {
            switch (tagCode)
            {
                case 0:
                    _et.TagType = Tags_Type.text;
                    return;
                case 1:
                    _et.TagType = Tags_Type.label;
                    return;
                case 2:
                    _et.TagType = Tags_Type.a;
                    return;
                //headers
                case 3:
                    _et.TagType = Tags_Type.h1;
                    return;
                case 4:
                    _et.TagType = Tags_Type.h2;
                    return;
                case 5:
                    _et.TagType = Tags_Type.h3;
                    return;
                case 6:
                    _et.TagType = Tags_Type.h4;
                    return;
                case 7:
                    _et.TagType = Tags_Type.h5;
                    return;
                case 8:
                    _et.TagType = Tags_Type.h6;
                    return;
                case 9:
                    _et.TagType = Tags_Type.p;
                    return;
                case 10:
                    _et.TagType = Tags_Type.b;
                    return;
                // Codes 10 and 11 both give Tags_Type.b, so two different names yield the same
                // bold run.
                case 11:
                    _et.TagType = Tags_Type.b;
                    return;
                case 12:
                    _et.TagType = Tags_Type.em;
                    return;
                case 13:
                    _et.TagType = Tags_Type.i;
                    return;
                case 14:
                    _et.TagType = Tags_Type.small;
                    return;
                case 15:
                    _et.TagType = Tags_Type.strong;
                    return;
                default:
                    return;
            } //end switch statement
        }
    }// end extractDataFromTag

    /// <summary>
    /// Maps the run's tag type to a size and style. A size of 0 tells applyFontStyle to keep the
    /// current font size, and text and label runs keep the default font as it is.
    /// </summary>
    private static void applyPDFFont(ExtractedText _et)
    {
        switch (_et.TagType)
        {
            case Tags_Type.text:
                break;
            case Tags_Type.label:
                break;
            case Tags_Type.a:
                applyFontStyle(_et, 0, FontStyle.Underline);
                break;
            //headers - They have a big and bold font.
            case Tags_Type.h1:
                applyFontStyle(_et, 32f, FontStyle.Bold);
                break;
            case Tags_Type.h2:
                applyFontStyle(_et, 23f, FontStyle.Bold);
                break;
            case Tags_Type.h3:
                applyFontStyle(_et, 19f, FontStyle.Bold);
                break;
            case Tags_Type.h4:
                applyFontStyle(_et, 15f, FontStyle.Bold);
                break;
            case Tags_Type.h5:
                applyFontStyle(_et, 13f, FontStyle.Bold);
                break;
            case Tags_Type.h6:
                applyFontStyle(_et, 11f, FontStyle.Bold);
                break;
            case Tags_Type.p:
                applyFontStyle(_et, 0, FontStyle.Regular);
                break;
            case Tags_Type.b:
                applyFontStyle(_et, 0, FontStyle.Bold);
                break;
            case Tags_Type.u:
                applyFontStyle(_et, 0, FontStyle.Underline);
                break;
            case Tags_Type.big:
                applyFontStyle(_et, 17f, FontStyle.Bold);
                break;
            case Tags_Type.em:
                applyFontStyle(_et, 16f, FontStyle.Regular);
                break;
            case Tags_Type.i:
                applyFontStyle(_et, 0, FontStyle.Italic);
                break;
            case Tags_Type.small:
                applyFontStyle(_et, 12f, FontStyle.Regular);
                break;
            case Tags_Type.strong:
                applyFontStyle(_et, 16f, FontStyle.Bold);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The three type checks are separate ifs rather than else-ifs, so each one tests the Font left
    /// by the checks before it.
    /// </summary>
    private static void applyFontStyle(ExtractedText _et, float fontSize, FontStyle style)
    {
        PdfTrueTypeFont temp_t = null;
        PdfFont temp_nt = null;
        PdfCjkStandardFont temp_c = null;
        FontStyle orgStyle;
        FontStyle baseStyle;

        if (_et.Font is PdfTrueTypeFont)
        {
            temp_t = _et.Font as PdfTrueTypeFont;
            // A requested size of 0 means "keep the current size". For example, a b run on a 10pt
            // TrueType font becomes a 10pt bold font.
            if (fontSize == 0)
                fontSize = temp_t.Size;

            if (!String.IsNullOrEmpty(temp_t.FontFile))
                _et.Font = new PdfTrueTypeFont(new Font(temp_t.FontFile, fontSize, style), true);
            else
                _et.Font = new PdfTrueTypeFont(new Font(temp_t.Name, fontSize, style), true);
        }

        if (_et.Font is PdfFont)
        {
            temp_nt = _et.Font as PdfFont;
            if (fontSize == 0)
                fontSize = temp_nt.Size;

            orgStyle = style;
            // FontStyle.Regular has no case here, so a PdfFont is left unchanged even when a size
            // is given. An em run (16, Regular) therefore keeps the default PdfFont.
            switch (orgStyle)
            {
                case FontStyle.Bold:
                    _et.Font = new PdfFont(temp_nt.FontFamily, fontSize, PdfFontStyle.Bold);
                    break;
                case FontStyle.Italic:
                    _et.Font = new PdfFont(temp_nt.FontFamily, fontSize, PdfFontStyle.Italic);
                    break;
                case FontStyle.Underline:
                    _et.Font = new PdfFont(temp_nt.FontFamily, fontSize, PdfFontStyle.Underline);
                    break;
                default:
                    break;
            }
        }

        if (_et.Font is PdfCjkStandardFont)
        {
            temp_c = _et.Font as PdfCjkStandardFont;
            if (fontSize == 0)
                fontSize = temp_c.Size;

            baseStyle = style;
            // As with PdfFont, only Bold, Italic and Underline produce a new CJK font; any other
            // style leaves the font as it is.
            switch (baseStyle)
            {
                case FontStyle.Bold:
                    _et.Font = new PdfCjkStandardFont(temp_c.FontFamily, fontSize, PdfFontStyle.Bold);
                    break;
                case FontStyle.Italic:
                    _et.Font = new PdfCjkStandardFont(temp_c.FontFamily, fontSize, PdfFontStyle.Italic);
                    break;
                case FontStyle.Underline:
                    _et.Font = new PdfCjkStandardFont(temp_c.FontFamily, fontSize, PdfFontStyle.Underline);
                    break;
                default:
                    break;
            }
        }
    }//end applyFontStyle

    /// <summary>
    /// Records where the run starts and returns the point just after it, with Y unchanged. For
    /// example, a start X of 10 and a text width of 25 yields X 35 for the next run.
    /// </summary>
    private static PointF GetCursorPosition(ExtractedText _et, PointF _cp)
    {
        _et.CurrentPosition = _cp;
        _cp = new PointF(_cp.X + _et.Font.MeasureString(_et.TextOnly).Width, _cp.Y);
        return _cp;
    } //end GetCursorPosition()
}
