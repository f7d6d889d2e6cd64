/// <summary>
/// Holds a caller-supplied payload byte array together with a RectGrid built from the given width
/// and height, exposing both.
/// </summary>
internal class SectionBlock
{
	internal const int BlockSize = 512;

	private RectGrid grid;

	private byte[] payload;

	internal SectionBlock(int width, int height, byte[] payload)
	{
		grid = new RectGrid(width, height);
		this.payload = payload;
	}

	internal RectGrid Grid
	{
		get
		{
			return grid;
		}
	}

	internal byte[] Payload
	{
		get
		{
			return payload;
		}
	}
}
