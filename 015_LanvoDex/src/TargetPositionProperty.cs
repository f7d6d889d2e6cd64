/*
 * Holds the CSS TargetPosition property as a struct value, created either from the property's
 * tokens or from a TargetPosition value; CreateInstance supplies an empty instance to the base
 * class through the private constructor.
 */
using LanvoDex.General.Paper.Css.Model;

internal class TargetPositionProperty : CssStructValue<LanvoDex.General.Paper.Css.Model.TargetPosition> {
    internal TargetPositionProperty(Token token, System.Collections.Generic.IList<Token> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetPosition, token, tokens) {
    }

    internal TargetPositionProperty(LanvoDex.General.Paper.Css.Model.TargetPosition value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.TargetPosition, value) {
    }

    private TargetPositionProperty() {
    }

    protected override CssPropertyValue<StructValue<LanvoDex.General.Paper.Css.Model.TargetPosition>> CreateInstance() {
        return new TargetPositionProperty();
    }

    /// <summary>
    /// Each read builds a new instance set to TargetPosition.Above.
    /// </summary>
    public static TargetPositionProperty CreateDefault {
        get {
            return new TargetPositionProperty(LanvoDex.General.Paper.Css.Model.TargetPosition.Above);
        }
    }
}
