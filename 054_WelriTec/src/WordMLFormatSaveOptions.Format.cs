// Written from its callers (FormatHandler.CreateFor, whose WordML case builds this class, and the WordML
// writer WordMlWriter, whose export context reads the format through FormatHandler.Format): the format of the WordML handler,
// over the accessors this rendering gives (get_FileFormat always WordML; set_FileFormat rejects any other format).
using WelriTec;

internal partial class WordMLFormatSaveOptions
{
    public override FileFormat Format
    {
        get { return get_FileFormat(); }
        set { set_FileFormat(value); }
    }
}
