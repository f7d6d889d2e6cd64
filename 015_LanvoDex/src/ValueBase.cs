/// <summary>
/// Abstract base that requires subclasses to supply ToString and defines value equality. Two
/// ZeroValue instances compare by GetValue, and otherwise two NameValue instances compare by Name;
/// every remaining pairing, including a null argument, is unequal. IsEqualTo and IsNotEqualTo
/// handle a null left side before delegating to Equals.
/// </summary>
internal abstract class ValueBase : EquatableKey {
    public abstract override string ToString();
    public static bool IsEqualTo(ValueBase left, object right) {
        // A null left side equals only a null right side, and IsNotEqualTo returns the opposite
        // answer.
        if (left == null) {
            return right == null;
        }
        return left.Equals(right);
    }
    public static bool IsNotEqualTo(ValueBase left, object right) {
        if (left == null) {
            return right != null;
        }
        return !left.Equals(right);
    }
    public override bool Equals(object obj) {
        ZeroValue thisZero = this as ZeroValue;
        ZeroValue otherZero = obj as ZeroValue;
        if (otherZero != null && thisZero != null) {
            return thisZero.GetValue() == otherZero.GetValue();
        }
        NameValue thisName = this as NameValue;
        NameValue otherName = obj as NameValue;
        // This point is also reached when only one side is a ZeroValue, so such mixed pairs fall
        // through to the NameValue test.
        if (thisName == null || otherName == null) {
            return false;
        }
        return thisName.Name() == otherName.Name();
    }
}
