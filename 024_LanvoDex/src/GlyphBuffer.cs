/// <summary>
/// Holds a byte array, an integer offset that starts at 4 and a loaded flag, each behind a plain
/// get/set property.
/// </summary>
internal class GlyphBuffer
{
	public byte[] Data
	{
		get
		{
			return this.data_;
		}
		set
		{
			this.data_ = value;
		}
	}

	public int Offset
	{
		get
		{
			return this.offset_;
		}
		set
		{
			this.offset_ = value;
		}
	}

	public bool IsLoaded
	{
		get
		{
			return this.isLoaded_;
		}
		set
		{
			this.isLoaded_ = value;
		}
	}

	private byte[] data_;

	private int offset_ = 4;

	private bool isLoaded_;
}
