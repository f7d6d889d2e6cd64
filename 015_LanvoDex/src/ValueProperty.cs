/*
 * Generic base for CSS properties holding one parsed component of type T0. Token-based
 * constructors set type and reader, then Initialize runs a ValueCalculator and, unless the
 * property is deferred, calls the subclass Parse. Value-based constructors store the value
 * directly. Copy and Inherit use the subclass CreateInstance to get a blank object, then fill it.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using System.Collections;

abstract class ValueProperty<T0> : CssProperty, ICssProperty where T0 : ComponentBase
{
    private T0 propertyValue;

    internal abstract T0 Parse(IList<TokenReader> values);
    protected abstract ValueProperty<T0> CreateInstance();

    protected ValueProperty()
    {
    }
    protected ValueProperty(ContentSource importance)
        : base(importance)
    {
    }

    internal ValueProperty(PropertyType propertyType, TokenReader reader, IList<TokenReader> values)
        : this(propertyType, reader, values, null)
    {
    }

    internal ValueProperty(PropertyType propertyType, TokenReader reader, IList<TokenReader> values, ContentSource importance)
        : base(importance)
    {
        base.SetType(propertyType);
        base.SetReader(reader);
        // Runs inside the base constructor, so the subclass Parse override executes before the
        // subclass constructor body.
        this.Initialize(values);
    }

    internal ValueProperty(PropertyType propertyType, T0 value)
        : this(propertyType, value, null)
    {

    }

    internal ValueProperty(PropertyType propertyType, T0 value, ContentSource importance)
        : base(importance)
    {
        base.SetType(propertyType);
        this.propertyValue = value;
    }

    internal ValueProperty(PropertyType propertyType, TokenReader reader, T0 value)
        : this(propertyType, reader, value, null)
    {
    }

    internal ValueProperty(PropertyType propertyType, TokenReader reader, T0 value, ContentSource importance)
        : base(importance)
    {
        base.SetType(propertyType);
        base.SetReader(reader);

        this.propertyValue = value;
    }

    public T0 Value
    {
        get
        {
            return this.propertyValue;
        }
    }

    protected void Parse(T0 value)
    {
        this.propertyValue = value;
    }

    private void Initialize(IList<TokenReader> values)
    {
        ValueCalculator calc = new ValueCalculator(GetPropertyName(), values);
        calc.Calculate();

        // A calculated result is applied and its reader replaces the current one before parsing;
        // when deferred, propertyValue stays null.
        if (calc.IsCalculated())
        {
            base.ApplyResult(calc.GetResult());
            base.SetReader(calc.GetTokenReader());
        }

        if (!IsDeferred())
        {
            this.propertyValue = this.Parse(values);
        }
    }

    internal override CssProperty Copy()
    {
        // The copy receives the same value reference, not a clone.
        var result = this.CreateInstance();
        result.Parse(this.propertyValue);
        base.CopyStateTo(result);

        return result;
    }

    internal override CssProperty Inherit(CssProperty value)
    {
        // The cast throws if value is not a ValueProperty<T0>; the result keeps this property's
        // base state but takes the other's value.
        ValueProperty<T0> result = ((ValueProperty<T0>)this.Copy());
        result.Parse(((ValueProperty<T0>)value).Value);

        return result;
    }

    protected override ComponentBase GetValueObject
    {
        get 
        {
            return this.Value;
        }
    }
}
