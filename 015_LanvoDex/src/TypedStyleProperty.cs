/*
 * Adds a typed value to StyleProperty. When built from tokens, the constructor sets type and token
 * and then parses. PropertyValueBuilder picks up the important and inherit keywords, and unless
 * inherit was found, the subclass's TypedValue(tokens) parses the value. When built from a ready
 * value, nothing is parsed. Clone and Inherit get a blank subclass instance through CreateInstance
 * and copy fields into it.
 */
using System;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal abstract class TypedStyleProperty<T0> : StyleProperty, IStyleProperty where T0 : CssValue2
{
    private T0 typedValue;

    internal abstract T0 TypedValue(IList<TokenReader> tokens);

    protected abstract TypedStyleProperty<T0> CreateInstance();

    protected TypedStyleProperty()
    {
        
    }

    protected TypedStyleProperty(DocumentState documentState)
        : base(documentState)
    {

    }

    internal TypedStyleProperty(PropertyType type, TokenReader token, IList<TokenReader> tokens)
        : this(type, token, tokens, (DocumentState)null)
    {

    }

    internal TypedStyleProperty(PropertyType type, TokenReader token, IList<TokenReader> tokens, DocumentState documentState)
        : base(documentState)
    {
        // Type and token must be set before ParseTokens, because the value builder and the
        // subclass parsers read Token().
        this.SetPropertyType(type);
        this.SetToken(token);
        this.ParseTokens(tokens);
    }

    internal TypedStyleProperty(PropertyType type, T0 value)
        : this(type, value, (DocumentState)null)
    {

    }

    internal TypedStyleProperty(PropertyType type, T0 value, DocumentState documentState)
        : base(documentState)
    {
        this.SetPropertyType(type);
        this.typedValue = value;
    }

    internal TypedStyleProperty(PropertyType type, TokenReader token, T0 value)
        : this(type, token, value, (DocumentState)null)
    {

    }

    internal TypedStyleProperty(PropertyType type, TokenReader token, T0 value, DocumentState documentState)
        : base(documentState)
    {
        this.SetPropertyType(type);
        this.SetToken(token);
        this.typedValue = value;
    }

    /// <summary>
    /// Gets the value of the attribute.
    /// </summary>
    public T0 TypedValue()
    {
        return this.typedValue;
    }

    protected void TypedValue(T0 value)
    {
        this.typedValue = value;
    }

    private void ParseTokens(IList<TokenReader> tokens)
    {
        PropertyValueBuilder builder = new PropertyValueBuilder(this.Token(), tokens);
        builder.Build();
        // The flags change only when keywords were found; otherwise they keep their default of
        // false.
        if (builder.HasKeywords())
        {
            base.SetImportant(builder.IsImportant());
            base.SetInherit(builder.IsInherit());
        }
        // For an inherit declaration typedValue stays null, so TypedValue() returns null until
        // Inherit supplies a value.
        if (!this.IsInherit())
        {
            this.typedValue = this.TypedValue(tokens);
        }
    }

    internal override StyleProperty Clone()
    {
        TypedStyleProperty<T0> copy = this.CreateInstance();
        // T0 is a class type, so the copy shares the same value object rather than a duplicate.
        copy.TypedValue((T0)this.typedValue);
        this.CopyTo((StyleProperty)copy);
        return copy;
    }

    internal override StyleProperty Inherit(StyleProperty other)
    {
        // The clone keeps this property's token, flags and source and takes only the value from
        // other. Other must be a TypedStyleProperty<T0>, or the cast throws InvalidCastException.
        TypedStyleProperty<T0> copy = (TypedStyleProperty<T0>)this.Clone();
        copy.TypedValue((T0)((TypedStyleProperty<T0>)other).TypedValue());
        return copy;
    }

    protected override CssValue2 GetValue()
    {
        return (CssValue2)this.TypedValue();
    }
}
