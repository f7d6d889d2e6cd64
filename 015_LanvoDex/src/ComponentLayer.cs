using System;
using System.Collections;
using LanvoDex.General.Render.ViewLayer;

/// <summary>
/// Layer that maps component types to components.
/// </summary>
internal class ComponentLayer : LayerBase
{
    private LayerType layerType;

    /// <summary>Type of this layer</summary>
    public LayerType GetLayerType()
    {
        return layerType;
    }

    private Hashtable drawingObjectMaps;

    /// <summary> Creates a layer of the given type </summary>
    /// <param name="layerType">Type of the layer</param>
    public ComponentLayer(LayerType layerType)
    {
        this.layerType = layerType;
        this.drawingObjectMaps = new Hashtable();
    }

    /// <summary>Adds a component, keyed by its type</summary>
    /// <param name="drawingObjMap"></param>
    public void AddComponent(IPoint2D drawingObjMap)
    {
        drawingObjectMaps[drawingObjMap.GetType()] = drawingObjMap;
    }

    /// <summary> Checks whether a component of the given type exists </summary>
    /// <param name="drawingObjmaptype">Type of the component</param>
    /// <returns>True if a component of this type was added</returns>
    public bool Contains(Type drawingObjmaptype)
    {
        return drawingObjectMaps.ContainsKey(drawingObjmaptype);
    }

    /// <summary> Gets the component of the given type </summary>
    /// <param name="drawingObjmaptype">Type of the component</param>
    /// <returns>The component, or null</returns>
    public IPoint2D GetComponent(Type drawingObjmaptype)
    {
        return (IPoint2D)drawingObjectMaps[drawingObjmaptype];
    }
}
