/*
 * Handles two RTF control words for the reader: one sets the vertical page alignment on the shared
 * column-layout state, and the other sets the outline level of the paragraph being built. Both
 * handlers take the token, keyword and numeric parameter, and write their result into reader
 * state.
 */
using WelriTec;
using System;

internal partial class RtfDocumentReader : IDisposable
{
    #region 方法
    /// <summary>
    /// The keyword is compared with the strings returned by BookmarkStart.b. If nothing matches,
    /// the alignment already stored in FieldContext stays as it is.
    /// </summary>
    private void SetPageAlignment(string token, string keyword, string parameter)
    {
        if (keyword == BookmarkStart.b("", 19) || keyword == BookmarkStart.b("", 19))
        {
            this.FieldContext.Alignment = WelriTec.Documents.PageAlignment.Bottom;
        }
        else if (keyword == BookmarkStart.b("", 19))
        {
            this.FieldContext.Alignment = WelriTec.Documents.PageAlignment.Top;
        }
        else if (keyword == BookmarkStart.b("", 19))
        {
            this.FieldContext.Alignment = WelriTec.Documents.PageAlignment.Middle;
        }
        else if (keyword == BookmarkStart.b("", 19))
        {
            this.FieldContext.Alignment = WelriTec.Documents.PageAlignment.Justified;
        }
    }
    private void SetOutlineLevel(string token, string keyword, string parameter)
    {
        // Convert.ToInt32 returns 0 for a null parameter, so that case ends in the default branch.
        // Text that is not a number throws a FormatException out of the handler.
        switch (Convert.ToInt32(parameter))
        {
            case 1:
                this.GetCurrentParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level1;
                break;
            case 2:
                this.GetCurrentParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Level2;
                break;
            case 3:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level3;
                break;
            case 4:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level4;
                break;
            case 5:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level5;
                break;
            case 6:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level6;
                break;
            case 7:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level7;
                break;
            case 8:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level8;
                break;
            case 9:
                this.GetCurrentParagraph().Format.OutlineLevel = OutlineLevel.Level9;
                break;
            // Any value outside 1 to 9, such as 0, 10 or -2, makes the paragraph body text.
            default:
                this.GetCurrentParagraph().Format.OutlineLevel = WelriTec.OutlineLevel.Body;
                break;
        }
    }
    #endregion 方法

    #region 字段
    /// <summary>
    /// Column-layout state whose Alignment field SetPageAlignment writes.
    /// </summary>
    private RtfDocumentReader.ColumnLayout FieldContext;
    #endregion 字段
}
