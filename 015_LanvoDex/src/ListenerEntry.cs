/*
 * Pairs a non-null string key and a non-null Listener with a boolean flag, and gives the triple
 * value equality so entries can be compared or used as hash keys. Name returns the key, Origin the
 * listener and IsInline the flag. All three are readonly and all three take part in equality and
 * hashing.
 */
using System;
using LanvoDex.General.Paper.Dom;

internal class ListenerEntry : IEquatable<ListenerEntry>
{
    private readonly bool _shouldApplyOnReset;
    private readonly string _shortKeystroke;
    private readonly Listener _value;

    public ListenerEntry(string shortKeystroke, Listener value, bool shouldApplyOnReset)
    {
        if (shortKeystroke == null)
            throw new ArgumentNullException(nameof(shortKeystroke));
        if (value == null)
            throw new ArgumentNullException(nameof(value));

        this._shortKeystroke = shortKeystroke;
        this._shouldApplyOnReset = shouldApplyOnReset;
        this._value = value;
    }

    public string Name
    {
        get { return _shortKeystroke; }
    }

    public Listener Origin
    {
        get { return _value; }
    }

    public bool IsInline
    {
        get { return _shouldApplyOnReset; }
    }

    public override int GetHashCode()
    {
        unchecked
        {
            // Mixes flag, key and listener by multiplying by 397 and XOR-ing. Unchecked lets the
            // product wrap on overflow instead of throwing, and entries that are Equals hash alike
            // because the same three fields are used.
            int hashCode = _shouldApplyOnReset.GetHashCode();
            hashCode = (hashCode*397) ^ (_shortKeystroke != null ? _shortKeystroke.GetHashCode() : 0);
            hashCode = (hashCode*397) ^ (_value != null ? _value.GetHashCode() : 0);
            return hashCode;
        }
    }

    public static bool operator ==(ListenerEntry left, ListenerEntry right)
    {
        // object.Equals handles nulls first, so two nulls are equal and one null is not, and only
        // then calls the overridden Equals(object).
        return Equals(left, right);
    }

    public static bool operator !=(ListenerEntry left, ListenerEntry right)
    {
        return !Equals(left, right);
    }

    public bool Equals(ListenerEntry other)
    {
        if (ReferenceEquals(null, other))
            return false;
        if (ReferenceEquals(this, other))
            return true;
        // The listeners are compared with object.Equals, so whatever equality Listener defines
        // decides this part.
        return _shouldApplyOnReset.Equals(other._shouldApplyOnReset)
               && string.Equals(_shortKeystroke, other._shortKeystroke) && Equals(_value, other._value);
    }

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
            return false;
        if (ReferenceEquals(this, obj))
            return true;
        // An instance of a derived type is never equal, even when its fields match.
        if (obj.GetType() != this.GetType())
            return false;
        return Equals((ListenerEntry) obj);
    }
}
