/// <summary>
/// Provides shared access to the font registry, the color cache and the factories.
/// </summary>
internal class ServiceHub
{
    #region Static fields


    private static ServiceHub _instance;


    #endregion

    #region Instance field declarations


    private FontRegistryType _fontRegistry;
    private ColorCacheType _colorCache;
    private PenFactoryType _penFactory;
    private BrushFactoryType _brushFactory;
    private ImageCodecType _imageCodec;


    #endregion

    #region Static constructor


    static ServiceHub()
    {
        _instance = new ServiceHub();
    }


    #endregion

    #region Static properties


    /// <summary>
    /// Gets the shared instance.
    /// </summary>
    /// <returns>An instance of the hub.</returns>
    public static ServiceHub Instance
    {
        get { return _instance; }
    }


    #endregion

    #region Instance properties


    /// <summary>
    /// Gets the font registry.
    /// </summary>
    public FontRegistryType FontRegistry
    {
        get
        {
            if (_fontRegistry == null)
            {
                _fontRegistry = new FontRegistryType();
            }

            return _fontRegistry;
        }
    }

    /// <summary>
    /// Gets the color cache.
    /// </summary>
    public ColorCacheType ColorCache
    {
        get
        {
            if (_colorCache == null)
            {
                _colorCache = new ColorCacheType();
            }

            return _colorCache;
        }
    }

    /// <summary>
    /// Gets the pen factory.
    /// </summary>
    public PenFactoryType PenFactory
    {
        get
        {
            if (_penFactory == null)
            {
                _penFactory = new PenFactoryType();
            }

            return _penFactory;
        }
    }

    /// <summary>
    /// Gets the brush factory.
    /// </summary>
    public BrushFactoryType BrushFactory
    {
        get
        {
            if (_brushFactory == null)
            {
                _brushFactory = new BrushFactoryType();
            }

            return _brushFactory;
        }
    }

    /// <summary>
    /// Gets the image codec.
    /// </summary>
    public ImageCodecType ImageCodec
    {
        get
        {
            if (_imageCodec == null)
            {
                _imageCodec = new ImageCodecType();
            }

            return _imageCodec;
        }
    }


    #endregion
}
