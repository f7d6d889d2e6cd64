/// <summary>
/// Overrides the ProviderBase2 hooks to supply a new SuccessResult and result code 8.
/// </summary>
internal class ResultProvider : ProviderBase2 {
    protected override SerializableBase CreateResult() {
        return new SuccessResult();
    }

    protected override ushort GetResultCode() {
        return 8;
    }
}
