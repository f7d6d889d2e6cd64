using Spire;
using LanvoDex;

/// <summary>
/// Wraps an array of PDF objects.
/// </summary>
internal class PageSourceAdapter : IPdfWrapper
{
    private ObjectResolver2 m_pathGeometry;
    private PdfArray m_path;

    public bool IsAvailable
    {
        get { return true; }
    }

    /// <summary>
    /// Initializes a new instance of the PageSourceAdapter class.
    /// </summary>
    internal PageSourceAdapter(ObjectResolver2 context)
    {
        m_pathGeometry = context;
        m_path = new PdfArray();
    }


    /// <summary>
    /// Initializes a new instance of the PageSourceAdapter class.
    /// </summary>
    internal PageSourceAdapter(PdfArray path, ObjectResolver2 context)
    {
        m_pathGeometry = context;
        m_path = path;
        Initialize();
    }
    private void PerformNullAction(object sender, ChangeArgs2 e)
    {
        NotifyChanged();
    }
    PdfObject2 IPdfWrapper.Element
    {
        get
        {
            NotifyChanged();
            return m_path;
        }
    }
    protected virtual void NotifyChanged()
    {
    }
    protected virtual void Initialize()
    {
    }
}
