// Written from its callers (FormatHandler's abstract Format, for this docx options rendering, which like
// WordFormatSaveOptions and WordMLFormatSaveOptions stood over the undeclared base spr㐃 = FormatHandler): the format, over
// the accessors this rendering gives (SetFileFormat accepts the docx family only).
using WelriTec;

internal partial class OoxmlSaveOptions
{
    public override FileFormat Format
    {
        get { return GetFileFormat(); }
        set { SetFileFormat(value); }
    }
}
