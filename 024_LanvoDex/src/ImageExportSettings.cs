using LanvoDex.General.Render.ViewLayer.IndependentLayer;

/// <summary>
/// Image render hint.
/// </summary>
class ImageExportSettings : LayerOptionsBase
{
    /// <summary>
    /// The image format.
    /// </summary>
    private ImageFormat imageFormat;

    /// <summary>
    /// The image encode quality.
    /// </summary>
    private byte imageQuality;

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageExportSettings"/> class.
	/// </summary>
	public ImageExportSettings()
	{
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageExportSettings"/> class.
	/// </summary>
	/// <param name="imageFormat">Image format.</param>
    public ImageExportSettings(ImageFormat imageFormat)
    {
        this.imageFormat = imageFormat;
    }

	/// <summary>
	/// Initializes a new instance of the <see cref="ImageExportSettings"/> class.
	/// </summary>
	/// <param name="imageFormat">Image format.</param>
	/// <param name="imageEncodeQuality">Image encode quality.</param>
	public ImageExportSettings(ImageFormat imageFormat, byte imageEncodeQuality)
        : this(imageFormat)
    {
        this.imageQuality = imageEncodeQuality;
    }

	/// <summary>
	/// Gets the image format.
	/// See Also <see cref="ImageFormat"/>.
	/// </summary>
	/// <value>The image format.</value>
    public ImageFormat GetImageFormat() {
        return imageFormat;
    }

	/// <summary>
	/// Gets the image encode quality.
	/// </summary>
	/// <value>The image encode quality.</value>
    public byte GetImageQuality() {
        return imageQuality;
    }
}
