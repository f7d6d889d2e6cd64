/*
 * Defines three CSS property types on CssProperty<T>, each able to start from parsed component
 * values or from a ready value, plus a CreateDefault factory. Only the elevation property
 * overrides the parsing method, which turns either an angle token or a keyword into an
 * ElevationValue. Each class also returns a new instance built by its private parameterless
 * constructor from the protected override.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationCssProperty : CssProperty<ElevationValue>
{
    internal ElevationCssProperty(ComponentValue2 propertyValue, IList<ComponentValue2> listValue)
        : base(PropertyType.Elevation, propertyValue, listValue) { }

    private ElevationCssProperty() { }
    internal ElevationCssProperty(ElevationValue elevationValue) : base(PropertyType.Elevation, elevationValue) { }

    /// <summary>
    /// Parsing branches on the type of the reader's current token, so angle tokens never reach the
    /// keyword parser.
    /// </summary>
    internal override ElevationValue __n5feceb66ffc86f38d952786c(IList<ComponentValue2> listValue)
    {
        CssTokenReader reader = new CssTokenReader(ilz(), listValue);
        CssAngle angle = null;
        TokenType type = reader.aaow().wit();
        switch (type)
        {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                // A deg, rad or grad token must parse as an angle; if it does not, the method
                // throws instead of trying keywords.
                if (new AngleParser().__n5feceb66ffc86f38d952786c(reader.aaow(), out angle))
                {
                    return new ElevationValue(reader.aaow(), angle);
                }
                throw new CssParseException(reader.aaow());
        }

        Elevation level;
        if (!new KeywordParser<Elevation>().__n5feceb66ffc86f38d952786c(reader.aaow(), out level))
        {
            throw new CssParseException(reader.aaow());
        }

        // Fixed keywords map to degree angles: Below gives -90, Level gives 0 and Above gives 90,
        // so a keyword such as above ends as CssAngle(90, Deg). Higher and Lower return their own
        // ElevationValue results directly, with no angle built here.
        switch (level)
        {
            case Elevation.Below:
                angle = new CssAngle(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                angle = new CssAngle(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                angle = new CssAngle(90f, CssUnitType.Deg);
                break;
            case Elevation.Higher:
                return ElevationValue.swh();
            case Elevation.Lower:
                return ElevationValue.swg();
        }
        return new ElevationValue(reader.aaow(), angle);
    }

    /// <summary>
    /// This override sets no property type or value itself.
    /// </summary>
    protected override CssProperty<ElevationValue> __n5feceb66ffc86f38d952786c()
    {
        return new ElevationCssProperty();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public static ElevationCssProperty CreateDefault()
    {
        return new ElevationCssProperty(ElevationValue.valbemex());
    }
}

/// <summary>
/// This class does not override the parsing method, so LengthValue parsing is inherited from the
/// base class.
/// </summary>
internal class BottomCssProperty : CssProperty<LengthValue>
    {
        internal BottomCssProperty(ComponentValue2 propertyValue, IList<ComponentValue2> listValue)
            : base(PropertyType.Bottom, propertyValue, listValue) { }

        internal BottomCssProperty(LengthValue cssLength)
            : base(PropertyType.Bottom, cssLength) { }

        private BottomCssProperty() { }
        protected override CssProperty<LengthValue> __n5feceb66ffc86f38d952786c()
        {
            return new BottomCssProperty();
        }
        [System.Runtime.CompilerServices.SpecialName]
        public static BottomCssProperty CreateDefault()
        {
            return new BottomCssProperty(LengthValue.kww());
        }
    }

/// <summary>
/// As with the bottom property, border width parsing is inherited rather than overridden.
/// </summary>
internal class BorderTopWidthCssProperty : CssProperty<BorderWidthValue>
{
    internal BorderTopWidthCssProperty(ComponentValue2 propertyValue, IList<ComponentValue2> listValue) : base(PropertyType.BorderTopWidth, propertyValue, listValue) {}
    internal BorderTopWidthCssProperty(BorderWidthValue cssBorderWidth) : base(PropertyType.BorderTopWidth, cssBorderWidth) { }
    private BorderTopWidthCssProperty() { }

    protected override CssProperty<BorderWidthValue> __n5feceb66ffc86f38d952786c()
    {
        return new BorderTopWidthCssProperty();
    }
    [System.Runtime.CompilerServices.SpecialName]
    public static BorderTopWidthCssProperty CreateDefault()
    {
        return new BorderTopWidthCssProperty(BorderWidthValue.nrh());
    }
}
