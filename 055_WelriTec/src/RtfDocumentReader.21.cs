/*
 * Handlers of RtfDocumentReader turn one parsed control word into layout state. One sets the
 * vertical alignment of the current column state from the keyword text. The other sets the outline
 * level of the current paragraph from the numeric parameter.
 */
using System;
using WelriTec;
using WelriTec.Collections;
using WelriTec.Documents;

internal partial class RtfDocumentReader : IDisposable
{
    private void ApplyVerticalAlignment(string group, string keyword, string parameter)
    {
        int num = 2;
        string value = keyword;
        // A null keyword leaves the alignment unchanged.
        if (value == null)
        {
            return;
        }
        // The keyword is compared with strings returned by ColumnCollection.b called with num. The
        // first match wins, and a keyword matching none leaves the alignment as it was.
        if (value == ColumnCollection.b("謻萐", num) || value == ColumnCollection.b("", num))
        {
            currentColumnState.VerticalAlignment = PageAlignment.Bottom;
        }
        else if (value == ColumnCollection.b("", num))
        {
            currentColumnState.VerticalAlignment = PageAlignment.Top;
        }
        else if (value == ColumnCollection.b("謴植", num))
        {
            currentColumnState.VerticalAlignment = PageAlignment.Middle;
        }
        else if (value == ColumnCollection.b("謪萌", num))
        {
            currentColumnState.VerticalAlignment = PageAlignment.Justified;
        }
    }

    private void ApplyOutlineLevel(string group, string keyword, string parameter)
    {
        // Convert.ToInt32 turns a null parameter into 0 and throws FormatException on non-numeric
        // text.
        int num = Convert.ToInt32(parameter);
        // Values 1 through 9 map to the level with the same number. Any other value, such as "0"
        // or "12", falls through to Body.
        switch (num)
        {
            case 1:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level1;
                break;

            case 2:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level2;
                break;

            case 3:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level3;
                break;

            case 4:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level4;
                break;

            case 5:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level5;
                break;

            case 6:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level6;
                break;

            case 7:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level7;
                break;

            case 8:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level8;
                break;

            case 9:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level9;
                break;

            default:
                GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Body;
                break;
        }
    }
}
