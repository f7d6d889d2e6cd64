/*
 * Tests a value or a spreadsheet cell against a list of ArrayItem filter entries, each read as a
 * kind from imf() and a criteria object from img(). ContainsMatch and ContainsCriteria walk the
 * entries and pass each one to the matching private Matches overload. The readOnly flag decides
 * how results combine: when it is set every entry must match, otherwise one match is enough.
 * Comparison kinds go to ValueComparer.argi, while the iml and imn kinds build a case-insensitive
 * regular expression from the criteria text.
 */
using System;
using System.Collections;
using System.Text.RegularExpressions;
using MellaRio.Core.Spreadsheet.Collections;

#pragma warning disable 0108, 0162, 0219, 0693, 1591

internal class FilterCollection2 : System.Collections.CollectionBase {
    
    /// <summary>
    /// Chooses how entry results combine: true means all entries must match, false means any single
    /// entry suffices; CopyFrom carries it over from the source.
    /// </summary>
    private bool readOnly;

    /// <summary>
    /// Appends a copy of each source entry, each a new ArrayItem filled through imf(item), and
    /// takes the source's readOnly flag; existing entries are not cleared, so copying into a
    /// non-empty collection leaves both sets in place.
    /// </summary>
    internal void CopyFrom(FilterCollection2 source) {
        readOnly = source.readOnly;
        
        for (int i = 0; i < source.Count; i++) {
            ArrayItem item = source[i];
            ArrayItem x = new ArrayItem();
            x.imf(item);
            this.InnerList.Add(x);
        }
    }

    public bool GetReadOnly() {
        return readOnly;
    }

    public void SetReadOnly(bool value) {
        readOnly = value;
    }

    internal void Add(ArrayItem item) {
        this.InnerList.Add(item);
    }

    /// <summary>
    /// Get-only indexer; an index outside 0 to Count-1 throws ArgumentOutOfRangeException from the
    /// inner ArrayList.
    /// </summary>
    public ArrayItem this[int index] {
        get { return (ArrayItem) this.InnerList[index]; }
    }

    /// <summary>
    /// With readOnly set, the first failing entry returns false and passing every entry returns
    /// true; with it clear, the first passing entry returns true and a full loop without one
    /// returns false. An empty collection therefore returns the readOnly value itself, for example
    /// true when set. The option flag is passed unchanged to each comparison.
    /// </summary>
    internal bool ContainsMatch(object value, bool option) {
        for (int i = 0; i < this.Count; i++) {
            ArrayItem item = this[i];
            if (!this.Matches(value, item.imf(), item.img(), option)) {
                if (GetReadOnly()) return false;
                continue;
            }
            if (!GetReadOnly()) return true;
        }
        return GetReadOnly();
    }

    /// <summary>
    /// A null value is judged only by presence: iml matches when criteria is also null, imn when
    /// criteria is non-null, and every other kind fails.
    /// </summary>
    private bool Matches(object value, ValueKind2 kind, object criteria, bool option) {
        object obj;
        
        if (value == null) {
            switch (kind) {
                case ValueKind2.iml:
                    return (criteria == null);
                case ValueKind2.imn:
                    return (criteria != null);
            }
            return false;
        }
        string pattern;
        switch (kind) {
	        case ValueKind2.imj:
                // A comparison counts as a match only when argi returns a boxed true; null or any
                // non-bool result is a miss.
                obj = ValueComparer.argi(value, criteria, RecordTableEnumerator.b("v", 11), option);
		        return (obj is bool && (bool) obj);
	        case ValueKind2.imk:
                obj = ValueComparer.argi(value, criteria, RecordTableEnumerator.b("v", 11), option);
		        return (obj is bool && (bool) obj);
	        case ValueKind2.iml:
                // A null criteria never matches iml but always matches imn, as the two kinds are
                // opposites.
                if (criteria == null) return false;
                // Both pattern and tested text are lowercased, so matching ignores case; the two
                // replacements run in order, so the second sees the output of the first, and the
                // remaining criteria text is regex source that must form a valid pattern or the
                // Regex constructor throws ArgumentException.
                pattern = criteria.ToString().ToLower();
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaNoSnUmSp", 4), RecordTableEnumerator.b("nqNmSq", 4));
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaOoTn", 4), RecordTableEnumerator.b("nqOoTpPzSq", 4));
                Regex rgxString = new Regex(RecordTableEnumerator.b("ZaOoTn", 4) + pattern + RecordTableEnumerator.b("ZaOo", 4));
		        return rgxString.IsMatch(value.ToString().ToLower());
	        case ValueKind2.imm:
                obj = ValueComparer.argi(value, criteria, RecordTableEnumerator.b("v", 11), option);
		        return (obj is bool && (bool) obj);
	        case ValueKind2.imn:
                if (criteria == null) return true;
                pattern = criteria.ToString().ToLower();
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaNoSnUmSp", 4), RecordTableEnumerator.b("nqNmSq", 4));
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaOoTn", 4), RecordTableEnumerator.b("nqOoTpPzSq", 4));
                Regex rgxChar = new Regex(RecordTableEnumerator.b("ZaOoTn", 4) + pattern + RecordTableEnumerator.b("ZaOo", 4));
		        return !rgxChar.IsMatch(value.ToString().ToLower());
	        case ValueKind2.imo:
                obj = ValueComparer.argi(value, criteria, RecordTableEnumerator.b("v", 11), option);
		        return (obj is bool && (bool) obj);
        }
        // Kinds not handled above pass every non-null value.
        return true;
    }

