using System.Linq;

/// <summary>
/// Represents a document whose elements are built once from transformed copies of the referenced components' elements.
/// </summary>
internal class SnapshotEnumerable : Document3
{
    #region Instance field declarations


    private ItemList _items;
    private bool _initialized;
    private readonly object _syncRoot = new object();


    #endregion

    #region Constructors and Destructor


    /// <summary>
    /// Initializes a new instance of the <c>SnapshotEnumerable</c> class.
    /// </summary>
    public SnapshotEnumerable()
    {
        _items = new ItemList();
    }


    #endregion

    #region Instance properties


    /// <summary>
    /// Gets the component references.
    /// </summary>
    /// <returns>A collection of the component references.</returns>
    public ItemList Items
    {
        get { return _items; }
    }

    /// <summary>
    /// Gets the elements, built on first access.
    /// </summary>
    /// <returns>A collection of the transformed element copies.</returns>
    public override ItemCollection2 Elements
    {
        get
        {
            if (!_initialized)
            {
                lock (_syncRoot)
                {
                    if (!_initialized)
                    {
                        var elements = new ItemCollection2();

                        foreach (ComponentReference reference in Items)
                        {
                            var transform = reference.Transform;

                            foreach (IMatrixCloneable element in reference.Component.Elements.Items)
                            {
                                var copy = (IMatrixCloneable)element.Clone();
                                copy.ApplyTransform(transform);
                                elements.Items.Add(copy);
                            }
                        }

                        cachedElements = elements;
                        _initialized = true;
                    }
                }
            }

            return cachedElements;
        }
    }


    #endregion
}
