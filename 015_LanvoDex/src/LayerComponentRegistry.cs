/*
 * Holds one drawer per concrete runtime type for a layer, keyed by GetType(), so lookups need that
 * exact type rather than a base or interface.
 */
using LanvoDex.General.Render.ViewLayer;
using System.Collections;
using System;

internal class LayerComponentRegistry : LayerBase
{
    private LayerType m_layerType;
    Hashtable m_drawers;

    public LayerComponentRegistry(LayerType type)
    {
        m_layerType = type;
        m_drawers = new Hashtable();
    }

    public LayerType LayerType
    {
        get
        {
            return m_layerType;
        }
    }

    public void RegisterComponent(IPoint drawer)
    {
        // A later drawer of the same type replaces the earlier one.
        m_drawers[drawer.GetType()] = drawer;            
    }

    public bool ContainsDrawerType(Type type)
    {
        return m_drawers.ContainsKey(type);
    }

    public IPoint GetComponent(Type type)
    {
        // Returns null for an unregistered type.
        return (IPoint)m_drawers[type];
    }

}
