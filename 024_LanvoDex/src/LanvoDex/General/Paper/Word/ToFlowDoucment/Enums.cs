/*
 * Gives save formats fixed, non-sequential numeric codes, and defines two recognition modes:
 * textbox and flow.
 */
namespace LanvoDex.General.Paper.Word.ToFlowDoucment
{
    internal enum SaveFormat
    {
        Doc = 1,
        Text = 2,
        Html = 4,
        WordML = 5,
        Rtf = 6,
        Docx = 8,
        Odt = 12,
        Epub = 14,
        Mhtml = 13
    }

    internal enum RecognitionMode
    {
        Textbox,
        Flow,
    }
}
