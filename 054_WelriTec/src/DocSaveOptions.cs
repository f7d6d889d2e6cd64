/*
 * Save options that pin the output format to Doc or Dot and hold a template path; both
 * constructors and the Format setter go through SetFormat.
 */
using System;
using WelriTec;

internal class DocSaveOptions : DocumentFormatter
{
    // Fields
    private string templatePath;
    private FileFormat format;

    // Methods
    public DocSaveOptions() : this(FileFormat.Doc)
    {
    }

    public DocSaveOptions(FileFormat format)
    {
        this.SetFormat(format);
    }

    /// <summary>
    /// Any other format throws ArgumentException before the field is assigned, so the previous
    /// format stays in place.
    /// </summary>
    private void SetFormat(FileFormat format)
    {
        switch (format)
        {
            case FileFormat.Doc:
            case FileFormat.Dot:
                this.format = format;
                break;

            default:
                throw new ArgumentException(BookmarkStart.b(0x2e3, false));
        }
    }

    // Properties
    public string TemplatePath()
    {
        return this.templatePath;
    }

    /// <summary>
    /// Only records the path, later returned by TemplatePath; nothing is opened here.
    /// </summary>
    public void Open(string path)
    {
        this.templatePath = path;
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
