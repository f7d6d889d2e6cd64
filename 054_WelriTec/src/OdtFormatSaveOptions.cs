/*
 * Save options that accept only the Ott and Odt formats, defaulting to Odt, plus a Compressed flag
 * that starts false.
 */
using System;
using WelriTec;

internal class OdtFormatSaveOptions : spr㐃
{
    public OdtFormatSaveOptions()
        : this(FileFormat.Odt)
    {
    }

    public OdtFormatSaveOptions(FileFormat format)
    {
        this.ApplyFileFormat(format);
    }

    public override FileFormat get_FileFormat()
    {
        return this.fileFormat;
    }

    public override void set_FileFormat(FileFormat format)
    {
        this.ApplyFileFormat(format);
    }

    private void ApplyFileFormat(FileFormat format)
    {
        // Any other format throws before the assignment, so a rejected set_FileFormat leaves the
        // previous format in place.
        switch (format)
        {
            default:
                throw new ArgumentException("An invalid SaveFormat for this options type was chosen.");
            case FileFormat.Ott:
            case FileFormat.Odt:
                break;
        }
        this.fileFormat = format;
    }

    public bool get_Compressed()
    {
        return this.compressed;
    }

    public void set_Compressed(bool value)
    {
        this.compressed = value;
    }

    private FileFormat fileFormat;

    private bool compressed;
}
