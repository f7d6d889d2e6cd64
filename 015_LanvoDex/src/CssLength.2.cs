/*
 * Represents a CSS length as a float magnitude paired with a CssUnitType, with value equality on
 * both parts. ToString writes the number using a fixed culture and gets the unit text from the
 * handler that CssEnumRegistry returns for CssUnitType. Equals and GetHashCode use the same two
 * fields, so equal lengths always hash alike.
 */
using System.Globalization;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Css.Model;

internal class CssLength
{
    private CssUnitType _type;
    private float _value;

    /// <summary>
    /// The culture is passed to string.Format in ToString, so the numeric text does not follow the
    /// current thread culture.
    /// </summary>
    internal static readonly CultureInfo Culture = new CultureInfo(PdfNamedAction.b("", 3));

    public CssLength(float value, CssUnitType type)
    {
        _value = value;
        _type = type;
    }

    public CssUnitType UnitType
    {
        get { return _type; }
        protected set { _type = value; }
    }

    public float Value
    {
        get { return _value; }
        protected set { _value = value; }
    }

    public override string ToString()
    {
        EnumAccessor<CssUnitType> unitSerializer = CssEnumRegistry.GetHandler<CssUnitType>();
        // The format string receives the value as argument 0 and the unit text as argument 1.
        return string.Format(Culture, PdfNamedAction.b("", 8), Value, unitSerializer.Format(UnitType));
    }

    #region Equality members

    public override bool Equals(object obj)
    {
        if (ReferenceEquals(null, obj))
        {
            return false;
        }
        if (ReferenceEquals(this, obj))
        {
            return true;
        }
        // A non-CssLength argument becomes null here and returns false in the typed overload.
        var asCssLength = obj as CssLength;
        return Equals(asCssLength);
    }

    public bool Equals(CssLength other)
    {
        if (ReferenceEquals(this, other))
        {
            return true;
        }
        if (ReferenceEquals(null, other))
        {
            return false;
        }
        // float.Equals treats NaN as equal to NaN, unlike ==, which keeps Equals consistent with
        // the hash.
        return Equals(other._type, _type) && other._value.Equals(_value);
    }

    public int GetHashCode2()
    {
        unchecked
        {
            // Multiplying the unit hash by 397 before the XOR mixes the two fields, and unchecked
            // lets the product wrap instead of throwing in checked builds.
            return (_type.GetHashCode() * 397) ^ _value.GetHashCode();
        }
    }

    public override int GetHashCode()
    {
        return GetHashCode2();
    }

    #endregion
}
