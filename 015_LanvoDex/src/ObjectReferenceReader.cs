/// <summary>
///     Reads a brush given either inline as a color or as a reference to a stored object.
/// </summary>
internal class ObjectReferenceReader
{
    #region Fields

    private readonly ItemTable2 _items;

    private readonly MetafileReader _reader;

    private readonly EmfPlusRecordReader _recordReader;

    private readonly MetafileContext _context;

    private int _objectId;

    private ArgbColor _color;

    private bool _isColor;

    #endregion

    #region Constructors and Destructors

    /// <summary>
    ///     Initializes a new instance of the <see cref="ObjectReferenceReader" /> class.
    /// </summary>
    /// <param name="context">The metafile context.</param>
    public ObjectReferenceReader(MetafileContext context)
    {
        this._context = context;
        this._recordReader = this._context.Parser();
        this._reader = this._context.Reader();
        this._items = this._context.RecordHandler();
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Returns the brush that was read.
    /// </summary>
    /// <returns>A solid brush for an inline color, otherwise the referenced brush.</returns>
    public PsBrush Resolve()
    {
        if (this._isColor)
        {
            return new SolidPaintBrush(this._color);
        }
        return (PsBrush) this._items.GetItem(this._objectId);
    }

    /// <summary>
    ///     Reads either an inline color or an object id from the reader's current position.
    /// </summary>
    public void Read()
    {
        this._isColor = this._recordReader.Payload.GetFlag(0);
        if (this._isColor)
        {
            this._color = this._reader.ReadArgbColor();
            return;
        }
        this._objectId = this._reader.ReadInt32();
    }

    #endregion
}
