using LanvoDex.Graphics;

/// <summary>
/// Represents an image loaded through a document reader.
/// </summary>
internal sealed partial class FileImage : PdfImage
{
    #region Properties
    /// <summary>
    /// Gets the native image.
    /// </summary>
    /// <value>The native image.</value>
    internal override System.Drawing.Image NativeImage
    {
        get
        {
            return null;
        }
    }
    /// <summary>
    /// Gets the horizontal resolution of the image.
    /// </summary>
    /// <value>The horizontal resolution of the image.</value>
    public override float HorizontalDpi
    {
        get
        {
            return PdfUnitConvertor.dzr;
        }
    }
    /// <summary>
    /// Gets the vertical resolution of the image.
    /// </summary>
    /// <value>The vertical resolution of the image.</value>
    public override float VerticalDpi
    {
        get
        {
            return PdfUnitConvertor.ᜁ;
        }
    }
    /// <summary>
    /// Gets the width of the image in pixels.
    /// </summary>
    /// <value>The width of the image in pixels.</value>
    public override int Width
    {
        get
        {
            return page.ᜃ;
        }
    }
    /// <summary>
    /// Gets the height of the image in pixels.
    /// </summary>
    /// <value>The height of the image in pixels.</value>
    public override int Height
    {
        get
        {
            return page.ᜄ;
        }
    }
    #endregion
    #region Constructors
    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="FileImage"/>
    /// class with the specified file.
    /// </summary>
    /// <param name="file">Path to the image.</param>
    public FileImage(string file)
        : this(System.IO.File.ReadAllBytes(file))
    {
    }
    /// <summary>
    /// Initializes a new instance of the 
    /// <see cref="FileImage"/>
    /// class with the specified array.
    /// </summary>
    /// <param name="imageData">Encoded image byte array.</param>
    public FileImage(byte[] imageData) : this(new System.IO.MemoryStream(imageData))
    { }
    /// <summary>
    /// Initializes a new instance of the
    /// <see cref="FileImage"/> class
    /// with the specified stream.
    /// </summary>
    /// <param name="stream">The source stream with image.</param>
    public FileImage(System.IO.Stream stream)
    {
        this.documentReader = new spr᩠(StreamHelper.ᜀ(stream));
        this.documentReader.ᜄ();
        this.page = this.documentReader.ᜀ(1);
    }
    #endregion
    #region Methods
    internal override void Save(int index)
    {
        Save();
    }
    internal override void Save()
    {
        int key = 19;
        if (this.isSaved)
        {
            return;
        }
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new EmbeddedFileSpecificationEntry(LanvoDex.Actions.PdfNamedAction.b("", key)));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new EmbeddedFileSpecificationEntry(LanvoDex.Actions.PdfNamedAction.b("", key)));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Width));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Height));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(1));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new EmbeddedFileSpecificationEntry(LanvoDex.Actions.PdfNamedAction.b("", key)));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new EmbeddedFileSpecificationEntry(LanvoDex.Actions.PdfNamedAction.b("", key)));
        Stream.ᜁ(page.ᜀ(true));
        ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(Stream.ᜄ().Length));
        byte[] result = documentReader.ᜀ(true);
        if (result != null)
        {
            spr᭄ globals = new spr᭄(new System.IO.MemoryStream(result));
            ContentStreamWriter parameters = new ContentStreamWriter();
            parameters.ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfReferenceHolder(globals));
            ((ContentStreamWriter)Stream).ᜀ(LanvoDex.Actions.PdfNamedAction.b("", key), parameters);
        }
        ReleaseReader();
        isSaved = true;
        Stream.ᜀ(false);
    }

    private void ReleaseReader()
    {
        if (documentReader != null)
        {
            documentReader.ᜂ();
            documentReader = null;
        }
        if (page != null)
        {
            page = null;
        }
    }
    #endregion
}
