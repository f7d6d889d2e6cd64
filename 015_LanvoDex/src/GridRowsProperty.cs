/*
 * Holds the CSS GridRows property value as GridTrackValues, built from the property's tokens
 * through ParseValue or supplied directly through the private value constructor.
 */
using System.Collections.Generic;

internal class GridRowsProperty : CssPropertyValue<GridTrackValues> {
    internal GridRowsProperty(Token token, System.Collections.Generic.IList<Token> tokens) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRows, token, tokens) {
    }

    private GridRowsProperty(GridTrackValues value) : base(LanvoDex.General.Paper.Css.Model.PropertyType.GridRows, value) {
    }

    private GridRowsProperty() {
    }

    internal override GridTrackValues ParseValue(System.Collections.Generic.IList<Token> tokens) {
        return new GridTrackValues(tokens);
    }

    protected override CssPropertyValue<GridTrackValues> CreateInstance() {
        return new GridRowsProperty();
    }

    /// <summary>
    /// Builds a new instance holding GridTrackValues.CreateNone() on every read, so callers never
    /// share one default object.
    /// </summary>
    internal static GridRowsProperty CreateDefault {
        get {
            return new GridRowsProperty(GridTrackValues.CreateNone());
        }
    }
}
