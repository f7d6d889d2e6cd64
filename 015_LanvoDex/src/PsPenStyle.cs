/// <summary>
/// Holds the style and the width of a pen.
/// </summary>
internal class PsPenStyle
{
	#region FIELDS

	private float width;
	private Color2 style = Color2.Empty2;

	#endregion

	#region CTOR

	/// <summary>
	/// Initializes a new instance of the <see cref="PsPenStyle"/> class.
	/// </summary>
	public PsPenStyle()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="PsPenStyle"/> class.
	/// </summary>
	/// <param name="style">Style.</param>
	/// <param name="width">Width.</param>
	public PsPenStyle(Color2 style, float width)
	{
		this.style = style;
		this.Width = width;
	}

	#endregion


	#region PUBLIC PROPERTIES

	/// <summary>
	/// Gets or sets the style.
	/// </summary>
	/// <value>The style.</value>
	public Color2 Style
	{
		get
		{
			return style;
		}
		set
		{
			style = value;
		}
	}

	/// <summary>
	/// Gets or sets the width.
	/// </summary>
	/// <value>The width.</value>
	public float Width
	{
		get { return width; }
		set { width = value; }
	}

    #endregion
}
