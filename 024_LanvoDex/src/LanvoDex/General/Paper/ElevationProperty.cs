/*
 * Parses the elevation property into an ElevationValue. It reads either an angle or a keyword from
 * the token list through a TokenReader. Below, Level and Above become angles of -90, 0 and 90
 * degrees, while Higher and Lower return ready-made values.
 */
namespace LanvoDex.General.Paper {
    using LanvoDex.General.Paper.Css;
    using LanvoDex.General.Paper.Css.Model;
    using LanvoDex.General.Paper.Css.Parser;
    using System.Collections.Generic;
    internal class ElevationProperty : Property<ElevationValue> {
        internal ElevationProperty(ValueDescriptor referTo, IList<ValueDescriptor> value) : 
                base(PropertyType.Elevation, referTo, value) {
        }
        private ElevationProperty() {
        }
        internal ElevationProperty(ElevationValue value) : base(PropertyType.Elevation, value) {
        }
        internal override ElevationValue ParseElevation(IList<ValueDescriptor> value) {
            TokenReader reader = new TokenReader(ikz(), value);
            Angle angle = null;
            // The token type of reader.aamk() decides the path: a deg, rad or grad token goes to
            // the angle parser, and anything else must be an Elevation keyword.
            TokenType tokenType = reader.aamk().wgm();
            switch (tokenType) {
            case TokenType.ValueDeg:
            case TokenType.ValueRad:
            case TokenType.ValueGrad:
                // If the angle token fails to parse, the method throws rather than falling through
                // to keyword parsing.
                if (new AngleTermParser().__n5feceb66ffc86f38d952786c(reader.aamk(), out angle)) {
                    return new ElevationValue(reader.aamk(), angle);
                }
                throw new RuleException(reader.aamk());
            }
            Elevation elevation;
            if (!new EnumTermParser<Elevation>().__n5feceb66ffc86f38d952786c(reader.aamk(), out elevation)) {
                throw new RuleException(reader.aamk());
            }
            // Above, for example, yields Angle(90, Deg), which is then wrapped with reader.aamk()
            // as its descriptor.
            switch (elevation) {
            case Elevation.Below:
                angle = new Angle(-90f, CssUnitType.Deg);
                break;
            case Elevation.Level:
                angle = new Angle(0f, CssUnitType.Deg);
                break;
            case Elevation.Above:
                angle = new Angle(90f, CssUnitType.Deg);
                break;
            // Higher and Lower return ElevationValue.suj() and sui() directly instead of being
            // expressed as a fixed angle.
            case Elevation.Higher:
                return ElevationValue.suj();
            case Elevation.Lower:
                return ElevationValue.sui();
            }
            return new ElevationValue(reader.aamk(), angle);
        }
        protected override Property<ElevationValue> CreateInstance() {
            return new ElevationProperty();
        }
        public static ElevationProperty DefaultInstance() {
            return new ElevationProperty(ElevationValue.suh());
        }
    }
}
