/// <summary>
/// Returns a copy of the input coordinate whose angle is shifted by iij().ahlp(), keeping the
/// input's zxm component unchanged.
/// </summary>
internal class AccumulatingStage : TransformBase {
    public override Coordinate __n4e07408562bedb8b60ce05c1(Coordinate A_0) {
        AngleValue angle = new AngleValue(A_0);
        // Writes the sum back through aiei, so the aiej read below sees the shifted angle.
        angle.aiei(angle.aiek() + iij().ahlp());
        return new Coordinate(A_0.zxm(), angle.aiej());
    }
    protected override TransformBase __n4e07408562bedb8b60ce05c1() {
        return new AccumulatingStage();
    }
}
