/*
 * Reduces effect records to one per nonzero Order() value and returns them in ascending order of
 * that value.
 */
using System.Collections;

internal class ItemDeduplicator {
    static internal ICollection Deduplicate(ArrayList records) {
        if(records == null || records.Count == 0) {
            return new ArrayList(0);
        }
        var dict = new SortedList();
        foreach (IEffectSource rec in records) {
            if (rec.Order() == 0) {
                continue;
            }
            if (!dict.ContainsKey(rec.Order())) {
                dict.Add(rec.Order(), rec);
            } else if (!IsNegligible(rec)) {
                dict[rec.Order()] = rec;
            }
        }
        return dict.Values;
    }

    static bool IsNegligible(IEffectSource rec) {
        return !(rec is EffectfulShape);
    }
}