    /// <summary>
    /// Applies the same combining rule as ContainsMatch, but to a cell.
    /// </summary>
    internal bool ContainsCriteria(Cell3 cell, bool option) {
        for (int i = 0; i < this.Count; i++) {
            ArrayItem item = this[i];
            if (!this.Matches(cell, item.imf(), item.img(), option)) {
                if (GetReadOnly()) return false;
                continue;
            }
            if (!GetReadOnly()) return true;
        }
        return GetReadOnly();
    }

    private bool Matches(Cell3 cell, ValueKind2 kind, object criteria, bool option) {
        object obj;
        
        // A missing cell and a cell whose Value2 is null are treated alike, as an empty value.
        if (cell == null || cell.Value2() == null) {
            switch (kind) {
                case ValueKind2.iml:
                    return (criteria == null);
                case ValueKind2.imn:
                    return (criteria != null);
            }
            return false;
        }
        string pattern;
        switch (kind) {
	        case ValueKind2.imj:
                // Comparison kinds use the cell's Value2, while the iml and imn kinds below test
                // the text from GetDisplayText instead.
                obj = ValueComparer.argi(cell.Value2(), criteria, RecordTableEnumerator.b("v", 4), option);
		        return (obj is bool && (bool) obj);
	        case ValueKind2.imk:
                obj = ValueComparer.argi(cell.Value2(), criteria, RecordTableEnumerator.b("v", 4), option);
		        return (obj is bool && (bool) obj);
	        case ValueKind2.iml:
                if (criteria == null) return false;
                pattern = criteria.ToString().ToLower();
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaNoSnUmSp", 4), RecordTableEnumerator.b("nqNmSq", 4));
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaOoTn", 4), RecordTableEnumerator.b("nqOoTpPzSq", 4));
                Regex rgxString = new Regex(RecordTableEnumerator.b("ZaOoTn", 4) + pattern + RecordTableEnumerator.b("ZaOo", 4));
		        return rgxString.IsMatch(cell.GetDisplayText().ToLower());
	        case ValueKind2.imm:
                obj = ValueComparer.argi(cell.Value2(), criteria, RecordTableEnumerator.b("v", 4), option);
		        return (obj is bool && (bool) obj);
	        case ValueKind2.imn:
                if (criteria == null) return true;
                pattern = criteria.ToString().ToLower();
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaNoSnUmSp", 4), RecordTableEnumerator.b("nqNmSq", 4));
                pattern = pattern.Replace(RecordTableEnumerator.b("ZaOoTn", 4), RecordTableEnumerator.b("nqOoTpPzSq", 4));
                Regex rgxChar = new Regex(RecordTableEnumerator.b("ZaOoTn", 4) + pattern + RecordTableEnumerator.b("ZaOo", 4));
		        return !rgxChar.IsMatch(cell.GetDisplayText().ToLower());
	        case ValueKind2.imo:
                obj = ValueComparer.argi(cell.Value2(), criteria, RecordTableEnumerator.b("v", 4), option);
		        return (obj is bool && (bool) obj);
        }
        return true;    
    }

    public FilterCollection2() {}
}
