/// <summary>
/// Exposes the CSS nav-index, nav-up, nav-down, nav-left and nav-right values from the
/// CascadeResult given to StyleBase. Each getter passes its property type and an initial-value
/// member to jjy, then returns one field of the result: jby for nav-index and oml for the four
/// directions.
/// </summary>
internal class NavigationReader : StyleBase {
    internal NavigationReader(CascadeResult result) : base(result) {
    }

    public CssExpression NavIndex {
        get {
            return jjy<NavIndexProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.NavIndex, NavIndexProperty.Initial).jap.jby;
        }
    }

    public IdentifierValue.ee NavUp {
        get {
            return jjy<spr4656>(LanvoDex.General.Paper.Css.Model.PropertyType.NavUp, spr4656.omj).jap.oml;
        }
    }

    public IdentifierValue.ee NavLeft {
        get {
            return jjy<spr4218>(LanvoDex.General.Paper.Css.Model.PropertyType.NavLeft, spr4218.wnq).jap.oml;
        }
    }

    public IdentifierValue.ee NavDown {
        get {
            return jjy<NavDownProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.NavDown, NavDownProperty.CreateInitial).jap.oml;
        }
    }

    public IdentifierValue.ee NavRight {
        get {
            return jjy<spr445>(LanvoDex.General.Paper.Css.Model.PropertyType.NavRight, spr445.aeqe).jap.oml;
        }
    }
}
