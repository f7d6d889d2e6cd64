internal abstract class Identity
{
    /// <summary>
    /// A null left operand is equal only to a null right operand.
    /// </summary>
    public static bool IsEqualTo(Identity left, object right)
    {
        if (left == null)
        {
            return right == null;
        }
        return left.Equals(right);
    }

    /// <summary>
    /// This gives the exact negation of IsEqualTo for every input, including null.
    /// </summary>
    public static bool IsNotEqualTo(Identity left, object right)
    {
        if (left == null)
        {
            return right != null;
        }
        return !left.Equals(right);
    }

    public abstract override string ToString();

    /// <summary>
    /// Two instances are equal only when both are Attempt and their aedn values match, or both are
    /// FontResourceKeys and their tqu values match. Any other pairing, including null, is unequal.
    /// </summary>
    public override bool Equals(object obj)
    {
        Attempt attempt = this as Attempt;
        Attempt otherAttempt = obj as Attempt;
        if (attempt != null && otherAttempt != null)
        {
            return attempt.aedn() == otherAttempt.aedn();
        }
        FontResourceKeys keys = this as FontResourceKeys;
        FontResourceKeys otherKeys = obj as FontResourceKeys;
        if (keys != null && otherKeys != null)
        {
            return keys.tqu() == otherKeys.tqu();
        }
        return false;
    }
}
