/*
 * Models a CSS property of type FitPosition whose value is a BackgroundPosition, created from
 * parsed component values or from a ready value.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class FitPositionProperty : CssProperty<BackgroundPosition> {
    internal FitPositionProperty(ComponentValue2 term, IList<ComponentValue2> terms)
        : base(PropertyType.FitPosition, term, terms) {
    }

    internal FitPositionProperty(BackgroundPosition value)
        : base(PropertyType.FitPosition, value) {}

    private FitPositionProperty() {}

    /// <summary>
    /// Only this override reaches the private parameterless constructor.
    /// </summary>
    protected override CssProperty<BackgroundPosition> CreateStaticInstance() {
        return new FitPositionProperty();
    }

    internal override BackgroundPosition CreateValue( IList<ComponentValue2> terms )
    {
        return new BackgroundPosition( terms );
    }

    public static FitPositionProperty Default
    {
        get
        {
            // Builds a new property on every read, so no two callers get the same instance.
            return new FitPositionProperty( BackgroundPosition.CreateDefault() );
        }
    }
}
