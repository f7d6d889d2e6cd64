using LanvoDex.General.Render.Decode.Jpeg;

/// <summary>
/// This class contains all relevant information about the image.
/// </summary>
internal class JpegImageInfo
{
    #region protected members
	/// <summary>
	/// the colorspace of the image
	/// </summary>
    private Colorspace colorSpace;
	/// <summary>
	/// true, if the image has an Adobe marker
	/// </summary>
	private bool hasAdobeMarker;
	/// <summary>
	/// the image width
	/// </summary>
	private int width;
	/// <summary>
	/// the image height
	/// </summary>
	private int height;
	/// <summary>
	/// the sample precision
	/// </summary>
	private int precision;
	/// <summary>
	/// the number of components
	/// </summary>
	private int componentCount;
	/// <summary>
	/// the restart interval
	/// </summary>
	private int restartInterval;
	/// <summary>
	/// the quantization tables
	/// </summary>
	private byte[][] quantizationTables;
	/// <summary>
	/// the densitiy unit
	/// </summary>
	private LanvoDex.General.Render.Decode.Jpeg.Classic.DensityUnit densityUnit;
	/// <summary>
	/// the horizontal resolution
	/// </summary>
	private int densityX;
	/// <summary>
	/// the vertical resolution
	/// </summary>
	private int densityY;
	#endregion

        #region public properties
	public Colorspace ColorSpace
	{
	    get { return colorSpace; }

	    internal set { this.colorSpace = value; }
	}

	public bool HasAdobeMarker
	{
	    get { return hasAdobeMarker; }

	    internal set { this.hasAdobeMarker = value; }
	}

	public int Width
	{
	    get { return width; }

	    internal set { this.width = value; }
	}

	public int Height
	{
	    get { return height; }

	    internal set { this.height = value; }
	}

	public int Precision
	{
	    get { return precision; }

	    internal set { this.precision = value; }
	}

	public int ComponentCount
	{
	    get { return componentCount; }

	    internal set { this.componentCount = value; }
	}

	public int RestartInterval
	{
	    get { return restartInterval; }

	    internal set { this.restartInterval = value; }
	}

	public byte[][] QuantizationTables
	{
	    get { return quantizationTables; }

	    internal set { this.quantizationTables = value; }
	}

	public LanvoDex.General.Render.Decode.Jpeg.Classic.DensityUnit DensityUnit
	{
	    get { return densityUnit; }

	    internal set { this.densityUnit = value; }
	}

	public int DensityX
	{
	    get { return densityX; }

	    internal set { this.densityX = value; }
	}

	public int DensityY
	{
	    get { return densityY; }

	    internal set { this.densityY = value; }
	}
    #endregion

}
