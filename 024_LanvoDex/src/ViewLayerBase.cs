using LanvoDex.General.Render;
using LanvoDex.General.Render.ViewLayer;

internal abstract class ViewLayerBase : ILayer
{
	#region Fields

	private ILayer _next;
	private ILayer _previous;
	private readonly LayerType _type;
	private InvalidateHandler _layerChangedHandler;

	#endregion

	#region Constructors

	protected ViewLayerBase(LayerType type)
	{
		_next = null;
		_previous = null;
		_type = type;
	}

	#endregion

	#region Properties

	public ILayer GetNextLayer()
	{
		return _next;
	}

	public ILayer GetPreviousLayer()
	{
		return _previous;
	}

	protected LayerType GetLayerType()
	{
		return _type;
	}

	public bool HasNext()
	{
		return _next != null;
	}

	public bool HasPrevious()
	{
		return _previous != null;
	}

	#endregion

	#region Methods

	/// <summary>
	/// Performs the application-defined tasks associated with
	/// freeing, releasing, or resetting unmanaged resources.
	/// </summary>
	public abstract void Dispose();

	/// <summary>
	/// Creates a new object that is a copy of the current instance.
	/// </summary>
	/// <returns>A new object that is a copy of this instance.</returns>
	public abstract object Clone();

	/// <summary>
	/// Adds a new layer after the current layer.
	/// </summary>
	/// <returns>
	/// A new layer that is a copy of the current layer.
	/// </returns>
	public ILayer InsertNext()
	{
		_next = (ViewLayerBase) this.Clone();
		((ViewLayerBase)_next)._previous = this;
		return GetNextLayer();
	}

	/// <summary>
	/// Gets the layer before the current layer.
	/// </summary>
	public ILayer FindPrevious()
	{
		return GetPreviousLayer();
	}

	public void AddLayerChanged(InvalidateHandler value)
	{
		_layerChangedHandler += value;
	}

	public void RemoveLayerChanged(InvalidateHandler value)
	{
		_layerChangedHandler -= value;
	}

	#endregion
}
