/*
 * Base class for serializers of a struct type T, where subclasses supply Format and the two
 * TryParse overloads. Parse wraps TryParse and throws ArgumentException on failure. The explicit
 * Serializer members pass untyped objects through to these typed methods, boxing results and
 * unboxing inputs.
 */
using System;

using LanvoDex.Actions;

internal abstract class EnumSerializer<T> : EnumAccessor<T>, Serializer where T : struct
{
    protected EnumSerializer()
    {
    }

    public abstract string Format(T value);

    public abstract bool TryParse(TokenReader reader, out T parsed);

    public abstract bool TryParse(string value, out T parsed);

    public T Parse(TokenReader reader)
    {
        T parsed;
        if (!TryParse(reader, out parsed))
        {
            throw new ArgumentException(PdfNamedAction.b("", 15));
        }
        return parsed;
    }

    public T Parse(string value)
    {
        T parsed;
        if (!TryParse(value, out parsed))
        {
            throw new ArgumentException(PdfNamedAction.b("", 8));
        }
        return parsed;
    }

    #region string Serializer.Serialize(object value)
    string Serializer.Serialize(object value)
    {
        // The cast unboxes the argument, so a value that is not a boxed T throws
        // InvalidCastException, and null throws NullReferenceException.
        return Format((T) value);
    }
    #endregion

    #region object Serializer.Deserialize(TokenReader reader)
    object Serializer.Deserialize(TokenReader reader)
    {
        // The parsed T is boxed, and a parse failure surfaces as the ArgumentException thrown by
        // Parse.
        return Parse(reader);
    }
    #endregion

    #region object Serializer.Deserialize(string value)
    object Serializer.Deserialize(string value)
    {
        return Parse(value);
    }
    #endregion

    #region bool Serializer.TryDeserialize(TokenReader reader, out object parsed)
    bool Serializer.TryDeserialize(TokenReader reader, out object parsed)
    {
        T typed;
        if (TryParse(reader, out typed))
        {
            parsed = typed;
            return true;
        }
        // On failure the out value is a boxed default(T), not null.
        parsed = default(T);
        return false;
    }
    #endregion
}
