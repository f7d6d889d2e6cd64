/*
 * Holds one named property value together with its owner, an integer flags word and a read-only
 * flag. GetValueKind classifies the boxed value by its runtime type, and ToString and the As
 * accessors format or unbox the value by that type. Clone gives a shallow copy that shares the
 * owner and the value reference.
 */
using System;

internal class NamedValue
{
    /// <summary>
    /// One bit within flags: FlagsWithoutMarker clears it and HasMarker tests it. For example,
    /// 0x01000005 gives 5 and true.
    /// </summary>
    private const int MarkerFlag = 0x01000000;

    readonly ThreeChoice owner;
    readonly int flags;
    readonly string name;
    object value;
    readonly bool readOnly;

    internal NamedValue(
        ThreeChoice group,
        int type,
        string name,
        object value,
        bool readOnly)
    {
        this.owner = group;
        this.flags = type;
        this.name = name;
        this.value = value;
        this.readOnly = readOnly;
    }

    public string Name
    {
        get { return name; }
    }

    public object GetValue()
    {
        return value;
    }

    /// <summary>
    /// Null is rejected here, while the constructor stores whatever value it is given.
    /// </summary>
    public void SetValue(object value)
    {
        if (value == null)
        {
            throw new ArgumentNullException("value");
        }

        this.value = value;
    }

    /// <summary>
    /// Types not listed here, such as long or float, come back as None.
    /// </summary>
    public ProgressStage GetValueKind()
    {
        if (value is string)
            return ProgressStage.String;
        if (value is bool)
            return ProgressStage.Boolean;
        if (value is DateTime)
            return ProgressStage.DateTime;
        if (value is int)
            return ProgressStage.Integer;
        // Both int and uint count as Integer, and AsInt32 accepts either.
        if (value is uint)
            return ProgressStage.Integer;
        if (value is double)
            return ProgressStage.Double;
        return ProgressStage.None;
    }

    internal bool IsReadOnly
    {
        get { return readOnly; }
    }

    internal int Flags
    {
        get { return flags; }
    }

    internal int FlagsWithoutMarker
    {
        get { return flags & ~MarkerFlag; }
    }

    internal bool HasMarker
    {
        get { return (flags & MarkerFlag) != 0; }
    }

    internal ThreeChoice Owner
    {
        get { return owner; }
    }

    public override string ToString()
    {
        switch (GetValueKind())
        {
            case ProgressStage.Boolean:
                // Booleans format as "Y" or "N", and dates use ToShortDateString, which follows
                // the current culture.
                return (bool)value ? "Y" : "N";
            case ProgressStage.DateTime:
                DateTime date = (DateTime)value;
                return date.ToShortDateString();
            case ProgressStage.Double:
                return value.ToString();
            case ProgressStage.Integer:
                return value.ToString();
            case ProgressStage.String:
                return (string)value;
            case ProgressStage.None:
                return value.ToString();
            default:
                throw new ArgumentException("None type of property value.");
        }
    }

    public int AsInt32()
    {
        object current = GetValue();
        // In the default unchecked context a uint above int.MaxValue wraps, so 4294967295 becomes
        // -1. Any other boxed type except int throws InvalidCastException.
        return current is uint ? (int)(uint)current : (int)current;
    }

    public double AsDouble()
    {
        // Unboxing needs the exact type, so a boxed int here throws InvalidCastException instead
        // of being converted.
        return (double)GetValue();
    }

    public DateTime AsDateTime()
    {
        return (DateTime)GetValue();
    }

    public bool AsBoolean()
    {
        return (bool)GetValue();
    }

    internal NamedValue Clone()
    {
        // MemberwiseClone copies the fields only, so the copy shares owner and the value reference
        // until SetValue replaces it on one side.
        NamedValue copy = (NamedValue)MemberwiseClone();
        return copy;
    }
}
