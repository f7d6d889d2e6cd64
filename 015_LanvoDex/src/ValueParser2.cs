/*
 * Base for converters of struct values: subclasses supply Format and the two TryParse overloads,
 * and Parse turns a failed TryParse into an ArgumentException. The explicit ICssConverter members
 * wrap these typed methods in object-based calls.
 */
using System;
using System.Runtime.CompilerServices;

#pragma warning disable CS1591

internal abstract class ValueParser2<T> : IEnumConverter<T> where T : struct
{
    public abstract string Format(T value);

    public abstract bool TryParse(Token token, out T result);

    public abstract bool TryParse(string text, out T result);

    public T Parse(Token token)
    {
        T result;

        if (!this.TryParse(token, out result))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 7));
        }

        return result;
    }

    public T Parse(string text)
    {
        T result;

        if (!this.TryParse(text, out result))
        {
            throw new ArgumentException(LanvoDex.Actions.PdfNamedAction.b("", 19));
        }

        return result;
    }

    string ICssConverter.ConvertToString(object value)
    {
        // Unboxing to T throws if value is null or holds another type.
        return this.Format((T)value);
    }

    object ICssConverter.Convert(Token token)
    {
        return this.Parse(token);
    }

    object ICssConverter.Convert(string text)
    {
        return this.Parse(text);
    }

    bool ICssConverter.TryConvert(Token token, out object value)
    {
        T result;

        if (this.TryParse(token, out result))
        {
            value = result;

            return true;
        }

        // On failure the out value is a boxed default(T), not null.
        value = default(T);

        return false;
    }
}
