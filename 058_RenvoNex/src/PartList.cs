/*
 * Keeps parts in an ArrayList and adds typed indexing, linear lookup by Id or Name, and a count of
 * valid parts.
 */
using System.Collections;

internal class PartList : ArrayList {
    public PartList() {
    }

    /// <summary>
    /// Hides the object indexer; an element that is not a Part reads back as null rather than
    /// throwing.
    /// </summary>
    public new Part this[int index] {
        get {
            return base[index] as Part;
        }
        set {
            base[index] = value;
        }
    }

    /// <summary>
    /// Scans from index 0 and returns the first match, or null when none matches.
    /// </summary>
    public Part FindById(int id) {
        for (int i = 0; i < this.Count; i++) {
            if (this[i].Id == id) {
                return this[i];
            }
        }
        return null;
    }

    public Part FindByName(string name) {
        for (int i = 0; i < this.Count; i++) {
            if (this[i].Name == name) {
                return this[i];
            }
        }
        return null;
    }

    public bool AllValid {
        get {
            for (int i = 0; i < this.Count; i++) {
                if (this[i].IsValid()) {
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Calls IsValid on every element and counts the true results.
    /// </summary>
    public int ValidCount {
        get {
            int count = 0;
            for (int i = 0; i < this.Count; i++) {
                if (this[i].IsValid()) {
                    count++;
                }
            }
            return count;
        }
    }
}
