/// <summary>
/// Mutable value holding an image's pixel width, height and a one-byte depth; it changes only
/// through the Set methods, since the properties are read-only.
/// </summary>
internal struct ImageSize
{
	private int width;

	private int height;

	private byte depth;

	public int Width
	{
		get
		{
			return width;
		}
	}

	public void SetWidth(int value)
	{
		width = value;
	}

	public int Height
	{
		get
		{
			return height;
		}
	}

	public void SetHeight(int value)
	{
		height = value;
	}

	public byte Depth
	{
		get
		{
			return depth;
		}
	}

	public void SetDepth(byte value)
	{
		depth = value;
	}
}
