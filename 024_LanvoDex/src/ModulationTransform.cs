/// <summary>
/// Copies a stop's first, second and fourth components, and replaces the third with AngleMath.afsx
/// of it times iag().afam().
/// </summary>
internal class ModulationTransform : TransformBase {
    public override GradientStop __n4e07408562bedb8b60ce05c1(GradientStop stop) {
        return new GradientStop(stop.ybh(), stop.ybi(), AngleMath.afsx(stop.ybj() * iag().afam()), stop.ybk());
    }

    protected override TransformBase __n4e07408562bedb8b60ce05c1() {
        return new ModulationTransform();
    }
}
