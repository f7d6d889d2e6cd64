/// <summary>
/// Stores one IResult; GetResult returns whatever SetResult last stored, null initially.
/// </summary>
internal class ValueHolder : HolderBase {
    private IResult result;

    public IResult GetResult() {
        return result;
    }

    public void SetResult(IResult result) {
        this.result = result;
    }
}
