/// <summary>
/// Rotates a color's hue by HueRotation, stored in the inherited value field. Apply converts to
/// HsvColor and adds degrees divided by 360 (90 adds 0.25), then rebuilds with the input's A. Clone
/// assigns HueRotation to a new instance.
/// </summary>
internal class HueRotateEffect : ParameterEffect {
    /// <summary>
    ///Hue rotation
    /// </summary>
    public NumericParameter HueRotation {
        get {
            return value;
        }
        set {
            this.value = value;
        }
    }

    public override Color Apply(Color A_0) {
        HsvColor a = new HsvColor(A_0);
        a.Hue = a.Hue + HueRotation.Value / 360d;
        return new Color(A_0.A, a.ToColor());
    }
    public override Context Clone() {
        HueRotateEffect a = new HueRotateEffect();
        a.HueRotation = HueRotation;
        return a;
    }

    public HueRotateEffect() {
        value = new NumericParameter();
    }
}
