/// <summary>
/// Stores x and y scale factors, where one value sets both. Each BuildMatrix read returns a new
/// Matrix scaled by the current factors, so later changes affect only later matrices.
/// </summary>
internal class ScaleTransform2 : TransformBase
{
	private float scaleX;

	private float scaleY;

	public ScaleTransform2(float scale)
		: this(scale, scale)
	{
	}

	public ScaleTransform2(float scaleX, float scaleY)
	{
		this.scaleX = scaleX;
		this.scaleY = scaleY;
	}

	internal override System.Drawing.Drawing2D.Matrix BuildMatrix
	{
		get
		{
			System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
			matrix.Scale(ScaleX, ScaleY);
			return matrix;
		}
	}

	public float ScaleX
	{
		get { return scaleX; }
		set { scaleX = value; }
	}

	public float ScaleY
	{
		get { return scaleY; }
		set { scaleY = value; }
	}
}
