/*
 * Reduces a list of effects to at most one effect per kind, ordered by kind.
 */
using System.Collections;

internal class ChartSeriesUtil {
    internal static ICollection CollectUnique(ArrayList effects) {
        SortedList unique = null;
        IEffectSink effect;
        if (effects == null) {
            return new ArrayList(0);
        }
        if (effects.Count == 0) {
            return new ArrayList(0);
        }
        unique = new SortedList();
        System.Collections.IEnumerator enumerator = effects.GetEnumerator();
        try {
            while (enumerator.MoveNext()) {
                effect = (IEffectSink)enumerator.Current;
                // Kind 0 is dropped. For a repeated kind the first effect stays, unless a later
                // one is a DuotoneEffectPainter, which replaces it; kinds 2, 1 and a duotone 2
                // give kind 1's effect, then the duotone.
                if ((int)effect.GetEffectKind() == 0) {
                    continue;
                }
                if (unique.ContainsKey(effect.GetEffectKind())) {
                    if (IsNotDuotone(effect)) {
                        continue;
                    }
                    unique.Remove(effect.GetEffectKind());
                }
                unique.Add(effect.GetEffectKind(), effect);
            }
        } finally {
            if (enumerator is System.IDisposable)
                (enumerator as System.IDisposable).Dispose();
        }
        // The values come back sorted by kind key, not in input order.
        return unique.Values;
    }

    private static bool IsNotDuotone(IEffectSink effect) {
        bool isDuotone = effect is DuotoneEffectPainter;
        return !isDuotone;
    }
}
