/// <summary>
/// Pipeline stage that builds a new envelope, copying the first three values and raising the fourth
/// by a scaled amount.
/// </summary>
internal class OpacityEffect : PipelineStage {
    public override Envelope __n5feceb66ffc86f38d952786c(Envelope A_0) {
        // The amount added is 255 times fsz().yix(), passed through AngleUtil.ywm.
        return new Envelope(A_0.sgf(), A_0.sgg(), A_0.sgh(), A_0.sgi() + AngleUtil.ywm(255d * fsz().yix()));
    }
    /// <summary>
    /// Gives a new OpacityEffect built with the parameterless constructor.
    /// </summary>
    protected override PipelineStage __n5feceb66ffc86f38d952786c() {
        return new OpacityEffect();
    }
    public OpacityEffect() {
    }
}
