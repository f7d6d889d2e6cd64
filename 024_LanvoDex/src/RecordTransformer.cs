/// <summary>
/// Builds a color that keeps A_0.aavi() and takes its second part from an Accumulator seeded with
/// A_0 and given iqq().aimh().
/// </summary>
internal class RecordTransformer : Adjuster {
    public override ArgbColor __n4e07408562bedb8b60ce05c1(ArgbColor A_0) {
        Accumulator accumulator = new Accumulator(A_0);
        accumulator.ajfm(iqq().aimh());
        return new ArgbColor(A_0.aavi(), accumulator.ajfm());
    }

    /// <summary>
    /// Returns a new RecordTransformer made by the empty constructor.
    /// </summary>
    protected override Adjuster __n4e07408562bedb8b60ce05c1() {
        return new RecordTransformer();
    }

    public RecordTransformer() {
    }
}
