/// <summary>
/// Exposes a color, a position value and an image value taken from the CascadeResult given to
/// StyleBase. spr32 builds the color from the looked-up component and jjx; the other two values are
/// returned as looked up.
/// </summary>
internal class ComputedStyleReader : StyleBase {
    internal ComputedStyleReader(CascadeResult result) : base(result) {
    }

    public System.Drawing.Color ComputedColor {
        get {
            return new spr32(jjy<ColorComponent>(ColorComponent.__n6b86b273ff34fce19d6b804e(jjx.jjv)).jap.izt, jjx).lnk;
        }
    }

    public spr4693 ComputedValue {
        get {
            return jjy<PositionComponent>(PositionComponent.wnj).jap;
        }
    }

    public spr6555 ComputedStyle {
        get {
            return jjy<ImageComponent>(ImageComponent.uny).jap;
        }
    }
}
