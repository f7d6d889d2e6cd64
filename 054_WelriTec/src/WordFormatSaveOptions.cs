/*
 * Save options for the Word XML family: the format is limited to the DOCX, DOTX, DOCM and DOTM
 * variants plus OOXML and WordXml and defaults to Docx, alongside a file name, an export setting,
 * and revision and field flags.
 */
using System;
using WelriTec;

internal partial class WordFormatSaveOptions : FormatHandler
{
    public WordFormatSaveOptions()
        : this(FileFormat.Docx)
    {
    }
    /// <summary>
    /// Starts true, but Reset sets it to false, so a new instance and a reset one differ here.
    /// </summary>
    private bool keepFields = true;

    public WordFormatSaveOptions(FileFormat format)
    {
        this.ApplyFileFormat(format);
    }

    /// <summary>
    /// The base reset runs first and KeepFields is then forced to false, so the field flag ends
    /// false whatever the base reset sets.
    /// </summary>
    internal override void Reset()
    {
        base.Reset();
        this.set_KeepFields(false);
    }

    public FileFormat get_FileFormat()
    {
        return this.fileFormat;
    }

    public void set_FileFormat(FileFormat format)
    {
        this.ApplyFileFormat(format);
    }

    private void ApplyFileFormat(FileFormat format)
    {
        // Fourteen formats pass, and any other format throws before the assignment, so a failed
        // set_FileFormat keeps the earlier format.
        switch (format)
        {
            case FileFormat.Docx:
            case FileFormat.Docx2010:
            case FileFormat.Docx2013:
            case FileFormat.Dotx:
            case FileFormat.Dotx2010:
            case FileFormat.Dotx2013:
            case FileFormat.Docm:
            case FileFormat.Docm2010:
            case FileFormat.Docm2013:
            case FileFormat.Dotm:
            case FileFormat.Dotm2010:
            case FileFormat.Dotm2013:
            case FileFormat.OOXML:
            case FileFormat.WordXml:
                break;
            default:
                throw new ArgumentException("An invalid SaveFormat for this options type was chosen.");
        }
        this.fileFormat = format;
    }

    public string get_FileName()
    {
        return this.fileName;
    }

    public void set_FileName(string value)
    {
        this.fileName = value;
    }

    public SwitchState2 get_ExportContext()
    {
        return this.exportContext;
    }

    public void set_ExportContext(SwitchState2 value)
    {
        this.exportContext = value;
    }

    internal bool get_HasRevisions()
    {
        return this.hasRevisions;
    }

    internal void set_HasRevisions(bool value)
    {
        this.hasRevisions = value;
    }

    internal bool get_KeepFields()
    {
        return this.keepFields;
    }

    internal void set_KeepFields(bool value)
    {
        this.keepFields = value;
    }

    private FileFormat fileFormat;

    /// <summary>
    /// This keeps its default enum value until it is set, and Reset in this class leaves it alone.
    /// </summary>
    private SwitchState2 exportContext;

    /// <summary>
    /// This starts false and Reset in this class does not change it.
    /// </summary>
    private bool hasRevisions;

    private string fileName;
}
