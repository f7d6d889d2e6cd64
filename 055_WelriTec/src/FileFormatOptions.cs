/// <summary>
/// Export options that accept only the Odt and Ott file formats, default to Odt, and carry an
/// independent Enabled flag.
/// </summary>
internal class FileFormatOptions : ExportOptionsBase
{
    private WelriTec.FileFormat format;
    private bool enabled;

    public FileFormatOptions() : this(WelriTec.FileFormat.Odt)
    {
    }

    public FileFormatOptions(WelriTec.FileFormat format)
    {
        this.SetFormat(format);
    }

    public override WelriTec.FileFormat Format
    {
        get
        {
            return format;
        }
        set
        {
            this.SetFormat(value);
        }
    }

    /// <summary>
    /// The constructors and the Format setter both go through this check. Any format other than Odt
    /// or Ott throws ArgumentException and leaves the stored format unchanged.
    /// </summary>
    private void SetFormat(WelriTec.FileFormat value)
    {
        switch (value)
        {
            case WelriTec.FileFormat.Odt:
            case WelriTec.FileFormat.Ott:
                format = value;
                return;
        }
        throw new System.ArgumentException(WelriTec.Collections.ColumnCollection.b("੦ǲ\uedac攮ٰʲ㤴೶₸泺＼⥾満湂ࡄ泆效ᰊ", 16));
    }

    public bool Enabled
    {
        get
        {
            return enabled;
        }
        set
        {
            enabled = value;
        }
    }
}
