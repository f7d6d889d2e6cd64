/*
 * Abstract base for converters of a value type T0. Subclasses supply three hooks: formatting a
 * value as text and try-parsing one from an aoi token or from a string. The throwing ᜁ overloads
 * wrap the try-parse hooks. The explicit sprᬞ<T0> and sprẰ members forward to those overloads, and
 * the object-typed sprẰ members box and unbox T0.
 */
using System;

internal abstract class sprឿ<T0> : sprᬞ<T0> where T0 : struct
{
    public abstract string ᜆ(T0 value);
    public abstract bool ᜇ(aoi token, out T0 result);
    public abstract bool ᜈ(string text, out T0 result);

    public T0 ᜁ(aoi token)
    {
        T0 result;
        if (!this.ᜇ(token, out result))
        {
            // A failed parse throws ArgumentException with an empty message. The sprẰ try-parse
            // member below calls ᜇ itself to avoid this.
            throw new ArgumentException("");
        }
        return result;
    }

    T0 sprᬞ<T0>.ᜀ(aoi token)
    {
        return this.ᜁ(token);
    }

    public T0 ᜁ(string text)
    {
        T0 result;
        if (!this.ᜈ(text, out result))
        {
            throw new ArgumentException("");
        }
        return result;
    }

    T0 sprᬞ<T0>.ᜀ(string text)
    {
        return this.ᜁ(text);
    }

    string sprẰ.ᜀ(object value)
    {
        // Unboxing throws InvalidCastException for an object that is not a boxed T0, and
        // NullReferenceException for null.
        return this.ᜆ((T0)value);
    }

    object sprẰ.ᜁ(aoi token)
    {
        return this.ᜁ(token);
    }

    object sprẰ.ᜁ(string text)
    {
        return this.ᜁ(text);
    }

    bool sprẰ.ᜀ(aoi token, out object result)
    {
        T0 value;
        if (this.ᜇ(token, out value))
        {
            result = value;
            return true;
        }
        // On failure the out value is a boxed default T0, never null.
        result = default(T0);
        return false;
    }
}
