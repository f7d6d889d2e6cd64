internal class InverseColorTransform : PathTransformBase {
    public override ArgbColor GetBrush(ArgbColor A_0) {
        return new ArgbColor(A_0.Alpha(), 255 - A_0.Red(), 255 - A_0.Green(), 255 - A_0.Blue());
    }

    public override ColorTransformBase Clone() {
        return new InverseColorTransform();
    }
}
