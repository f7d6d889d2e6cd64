/*
 * Turns a list of effect processors into visitors for a host: duplicates are removed first, and
 * each visitor is created with the context's filter.
 */
using System.Collections;

internal class ElementCollector
{
    internal static void CollectElements(EffectHost host, ArrayList items, Context context)
    {
        ICollection unique = ItemDeduplicator.Deduplicate(items);
        // When no items remain, the host's effects are left unchanged.
        if (unique.Count == 0)
        {
            return;
        }

        ArrayList visitors = new ArrayList(unique.Count);
        foreach (EffectProcessorBase processor in unique)
        {
            EffectVisitor visitor = processor.CreateVisitor(context.GetFilter());
            visitors.Add(visitor);
        }

        host.SetEffects((ICollection)visitors.ToArray());
    }
}
