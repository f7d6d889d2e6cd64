internal class ScaleOpacity : ColorEffect2 {
    public override Color Apply(Color A_0) {
        double a;

        ColorAdjuster b = new ColorAdjuster(A_0);
        a = b.Scale() * Amount().Value();
        b.SetScale(a);
        Color c = new Color(A_0.Alpha(), b.ToColor());

        return c;
    }
    protected override ColorEffect2 Clone()
    {
        ColorEffect2 a;

        a = new ScaleOpacity();

        return a;
    }
}
