// Written from its callers (FormatHandler.CreateFor, whose Docx/Docm/Dotx/Dotm case builds this class):
// the format of the docx handler, over the accessors this rendering gives (set_FileFormat accepts the docx family only).
using WelriTec;

internal partial class WordFormatSaveOptions
{
    public override FileFormat Format
    {
        get { return get_FileFormat(); }
        set { set_FileFormat(value); }
    }
}
