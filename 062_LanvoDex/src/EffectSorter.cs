/*
 * Orders image effects by their Order key for application, after dropping some effects and
 * collapsing duplicates.
 */
using System.Collections;

internal class EffectSorter
{
    internal static ICollection SortedValues(ArrayList effects)
    {
        if (effects == null || effects.Count == 0)
        {
            return new ArrayList(0);
        }

        SortedList sorted = new SortedList();
        foreach (ImageEffect effect in effects)
        {
            // Effects whose order is zero are left out entirely.
            if ((int)effect.Order() == 0)
            {
                continue;
            }
            // On a repeated order the first effect kept stays, unless the newcomer is a
            // DuotoneEffect, which replaces it. For example, orders 2(A), 1(B), 2(duotone C) yield
            // B then C.
            if (sorted.ContainsKey(effect.Order()))
            {
                if (IsNotDuotone(effect))
                {
                    continue;
                }
                sorted.Remove(effect.Order());
            }
            sorted.Add(effect.Order(), effect);
        }
        return sorted.Values;
    }

    private static bool IsNotDuotone(ImageEffect effect)
    {
        return !(effect is DuotoneEffect);
    }
}
