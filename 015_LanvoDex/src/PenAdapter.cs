/// <summary>
/// Wraps a Canvas3 colour as a pen. The colour is kept for Color() and is also converted through
/// GraphicsConverter.ToRgbColor at alpha 1.0 (255) into a PenSettings, where a non-ColorRgb colour
/// becomes ArgbColor(0, 0, 0). Width reads and writes that PenSettings. Pen(object) replaces it,
/// needs a PenSettings, and leaves the stored colour unchanged.
/// </summary>
internal class PenAdapter : PenBase
{
	private readonly Canvas3 color;
    private PenSettings pen;

    #region Constructor
    public PenAdapter(Canvas3 color)
    {
        this.color = color;
        this.pen = new PenSettings(GraphicsConverter.ToRgbColor(color, 1.0));
    }

    public PenAdapter(Canvas3 color, float width)
    {
        this.color = color;
        this.pen = new PenSettings(GraphicsConverter.ToRgbColor(color, 1.0), width);
    }
    #endregion

    #region Internal Properties
    [System.Runtime.CompilerServices.SpecialName]
	public object Pen()
	{
		return this.pen;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public void Pen(object value)
	{
		this.pen = (PenSettings)value;
	}

	[System.Runtime.CompilerServices.SpecialName]
	public Canvas3 Color()
	{
		return this.color;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public float Width()
	{
		return this.pen.Width;
	}
	[System.Runtime.CompilerServices.SpecialName]
	public void Width(float value)
	{
		this.pen.Width = value;
	}
    #endregion
}
