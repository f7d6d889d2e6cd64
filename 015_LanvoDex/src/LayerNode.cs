using LanvoDex.General.Render.ViewLayer;

/// <summary>
/// Base class of a layer that keeps a link to its copy and to the layer
/// it was copied from.
/// </summary>
internal abstract class LayerNode : ILayer
{

    private ILayer next;
    private ILayer previous;

    /// <summary>
    /// The display-type of the layer.
    /// </summary>
    private readonly LayerType kind;

    /// <summary>
    /// Raised whenever the content of the layer is changed.
    /// </summary>
    public event ChangeHandler Changed;

    public abstract object Clone();

    public abstract void Dispose();

    #region constructor

    /// <summary>
    /// Constructor of the LayerNode class.
    /// </summary>
    /// <param name="brushType"></param>
    protected LayerNode(LayerType brushType)
    {
        next = null;
        previous = null;

        kind = brushType;
    }

    #endregion

    #region assess method

    /// <summary>
    /// Returns the copy made from this layer.
    /// </summary>
    public ILayer Next
    {
        get
        {
            return next;
        }
    }

    /// <summary>
    /// Returns the layer this one was copied from.
    /// </summary>
    public ILayer Previous
    {
        get
        {
            return previous;
        }
    }

    /// <summary>
    /// Returns the display-type of the layer.
    /// </summary>
    protected LayerType Kind
    {
        get
        {
            return kind;
        }
    }

    /// <summary>
    /// Returns true, if a copy was made from this layer.
    /// </summary>
    public bool HasNext
    {
        get
        {
            return !(next == null);
        }
    }

    /// <summary>
    /// Returns true, if this layer was copied from another one.
    /// </summary>
    public bool HasPrevious
    {
        get
        {
            return !(previous == null);
        }
    }

    /// <summary>
    /// Creates a copy for this layer and links the copy back to this one.
    /// </summary>
    public ILayer CloneLinked()
    {
        next = (LayerNode)this.Clone();

        ((LayerNode)next).previous = this;

        return Next;
    }

    /// <summary>
    /// Returns the layer this one was copied from.
    /// </summary>
    public ILayer GetPrevious()
    {
        return Previous;
    }

    #endregion

}
