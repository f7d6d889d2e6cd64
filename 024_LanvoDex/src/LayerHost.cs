/*
 * Stores a layer type and one component per runtime type in a Hashtable; the explicit ILayer
 * members forward to the public methods.
 */
using System;
using System.Collections;

internal class LayerHost : ILayer
{
	private LanvoDex.General.Render.ViewLayer.LayerType layerType;
	private Hashtable components;

	public LanvoDex.General.Render.ViewLayer.LayerType LayerType()
	{
		return layerType;
	}

	LanvoDex.General.Render.ViewLayer.LayerType ILayer.GetLayerType()
	{
		return LayerType();
	}

	public void AddComponent(LayerComponent component)
	{
		// Adding a second component of the same runtime type replaces the first.
		components[component.GetType()] = component;
	}

	public bool HasComponent(Type componentType)
	{
		return components.ContainsKey(componentType);
	}

	bool ILayer.HasComponent(Type componentType)
	{
		return HasComponent(componentType);
	}

	public LayerComponent GetComponent(Type componentType)
	{
		// Lookup matches the exact runtime type, not base types; a type never added yields null.
		return (LayerComponent)components[componentType];
	}

	LayerComponent ILayer.GetComponent(Type componentType)
	{
		return GetComponent(componentType);
	}

	public LayerHost(LanvoDex.General.Render.ViewLayer.LayerType layerType)
	{
		this.layerType = layerType;
		components = new Hashtable();
	}
}
