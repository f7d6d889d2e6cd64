/*
 * Represents a pair of numbers, a long and an int, that compares and hashes by value and writes
 * itself to a PDF stream as the text produced by ToString. Instances come either from the numeric
 * constructor or from parsing two strings. They also carry the status, flag and priority values
 * that IStatusHolder reads and writes through explicit members forwarding to the public
 * properties.
 */
using System;
using System.Globalization;
using LanvoDex.Actions;
using LanvoDex.IO;

internal class OptionalContentMembership : IStatusHolder {
    public readonly long FirstValue;
    public readonly int SecondValue;

    public OptionalContentMembership(long firstValue, int secondValue) {
        FirstValue = firstValue;
        SecondValue = secondValue;
    }

    /// <summary>
    /// Both strings must parse as integers under the invariant culture: "12" and "0" give
    /// FirstValue 12 and SecondValue 0, while "1.5" fails NumberStyles.Integer and throws
    /// ArgumentException.
    /// </summary>
    public OptionalContentMembership(string firstValue, string secondValue) {
        double first;
        double second;
        if (!double.TryParse(firstValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out first))
            throw new ArgumentException(PdfNamedAction.DecodeString("", 11), PdfNamedAction.DecodeString("", 11));
        if (!double.TryParse(secondValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out second))
            throw new ArgumentException(PdfNamedAction.DecodeString("", 11), PdfNamedAction.DecodeString("", 11));
        FirstValue = (int)first;
        SecondValue = (int)second;
    }

    public PrimitiveStatus Status { get; set; }

    public bool IsFlagged { get; set; }

    public int Priority { get; set; }

    public override string ToString() {
        return string.Format(PdfNamedAction.DecodeString("", 5), FirstValue, SecondValue);
    }

    public override bool Equals(object obj) {
        OptionalContentMembership other = obj as OptionalContentMembership;
        if (other == null)
            return false;
        if (other.FirstValue != FirstValue)
            return false;
        return other.SecondValue == SecondValue;
    }

    public override int GetHashCode() {
        // Addition binds tighter than the shift, so the sum is shifted: values 5 and 0 give 5 <<
        // 24, which is 83886080, and pairs with the same sum, such as 3 and 2 or 4 and 1, hash
        // alike.
        return (int)(FirstValue + SecondValue << 24);
    }

    public static bool operator ==(OptionalContentMembership left, OptionalContentMembership right) {
        object first = left;
        object second = right;
        // Casting to object makes these null checks compare references instead of recursing into
        // this operator.
        if (first == null || second == null)
            return first == second;
        if (left.FirstValue != right.FirstValue)
            return false;
        return left.SecondValue == right.SecondValue;
    }

    public static bool operator !=(OptionalContentMembership left, OptionalContentMembership right) {
        return !(left == right);
    }

    PrimitiveStatus IStatusHolder.GetStatus() { return Status; }

    void IStatusHolder.SetStatus(PrimitiveStatus value) { Status = value; }

    bool IStatusHolder.IsModified() { return IsFlagged; }

    void IStatusHolder.SetModified(bool value) { IsFlagged = value; }

    int IStatusHolder.GetIndex() { return Priority; }

    void IStatusHolder.SetIndex(int value) { Priority = value; }

    /// <summary>
    /// Writing to a PdfWriter goes through Attach, which emits only the ToString text.
    /// </summary>
    void IStatusHolder.Accept(PdfWriter writer) { Attach(writer); }

    public void Attach(IPdfStream stream) {
        stream.WriteString(ToString());
    }
}
