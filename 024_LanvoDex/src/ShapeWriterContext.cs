internal partial class ShapeWriterContext
{
    /// <summary>
    /// The constructor sets nothing, so Owner and Codec stay null until assigned and Level starts
    /// at zero.
    /// </summary>
    public ShapeWriterContext()
    {
    }

    private PdfDocumentWriter2 owner;
    private int level = 0;

    public PdfDocumentWriter2 Owner
    {
        get
        {
            return owner;
        }
        set
        {
            this.owner = value;
        }
    }

    public PdfShapeWriter Codec
    {
        get
        {
            return codec;
        }
        set
        {
            this.codec = value;
        }
    }

    public int Level
    {
        get
        {
            return level;
        }
        // Any integer is accepted here; nothing in this class checks its range or stops it going
        // negative.
        set
        {
            this.level = value;
        }
    }
}
