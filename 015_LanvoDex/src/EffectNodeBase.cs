/// <summary>
/// Tree node carrying an effect, which is lazily a FillStyle2 when unset. The ChartModel lookup
/// returns that effect unless it is a DefaultResolver. In that case it asks the parent if the
/// parent is a ChartModel, and returns null otherwise.
/// </summary>
internal abstract class EffectNodeBase : TreeNode2, ChartModel
{
    private EffectBase effect;
    
    public EffectBase  GetEffect()
    {
        if (effect == null)
        {
            effect = new FillStyle2();
        }
        
        return effect;
    }
    
    public void  SetEffect(EffectBase  value)
    {
        effect = value;
    }

    EffectBase  ChartModel.__n5feceb66ffc86f38d952786c()
    {
        TreeNode2  parent = GetParent();
        
        if (!(GetEffect() is DefaultResolver))
        {
            return GetEffect();
        }

        if (parent is ChartModel && parent != null)
        {
            return ((ChartModel)parent).__n5feceb66ffc86f38d952786c();
        }

        return null;
    }
}
