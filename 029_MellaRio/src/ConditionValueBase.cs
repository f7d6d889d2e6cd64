/*
 * Holds one threshold of a conditional rule: a value kind, its text and an IsGTE flag. The state
 * is reached only through explicit IConditionValue members, and equality compares all three
 * fields.
 */
using MellaRio;
using System;

/// <summary>
/// Condition value whith a value and a condition type
/// </summary>
internal partial class ConditionValueBase : IConditionValue
{
    ConditionValueType type;

    /// <summary>
    /// Gets or sets <see cref="ConditionValueType"/>.
    /// </summary>
    ConditionValueType IConditionValue.Type
    {
        get
        {
            return this.type;
        }
        set
        {
            this.type = value;
        }
    }

    string valueText;
    string IConditionValue.Value
    {
        get
        {
            return this.valueText;
        }
        set
        {
            this.valueText = value;
        }
    }

    /// <summary>
    /// Defaults to true, so the parameterless constructor and the two-argument constructor both
    /// leave the flag set.
    /// </summary>
    bool isGTE = true;
    bool IConditionValue.IsGTE
    {
        get
        {
            return this.isGTE;
        }
        set
        {
            this.isGTE = value;
        }
    }

    public ConditionValueBase(ConditionValueType type, string value)
        : this(type, value, true)
    {
    }

    public ConditionValueBase(ConditionValueType type, string value, bool isGTE)
    {
        this.type = type;
        this.valueText = value;
        this.isGTE = isGTE;
    }

    internal ConditionValueBase()
    {
    }

    /// <summary>
    /// The memberwise copy is independent of the source, because the fields are an enum, an
    /// immutable string and a bool.
    /// </summary>
    internal ConditionValueBase Copy()
    {
        return (ConditionValueBase)this.MemberwiseClone();
    }

    /// <summary>
    /// Returns false for null or for anything that is not a ConditionValueBase. Otherwise it defers
    /// to the == operator, which compares type, text and flag.
    /// </summary>
    public override bool Equals(object obj)
    {
        ConditionValueBase other = obj as ConditionValueBase;
        if ((object)other == null)
        {
            return false;
        }
        return other == this;
    }

    public override int GetHashCode()
    {
        // isGTE is left out of the hash. Equal objects still get equal hashes, because == also
        // requires matching type and text.
        return type.GetHashCode() ^ valueText.GetHashCode();
    }

    public static bool operator ==(ConditionValueBase first, ConditionValueBase second)
    {
        if (first.type != second.type)
        {
            return false;
        }
        if (first.valueText != second.valueText)
        {
            return false;
        }
        return first.isGTE == second.isGTE;
    }

    public static bool operator !=(ConditionValueBase first, ConditionValueBase second)
    {
        return !(first == second);
    }
}
