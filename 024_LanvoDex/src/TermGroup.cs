/// <summary>
/// Collects terms in insertion order, tagging each with its position. The group renders as the
/// plain concatenation of its entries and reports itself as a Custom source type.
/// </summary>
internal class TermGroup : Term, System.Collections.Generic.IEnumerable<Term> {
    public void AddTerm(Term term) {
        // The index is the count before adding, so the first term gets 0 and the second gets 1.
        amxr.Add(new IndexedTerm(term, amxr.Count));
    }

    public int TermCount() {
        return amxr.Count;
    }

    public override string ToString() {
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        // Entries are joined with no separator, so "a" and "b" render as "ab".
        foreach (Term term in amxr) {
            builder.Append(term.ToString());
        }
        return builder.ToString();
    }

    public override Term.SourceType GetSourceType() {
        return Term.SourceType.Custom;
    }

    public System.Collections.Generic.IEnumerator<Term> GetEnumerator() {
        // Enumerates amxr directly, so callers see the entries exactly as AddTerm stored them.
        return amxr.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
        return GetEnumerator();
    }
}
