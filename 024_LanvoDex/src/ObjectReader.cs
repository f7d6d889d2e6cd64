/// <summary>
/// Reads a brush reference from a record. Header flag bit 0 chooses between an inline color and an
/// index into the object store, and Resolve turns the last Read into a brush.
/// </summary>
internal class ObjectReader
{
	private readonly ObjectStore _objects;

	private readonly Record32Reader _reader;

	private readonly RecordHeader _header;

	private readonly RecordContext _context;

	private int _objectIndex;

	private ColorValue2 _color;

	private bool _isColor;

	public ObjectReader(RecordContext context)
	{
		_context = context;
		_header = _context.GetHeader();
		_reader = _context.GetReader();
		_objects = _context.GetObjectStore();
	}

	public BrushBase2 Resolve()
	{
		if (_isColor)
		{
			return new ColorSpaceInfo(_color);
		}
		// Before any Read, this returns the store object at index 0.
		return (BrushBase2)_objects.GetObject(_objectIndex);
	}

	public void Read()
	{
		_isColor = _header.GetFlags().IsSet(0);
		if (_isColor)
		{
			_color = _reader.ReadColor();
			return;
		}
		_objectIndex = _reader.ReadInt32();
	}
}
