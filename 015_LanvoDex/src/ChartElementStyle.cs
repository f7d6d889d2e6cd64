/// <summary>
/// Holds four style parts of a chart element. The transform layout and the label source are set by
/// callers and stay null until then. The GDI object pair and the text properties are created on
/// first read, so those getters never return null and keep returning the same instance afterwards.
/// </summary>
internal class ChartElementStyle
{
    private GdiObjectPair _renderingData;
    private ChartLayout _dataRenderingData;
    private SeriesNameSource _shapeRenderManager;
    private TextProperties _visualRenderingData;

    internal ChartLayout Transform
    {
        get
        {
            return _dataRenderingData;
        }
        set
        {
            _dataRenderingData = value;
        }
    }
    internal GdiObjectPair Format
    {
        get
        {
            if (_renderingData == null)
                _renderingData = new GdiObjectPair();
            return _renderingData;
        }
    }

    internal TextProperties Layout
    {
        get
        {
            if (_visualRenderingData == null)
                _visualRenderingData = new TextProperties();
            return _visualRenderingData;
        }
    }

    internal SeriesNameSource Label
    {
        get
        {
            return _shapeRenderManager;
        }
        set
        {
            _shapeRenderManager = value;
        }
    }
}
