/// <summary>
/// Exposes text decoration color, line, style and skip values from the CascadeResult given to
/// StyleBase. The color is looked up without an initial value and may be null; in that case jjx.jjv
/// is returned, otherwise spr32 builds the color with jjx. The other three getters return the jat
/// field of their looked-up item.
/// </summary>
internal class TextDecorationReader : StyleBase {
    internal TextDecorationReader(CascadeResult result) : base(result) {
    }

    public System.Drawing.Color TextDecorationColor {
        get {
            TextDecorationColorProperty str = jjy<TextDecorationColorProperty>(LanvoDex.General.Paper.Css.Model.PropertyType.TextDecorationColor);
            if (null != str) {
                return new spr32(str.jap.izt, jjx).lnk;
            }
            return jjx.jjv;
        }
    }

    public LanvoDex.General.Paper.Css.Model.TextDecoration Decoration {
        get {
            return jjy<CssStyleItem>(CssStyleItem.amsv).jap.jat;
        }
    }

    public LanvoDex.General.Paper.Css.Model.TextDecorationStyle DecorationStyle {
        get {
            return jjy<CssListItem>(CssListItem.akvs).jap.jat;
        }
    }

    public LanvoDex.General.Paper.Css.Model.TextDecorationSkip DecorationSkip {
        get {
            return jjy<CssDecorationItem>(CssDecorationItem.amsu).jap.jat;
        }
    }
}
