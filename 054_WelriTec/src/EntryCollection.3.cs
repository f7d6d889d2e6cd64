/// <summary>
/// Keeps sprᩪ entries in a list, sorts them in place by CompareTo with a pairwise exchange sort,
/// and privately looks up an entry that shares a given entry's ᜄ().dqe() object.
/// </summary>
internal class EntryCollection : System.Collections.Generic.List<sprᩪ> {
    private sprᩪ FindMatching(sprᩪ item) {
        if (item != null && Count > 0) {
            using (System.Collections.Generic.List<sprᩪ>.Enumerator enumerator = GetEnumerator()) {
                while (enumerator.MoveNext()) {

                    sprᩪ current = enumerator.Current;
                    // A null item or an empty list gives null; entries with a null ᜄ() are
                    // skipped, and a match is by reference only.
                    if (current.ᜄ() != null && item.ᜄ() != null && object.ReferenceEquals(current.ᜄ().dqe(), item.ᜄ().dqe())) {
                        return current;
                    }
                }
            }
        }

        return null;
    }

    public void SortAscending() {
        for (int i = Count - 1; i >= 0; i--) {
            for (int j = i - 1; j >= 0; j--) {
                sprᩪ first = base[i];
                sprᩪ second = base[j];
                // Each outer pass leaves base[i] holding the largest of base[0..i], so 3,1,2
                // becomes 1,2,3.
                if (first.CompareTo(second) < 0) {
                    Swap(ref first, ref second);
                    base[i] = first;
                    base[j] = second;
                }
            }
        }
    }

    public void Swap(ref sprᩪ first, ref sprᩪ second) {
        sprᩪ temp = first;
        first = second;
        second = temp;
    }
}
