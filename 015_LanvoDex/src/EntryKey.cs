/*
 * Combines a name, an event listener and a case flag into a key whose equality and hash both cover
 * all three fields, so keys built from equal inputs can stand in for each other in hashed
 * collections. The constructor rejects a null name or listener, and the == and != operators go
 * through object.Equals, which deals with null operands before it reaches the typed Equals.
 */
using System;

internal class EntryKey : IEquatable<EntryKey> {
    private readonly string name;
    private readonly bool ignoreCase;
    private readonly IEventListener target;

    public EntryKey(string name, IEventListener target, bool ignoreCase) {
        if (name == null) throw new ArgumentNullException("tag");
        if (target == null) throw new ArgumentNullException("tagate");
        this.name = name;
        this.ignoreCase = ignoreCase;
        this.target = target;
    }

    public string Name2 {
        get { return name; }
    }

    public IEventListener Target2 {
        get { return target; }
    }
    public bool IgnoreCase2 {
        get { return ignoreCase; }
    }
    public override int GetHashCode() {
        unchecked {
            int hashCode = ignoreCase.GetHashCode();
            // Each step multiplies the running value by 397 and XORs in the next field; unchecked
            // lets the multiplication wrap rather than throw.
            hashCode = (hashCode * 397) ^ (name != null ? name.GetHashCode() : 0);
            hashCode = (hashCode * 397) ^ (target != null ? target.GetHashCode() : 0);
            return hashCode;
        }
    }

    public static bool operator ==(EntryKey left, EntryKey right) {
        return object.Equals(left, right);
    }

    public static bool operator !=(EntryKey left, EntryKey right) {
        return !object.Equals(left, right);
    }

    public bool Equals(EntryKey other) {
        if (ReferenceEquals(null, other)) return false;
        if (ReferenceEquals(this, other)) return true;
        // Names are compared ordinally and case-sensitively whatever ignoreCase holds, so keys
        // whose names differ only in case are not equal.
        return string.Equals(name, other.name) && ignoreCase.Equals(other.ignoreCase) && object.Equals(target, other.target);
    }

    public override bool Equals(object obj) {
        if (ReferenceEquals(null, obj)) return false;
        if (ReferenceEquals(this, obj)) return true;
        if (obj.GetType() != this.GetType()) return false;
        return Equals((EntryKey) obj);
    }
}
