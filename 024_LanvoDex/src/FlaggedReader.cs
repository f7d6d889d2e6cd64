internal partial class FlaggedReader : ReaderBase {
    /// <summary>
    /// The codes array is stored by reference, so later changes to it show here.
    /// </summary>
    public FlaggedReader(ExecutionContext context, bool enabled, int[] codes, int length) : base(context) {
        this.enabled = enabled;
        this.codes = codes;
        this.length = length;
    }
}
