/*
 * Save options limited to the Odt and Ott formats, with an embedImages flag that starts false and
 * is only stored here; constructors and the Format setter all validate through SetFormat.
 */
using System;
using WelriTec;

internal class OdtSaveOptions : DocumentFormatter
{
    // Fields
    private FileFormat format;
    private bool embedImages;

    // Methods
    public OdtSaveOptions() : this(FileFormat.Odt)
    {
    }

    public OdtSaveOptions(FileFormat format)
    {
        this.SetFormat(format);
    }

    /// <summary>
    /// Other formats throw ArgumentException and leave the current format unchanged.
    /// </summary>
    private void SetFormat(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Odt:
            case FileFormat.Ott:
                this.format = format;
                break;

            default:
                throw new ArgumentException(BookmarkStart.b(0xae6, false));
        }
    }

    // Properties
    public bool EmbedImages()
    {
        return this.embedImages;
    }

    public void EmbedImages(bool value)
    {
        this.embedImages = value;
    }

    public override FileFormat Format()
    {
        return this.format;
    }

    public override void Format(FileFormat format)
    {
        this.SetFormat(format);
    }
}
