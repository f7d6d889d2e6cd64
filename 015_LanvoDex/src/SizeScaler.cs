/// <summary>
/// Holds a source size and a target size and scales a SizeF with them, multiplying width by
/// TargetHeight/TargetWidth and height by SourceHeight/SourceWidth.
/// </summary>
internal class SizeScaler
{
	private readonly int targetWidth;
	private readonly int targetHeight;
	private readonly int sourceWidth;
	private readonly int sourceHeight;

	public SizeScaler(int sourceWidth, int sourceHeight, int targetWidth, int targetHeight)
	{
		this.sourceWidth = sourceWidth;
		this.sourceHeight = sourceHeight;
		this.targetWidth = targetWidth;
		this.targetHeight = targetHeight;
	}

	public int SourceWidth
	{
		get { return sourceWidth; }
	}

	public int SourceHeight
	{
		get { return sourceHeight; }
	}

	public int TargetWidth
	{
		get { return targetWidth; }
	}

	public int TargetHeight
	{
		get { return targetHeight; }
	}

	public System.Drawing.SizeF ScaleSize(System.Drawing.SizeF size)
	{
		// Both divisors are checked first, so a zero width throws instead of giving a float
		// infinity.
		if (SourceWidth == 0 || TargetWidth == 0)
			throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.b("", 17));

		// The multiply happens before the divide, in float. For example, width 10 with
		// TargetHeight 200 and TargetWidth 100 gives 20.
		return new System.Drawing.SizeF(size.Width * TargetHeight / TargetWidth, size.Height * SourceHeight / SourceWidth);
	}
}
