/// <summary>
/// Builds its base record with the value zero and adds nothing else.
/// </summary>
internal class DefaultContext : RecordBase2 {
    internal DefaultContext() : base(0) {
    }
}
