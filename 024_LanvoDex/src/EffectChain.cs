/*
 * Chains color transforms: a color passes through each added effect in insertion order, and null
 * effects are skipped when added.
 */
using System.Collections;

internal class EffectChain : ChartAxis2
{
    private readonly ArrayList effects = new ArrayList();

    public ArgbColor __n5feceb66ffc86f38d952786c(ArgbColor color)
    {
        ArgbColor result = color;
        foreach (ChartAxis2 effect in this.effects)
        {
            result = effect.__n5feceb66ffc86f38d952786c(result);
        }

        return result;
    }

    /// <summary>
    /// This is a shallow copy, so the clone shares the same effects list, and adding to one adds to
    /// both.
    /// </summary>
    public ChartAxis2 Clone()
    {
        return (ChartAxis2)this.MemberwiseClone();
    }

    public void __n5feceb66ffc86f38d952786c(ChartAxis2 effect)
    {
        if (effect != null)
        {
            this.effects.Add(effect);
        }
    }
}
