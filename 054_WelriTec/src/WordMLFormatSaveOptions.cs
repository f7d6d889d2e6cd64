/*
 * Fixes the format at WordML: the setter stores nothing and only throws ArgumentException for any
 * other format.
 */
using System;
using WelriTec;

internal partial class WordMLFormatSaveOptions : FormatHandler
{
    public FileFormat get_FileFormat()
    {
        return FileFormat.WordML;
    }

    public void set_FileFormat(FileFormat format)
    {
        if (format != FileFormat.WordML)
        {
            throw new ArgumentException("An invalid SaveFormat for this options type was chosen.");
        }
    }
}
