/*
 * Parses the elevation property into an ElevationValue from the token returned by abth. Angle
 * tokens in deg, rad or grad go through AngleParser. Any other token must convert to the Elevation
 * enum. Below, level and above become fixed angles, while higher and lower return prebuilt values.
 */
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;
using LanvoDex.General.Paper.Css.Parser;

internal class ElevationParser : PropertyBase<ElevationValue> {
    internal ElevationParser(CssTerm token, IList<CssTerm> tokens) :
        base (PropertyType.Elevation, token, tokens) { }
    private ElevationParser() { }
    internal ElevationParser(ElevationValue value) :
        base (PropertyType.Elevation, value) { }

    internal override ElevationValue ParseElevation(IList<CssTerm> tokens) {
        var Reader = new ComponentValueReader(jlt(), tokens);
        PaddingValue Angle = null;
        // Only these three unit types take the angle path, and a failed angle conversion throws
        // instead of trying the keyword path.
        switch (Reader.abth().xna()) {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                if (new AngleParser().__n5feceb66ffc86f38d952786c(Reader.abth(), out Angle)) return new ElevationValue(Reader.abth(), Angle);
                throw new UnexpectedTokenException(Reader.abth());
        }
        Elevation Value;
        if (!new BorderWidthParser<Elevation>().__n5feceb66ffc86f38d952786c(Reader.abth(), out Value)) throw new UnexpectedTokenException(Reader.abth());
        // Below gives -90deg, level gives 0deg and above gives 90deg. Higher and lower return
        // ElevationValue.uac() and uab() directly and skip the final constructor.
        switch (Value) {
            case Elevation.Below: Angle = new PaddingValue(-90f, CssUnitType.Deg); break;
            case Elevation.Level: Angle = new PaddingValue(0f, CssUnitType.Deg); break;
            case Elevation.Above: Angle = new PaddingValue(90f, CssUnitType.Deg); break;
            case Elevation.Higher: return ElevationValue.uac();
            case Elevation.Lower: return ElevationValue.uab();
        }
        // Any Elevation member outside the five cases reaches this return with Angle still null.
        return new ElevationValue(Reader.abth(), Angle);
    }

    protected override PropertyBase<ElevationValue> CreateElevationParser() {
        return new ElevationParser();
    }

    public static ElevationParser CreateDefaultElevation() {
        return new ElevationParser(ElevationValue.uaa());
    }
}
